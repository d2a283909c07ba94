using Syncfusion.Maui.AIAssistView.Internals;
using Syncfusion.Maui.Chat.Internals;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.AIAssistView.Helpers
{
    /// <summary>
    /// The assist view's own layout types. Each assigns an empty style keyed to itself, so implicit app styles that
    /// target the MAUI base type do not restyle the assist view's inner views.
    /// </summary>
    internal class SfBorder : Border
    {
        public SfBorder() => Style = new Style(typeof(SfBorder));
    }

    internal class SfFlexLayout : FlexLayout
    {
        public SfFlexLayout() => Style = new Style(typeof(SfFlexLayout));
    }

    internal class SfStackLayout : StackLayout
    {
        public SfStackLayout() => Style = new Style(typeof(SfStackLayout));
    }

    internal class SfLabel : Label
    {
        public SfLabel() => Style = new Style(typeof(SfLabel));
    }

    internal class SfImage : Image
    {
        public SfImage() => Style = new Style(typeof(SfImage));
    }

    /// <summary>
    /// A grid that knows the assist view it belongs to; the item templates style themselves when it is set.
    /// </summary>
    public class SfGrid : Grid
    {
        internal static readonly BindableProperty AssistViewProperty = BindableProperty.Create(nameof(AssistView), typeof(SfAIAssistView), typeof(SfGrid), null);

        public SfGrid() => Style = new Style(typeof(SfGrid));

        internal SfAIAssistView AssistView
        {
            get => (SfAIAssistView)GetValue(AssistViewProperty);
            set => SetValue(AssistViewProperty, value);
        }

        /// <summary>
        /// Measures and arranges the grid again.
        /// </summary>
        internal void InValidForceLayout() => InvalidateMeasure();
    }

    /// <summary>
    /// The chip group of the assist view (suggestions, stop responding).
    /// </summary>
    internal class AssistViewChipGroup : SfChipGroup
    {
        public AssistViewChipGroup() => Style = new Style(typeof(AssistViewChipGroup));
    }

    /// <summary>
    /// An icon button of the input view: the "cancel" one clears the editor, the other opens the action buttons.
    /// </summary>
    internal class ActionIconView : ContentView
    {
        private AssistViewChat? chat;

        public ActionIconView()
        {
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OnTapped) });
        }

        internal void SetProperties(AssistViewChat chat) => this.chat = chat;

        private void OnTapped()
        {
            if (chat == null)
                return;
            if (StyleId == "cancel")
                chat.InputView.ClearChatEditorText();
            else
                chat.AssistView?.ShowActionButtonIcons(this);
        }
    }

    /// <summary>
    /// The request (send) button of the input view.
    /// </summary>
    internal class AssistSendView : SendMessageView
    {
        private AssistViewChat? assistChat;

        internal void SetProperties(AssistViewChat chat)
        {
            assistChat = chat;
            base.SetProperties(chat);
        }

        internal override void OnTouchInteraction(PointerEventArgs e)
        {
            assistChat?.InputView.SetAssistSendButtonBackground(e.Action is PointerActions.Released or PointerActions.Moved, e.Action == PointerActions.Pressed);
        }
    }
}
