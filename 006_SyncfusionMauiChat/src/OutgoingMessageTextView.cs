/*
 * Shows the text of an outgoing message in a single word-wrapped label. The constructor creates
 * that label and binds its text to TextMessage.Text on the view's data, so the content exists
 * before any styling is applied. SetStyle later binds the label's color and font to the
 * outgoing-message members of chat.ChatStyle. It also binds this view's AutomationId and semantic
 * description to the same message text. The label is kept in a field so that SetStyle can reach it
 * after construction.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represent the message text view for the outgoing message.
    /// </summary>
    internal class OutgoingMessageTextView : ContentView
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="OutgoingMessageTextView"/> class.
        /// </summary>
        public OutgoingMessageTextView()
        {
            // Building the content here means messageLabel is already set by the time any caller
            // can invoke SetStyle.
            SetOutgoingMessageTextViewContent();
        }
        #endregion

        #region Fields 

        /// <summary>
        /// The message label.
        /// </summary>
        private SfLabel? messageLabel;

        #endregion

        #region Overrides

        /// <summary>
        /// Sets the binding of message text view.
        /// </summary>
        /// <param name="chat">The forwarded chat value to set binding</param>
        internal void SetStyle(SfChat chat)
        {
            // The field is only assigned in SetOutgoingMessageTextViewContent, which the
            // constructor runs, so this check cannot fail on a constructed instance.
            if (messageLabel != null)
            {
                // The style bindings pass chat.ChatStyle as their last argument, while the text
                // bindings in this class pass null there. As a result, styling follows the chat's
                // style object and the text follows the view's own data.
                messageLabel.SetBinding(
                    Label.TextColorProperty,
                    BindingHelper.CreateBinding<ChatStyle, Color>(
                        nameof(ChatStyle.OutgoingMessageTextColor),
                        (ChatStyle style) => style.OutgoingMessageTextColor,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        chat.ChatStyle));
                messageLabel.SetBinding(
                    Label.FontAttributesProperty,
                    BindingHelper.CreateBinding<ChatStyle, FontAttributes>(
                        nameof(ChatStyle.OutgoingMessageFontAttributes),
                        (ChatStyle style) => style.OutgoingMessageFontAttributes,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        chat.ChatStyle));
                messageLabel.SetBinding(
                    Label.FontSizeProperty,
                    BindingHelper.CreateBinding<ChatStyle, double>(
                        nameof(ChatStyle.OutgoingMessageFontSize),
                        (ChatStyle style) => style.OutgoingMessageFontSize,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        chat.ChatStyle));
                messageLabel.SetBinding(
                    Label.FontFamilyProperty,
                    BindingHelper.CreateBinding<ChatStyle, string>(
                        nameof(ChatStyle.OutgoingMessageFontFamily),
                        (ChatStyle style) => style.OutgoingMessageFontFamily,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        chat.ChatStyle));
            }
            // Clears any AutomationId already on this view before binding it. This way a repeated
            // SetStyle call starts from the default value before the binding writes the message
            // text in again.
            this.ClearValue(AutomationIdProperty);
            // AutomationId and the semantic description both carry the raw message text. For
            // example, a message "Hi" gives this view the AutomationId "Hi", and "Hi" is also the
            // description given to assistive technology.
            this.SetBinding(
                AutomationIdProperty,
                BindingHelper.CreateBinding<TextMessage, string?>(nameof(TextMessage.Text), (TextMessage message) => message.Text, null, BindingMode.Default, null, null, null));
            this.SetBinding(
                SemanticProperties.DescriptionProperty,
                BindingHelper.CreateBinding<TextMessage, string?>(
                    nameof(TextMessage.Text),
                    (TextMessage message) => message.Text,
                    null,
                    BindingMode.Default,
                    null,
                    null,
                    null));
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the outgoing message text view content.
        /// </summary>
        private void SetOutgoingMessageTextViewContent()
        {
            // The LineHeight multiplier is 1.6 on WinUI and 1.2 on every other platform. A
            // 14-point font therefore gets lines of about 22.4 on Windows and 16.8 elsewhere.
            messageLabel = new SfLabel()
            {
                CharacterSpacing = 0.25,
                LineHeight = DeviceInfo.Platform == DevicePlatform.WinUI ? 1.6 : 1.2,
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalTextAlignment = TextAlignment.Center,
            };

            // The null final argument leaves the binding to resolve against this view's
            // BindingContext, which must be a TextMessage for the Text path to yield a value.
            messageLabel.SetBinding(
                Label.TextProperty,
                BindingHelper.CreateBinding<TextMessage, string?>(
                    nameof(TextMessage.Text),
                    (TextMessage message) => message.Text,
                    null,
                    BindingMode.Default,
                    null,
                    null,
                    null));
            // The label becomes the view's only content, and SetStyle later styles this same
            // instance.
            Content = messageLabel;
        }
        #endregion
    }
}
