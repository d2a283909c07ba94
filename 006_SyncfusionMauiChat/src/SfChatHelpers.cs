using Syncfusion.Maui.Core.Localization;
using Syncfusion.Maui.Popup;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Shared helpers of the chat's message views.
    /// </summary>
    internal static class SfChatHelpers
    {
        /// <summary>
        /// Gets the corners of a message bubble for the chat's <see cref="SfChat.MessageShape"/>. A tear drop keeps the
        /// corner next to the author sharp: top left for incoming, top right for outgoing messages.
        /// </summary>
        internal static CornerRadius GetBorderShape(SfChat chat, string direction, double radius)
        {
            return chat?.MessageShape switch
            {
                MessageShape.Rectangle => new CornerRadius(0),
                MessageShape.TearDrop when direction == "Incoming" => new CornerRadius(0, radius, radius, radius),
                MessageShape.TearDrop => new CornerRadius(radius, 0, radius, radius),
                _ => new CornerRadius(radius),
            };
        }

        /// <summary>
        /// Gets a value indicating whether the app's resources hold a style for the given view type, in which case the
        /// view takes its background from there instead of from the chat style.
        /// </summary>
        internal static bool ShouldApplyBackgroundFromResources(string typeName)
        {
            return Application.Current?.Resources.TryGetValue(typeName, out _) == true;
        }

        /// <summary>
        /// Creates the popup that hosts a date or time picker: no header or footer of its own, sized to the picker, and
        /// shown next to <paramref name="view"/> when one is given.
        /// </summary>
        internal static SfPopup GetPickerPopup(View? view)
        {
            var popup = new SfPopup { ShowHeader = false, ShowFooter = false, AutoSizeMode = PopupAutoSizeMode.Both };
            if (view != null)
            {
                popup.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(SfPopup.IsOpen) && popup.IsOpen && popup.RelativeView != view)
                        popup.ShowRelativeToView(view, PopupRelativePosition.AlignBottom);
                };
            }

            return popup;
        }
    }

    /// <summary>
    /// Gets the chat's texts from the app's or the chat's resources; a text with no resource is shown as its key.
    /// </summary>
    internal static class SfChatResources
    {
        internal static string GetLocalizedString(string text)
        {
            return LocalizationResourceAccessor.GetString("Syncfusion.Maui.Chat.Resources.SfChat", text) ?? text;
        }
    }
}
