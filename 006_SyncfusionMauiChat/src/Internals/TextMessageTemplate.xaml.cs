/*
 * Styles an incoming text message. After the base styling runs, it shows and rounds the message
 * border and pads it. Unless resources supply the background, it binds the border's own
 * background, not an inner container's, to the chat style. Only the text view is styled
 * afterwards.
 */
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Chat.Helpers;

namespace Syncfusion.Maui.Chat.Internals
{
    /// <summary>
    /// A custom view for incoming text message.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextMessageTemplate : BaseMessageTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TextMessageTemplate"/> class.
        /// </summary>
        public TextMessageTemplate()
        {
            InitializeComponent();
        }

        /// <inheritdoc/>
        protected override void SetStyle()
        {
            base.SetStyle();

            this.actualMessageBorder.IsVisible = true;
            this.textMessageBorder.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle()
            {
                CornerRadius = SfChatHelpers.GetBorderShape(this.Chat,"Incoming", 8)
            };
            // Thickness order is left, top, right, bottom: 16 on each side, 4 above and 8 below
            // the text.
            this.textMessageBorder.Padding = new Microsoft.Maui.Thickness(16, 4, 16, 8);
            // Unless the helper reports that resources supply the background for this type name,
            // the border's Background is bound to ChatStyle.IncomingMessageBackground.
            if (!SfChatHelpers.ShouldApplyBackgroundFromResources(this.GetType().ToString()))
            {
                this.textMessageBorder.SetBinding(
                    Microsoft.Maui.Controls.VisualElement.BackgroundProperty,
                    Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, Microsoft.Maui.Controls.Brush>("IncomingMessageBackground", (style) => style.IncomingMessageBackground, source: this.Chat.ChatStyle));
            }

            this.IncomingMessageTextView.SetStyle(this.Chat);
        }
    }
}
