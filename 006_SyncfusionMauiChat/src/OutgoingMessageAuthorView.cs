/*
 * Applies the chat's outgoing-author styling to a label that this view does not create: the view
 * sets no content of its own, and SetStyle receives the author name label from its caller. It
 * binds that label's text color, font attributes, font size and font family to the matching
 * outgoing-author members of chat.ChatStyle. Every binding here passes chat.ChatStyle as its final
 * argument, while the message-text bindings in OutgoingMessageTextView pass null there.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represent the author text view for the outgoing message.
    /// </summary>
    public class OutgoingMessageAuthorView : ContentView
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OutgoingMessageAuthorView"/> class.
        /// </summary>
        public OutgoingMessageAuthorView()
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Sets the binding of message text view.
        /// </summary>
        /// <param name="chat">The forwarded chat value to set binding.</param>
        /// <param name="authorNameLabel"> The forwarded author name label value to set binding.</param>
        internal void SetStyle(SfChat chat, SfLabel authorNameLabel)
        {
            // A null label makes the call do nothing. chat is only read inside this block, so
            // chat.ChatStyle is never touched when there is no label. Calling again sets the same
            // four properties again, and each new binding replaces the earlier one on that
            // property.
            if (authorNameLabel != null)
            {
                // Each binding uses BindingMode.Default and passes null where the timestamp view
                // passes its converter, so the style value reaches the label unchanged; the
                // generic value type matches the target property, here Color for
                // TextColorProperty.
                authorNameLabel.SetBinding(
                    Label.TextColorProperty,
                    BindingHelper.CreateBinding<ChatStyle, Color>(
                        nameof(ChatStyle.OutgoingMessageAuthorTextColor),
                        (ChatStyle style) => style.OutgoingMessageAuthorTextColor,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        chat.ChatStyle));
                // Bold and italic flags come from OutgoingMessageAuthorFontAttributes.
                authorNameLabel.SetBinding(
                    Label.FontAttributesProperty,
                    BindingHelper.CreateBinding<ChatStyle, FontAttributes>(
                        nameof(ChatStyle.OutgoingMessageAuthorFontAttributes),
                        (ChatStyle style) => style.OutgoingMessageAuthorFontAttributes,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        chat.ChatStyle));
                // The size is typed as double to match Label.FontSizeProperty.
                authorNameLabel.SetBinding(
                    Label.FontSizeProperty,
                    BindingHelper.CreateBinding<ChatStyle, double>(
                        nameof(ChatStyle.OutgoingMessageAuthorFontSize),
                        (ChatStyle style) => style.OutgoingMessageAuthorFontSize,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        chat.ChatStyle));
                // The font family is a string taken from OutgoingMessageAuthorFontFamily.
                authorNameLabel.SetBinding(
                    Label.FontFamilyProperty,
                    BindingHelper.CreateBinding<ChatStyle, string>(
                        nameof(ChatStyle.OutgoingMessageAuthorFontFamily),
                        (ChatStyle style) => style.OutgoingMessageAuthorFontFamily,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        chat.ChatStyle));
            }
        }

        #endregion
    }
}
