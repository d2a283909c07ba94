/*
 * Shows the timestamp of an outgoing message in a label. The constructor creates the label and
 * binds its text to the whole message object, passing it through a TimestampFormatConverter along
 * with this view. The displayed string is therefore produced by the converter rather than read
 * from one property. SetStyle then binds the label's text color, font attributes, font family and
 * font size to the outgoing-timestamp members of chat.ChatStyle.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Chat.Internals;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represent the time stamp view for the outgoing message.
    /// </summary>
    public class OutgoingMessageTimestampView : ContentView
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OutgoingMessageTimestampView"/> class.
        /// </summary>
        public OutgoingMessageTimestampView()
        {
            // The label is built here so that timestampLabel is set before SetStyle can run.
            SetOutingTimeStampViewContent();
        }
        #endregion

        #region Fields

        /// <summary>
        /// The timestamp label.
        /// </summary>
        private SfLabel? timestampLabel;

        #endregion

        #region Overrides

        /// <summary>
        /// Sets the binding of message text view.
        /// </summary>
        /// <param name="chat">The forwarded chat value to set binding</param>
        internal void SetStyle(SfChat chat)
        {
            // timestampLabel is only assigned in SetOutingTimeStampViewContent, so on a
            // constructed instance this check always passes.
            if (timestampLabel != null)
            {
                // Like the other style bindings, these pass chat.ChatStyle as their last argument,
                // whereas the text binding below passes null there and follows the view's data.
                timestampLabel.SetBinding(
                    Label.TextColorProperty,
                    BindingHelper.CreateBinding<ChatStyle, Color>(
                        nameof(ChatStyle.OutgoingMessageTimestampTextColor),
                        (ChatStyle style) => style.OutgoingMessageTimestampTextColor,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        chat.ChatStyle));
                timestampLabel.SetBinding(
                    Label.FontAttributesProperty,
                    BindingHelper.CreateBinding<ChatStyle, FontAttributes>(
                        nameof(ChatStyle.OutgoingMessageTimestampFontAttributes),
                        (ChatStyle style) => style.OutgoingMessageTimestampFontAttributes,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        chat.ChatStyle));
                // Each binding targets a separate label property, so setting the family before the
                // size has no effect on the result.
                timestampLabel.SetBinding(
                    Label.FontFamilyProperty,
                    BindingHelper.CreateBinding<ChatStyle, string>(
                        nameof(ChatStyle.OutgoingMessageTimestampFontFamily),
                        (ChatStyle style) => style.OutgoingMessageTimestampFontFamily,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        chat.ChatStyle));
                timestampLabel.SetBinding(
                    Label.FontSizeProperty,
                    BindingHelper.CreateBinding<ChatStyle, double>(
                        nameof(ChatStyle.OutgoingMessageTimestampFontSize),
                        (ChatStyle style) => style.OutgoingMessageTimestampFontSize,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        chat.ChatStyle));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the outgoing timestamp view content.
        /// </summary>
        private void SetOutingTimeStampViewContent()
        {
            // Each timestamp view creates its own converter instance, so this code shares no
            // converter state between views.
            var timestampFormatConverter = new TimestampFormatConverter();

            // Spacing of 0.5 and a line height multiplier of 1.4 are both larger than the message
            // text's 0.25 and 1.2. The label is centered with layout options rather than text
            // alignment.
            timestampLabel = new SfLabel()
            {
                CharacterSpacing = 0.5,
                LineHeight = 1.4,
                VerticalOptions = LayoutOptions.Center,
            };
            // The path "." binds the whole MessageBase instead of one property, so the converter
            // receives the full message and builds the timestamp string from it. This view is
            // passed as the argument after the converter.
            timestampLabel.SetBinding(
                Label.TextProperty,
                BindingHelper.CreateBinding<MessageBase, MessageBase>(
                    ".",
                    (MessageBase message) => message,
                    null,
                    BindingMode.Default,
                    timestampFormatConverter,
                    this,
                    null));
            // The timestamp label becomes the view's only content.
            Content = timestampLabel;
        }
        #endregion
    }
}
