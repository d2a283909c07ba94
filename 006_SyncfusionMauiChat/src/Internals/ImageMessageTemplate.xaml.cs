/*
 * Styles an incoming image message. After the base styling runs, it shows the message border and
 * gives it rounded corners. It binds the inner container's background to the chat style unless
 * resources supply it, then styles the text view and image view from the same Chat.
 */
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Chat.Helpers;

namespace Syncfusion.Maui.Chat.Internals
{
    /// <summary>
    /// A custom view for an image message.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageMessageTemplate : BaseMessageTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageMessageTemplate"/> class.
        /// </summary>
        public ImageMessageTemplate()
        {
            InitializeComponent();
        }

        /// <inheritdoc/>
        protected override void SetStyle()
        {
            base.SetStyle();
            this.actualMessageBorder.IsVisible = true;
            // A new RoundRectangle is built on every SetStyle call; its corner radius comes from
            // the helper, given the chat, the "Incoming" side and 8.
            this.textMessageBorder.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle()
            {
                CornerRadius = SfChatHelpers.GetBorderShape(this.Chat, "Incoming", 8)
            };
            // The check is keyed on this type's full name. Only when resources do not supply the
            // background is the container bound to ChatStyle.IncomingMessageBackground, so the
            // brush follows the style object.
            if (!SfChatHelpers.ShouldApplyBackgroundFromResources(this.GetType().ToString()))
            {
                this.textMessageContainer.SetBinding(
                    Microsoft.Maui.Controls.VisualElement.BackgroundProperty,
                    Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, Microsoft.Maui.Controls.Brush>("IncomingMessageBackground", (style) => style.IncomingMessageBackground, source: this.Chat.ChatStyle));
            }

            this.IncomingMessageTextView.SetStyle(this.Chat);

            // The image view is styled after the text view, and both receive the same Chat
            // instance.
            this.incomingImageView.SetStyle(this.Chat);
        }
    }
}
