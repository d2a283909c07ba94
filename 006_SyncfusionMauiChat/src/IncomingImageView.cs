using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat;

/// <summary>
/// Represents the view for displaying an incoming image message.
/// </summary>
internal class IncomingImageView : ImageMessageView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="IncomingImageView"/> class.
    /// </summary>
    public IncomingImageView()
    {
    }

    ///<inheritdoc/>
    public override void SetStyle(SfChat chat)
    {
        base.SetStyle(chat);
        // Binding only after the base call means the border exists and the chat reference is
        // already stored for taps.
        if (chat != null && this.ImageBorder != null)
        {
            // Incoming images take their stroke color from the chat style so it updates live.
            this.ImageBorder.SetBinding(Border.StrokeProperty, BindingHelper.CreateBinding<ChatStyle, Color>(nameof(ChatStyle.IncomingImageStroke), style => style.IncomingImageStroke, source: chat.ChatStyle));
        }
    }
}
