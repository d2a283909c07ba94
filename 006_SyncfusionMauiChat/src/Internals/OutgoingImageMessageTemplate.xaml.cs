/*
 * Styles the outgoing image message bubble. After the base styling runs, it shows the message
 * border, rounds the text border using the chat's outgoing corner radius, binds the container
 * background to the chat style unless resources supply it, and styles the text and image views
 * against the same chat.
 */
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat.Internals
{
    /// <summary>
    /// Outgoing Message Template.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutgoingImageMessageTemplate : OutgoingMessageTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutgoingImageMessageTemplate"/> class.
        /// </summary>
        public OutgoingImageMessageTemplate() => this.InitializeComponent();

        /// <inheritdoc/>
        protected override void SetStyle()
        {
            // Runs first so the settings below are applied after the base styling.
            base.SetStyle();
            this.outgoingActualMessageBorder.IsVisible = true;
            this.outgoingtextMessageBorder.StrokeShape = new RoundRectangle
            {
                CornerRadius = SfChatHelpers.GetBorderShape(this.Chat, "Outgoing", 8),
            };
            // Binds only when the helper reports no resource-supplied background for this template
            // type.
            if (!SfChatHelpers.ShouldApplyBackgroundFromResources(this.GetType().ToString()))
            {
                this.outgoingtextMessageContainer.SetBinding(BackgroundProperty, BindingHelper.CreateBinding<ChatStyle, Brush>(nameof(ChatStyle.OutgoingMessageBackground), style => style.OutgoingMessageBackground, source: this.Chat.ChatStyle));
            }

            this.OutgoingMessageTextView.SetStyle(this.Chat);
            this.outgoingImageView.SetStyle(this.Chat);
        }
    }
}
