using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.Chat.Internals;

/// <summary>
/// Represents a DateTimeMessageTemplate that is used to provide the timestamp to the message in the chat interface.
/// </summary>
public partial class DateTimeMessageTemplate : BaseMessageTemplate
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DateTimeMessageTemplate"/> class.
    /// </summary>
    public DateTimeMessageTemplate()
    {
        InitializeComponent();
    }

    /// <inheritdoc/>
    protected override void SetStyle()
    {
        // Base styling runs first so the settings below apply over it.
        base.SetStyle();
        this.actualMessageBorder.IsVisible = true;
        this.textMessageBorder.StrokeShape = new RoundRectangle { CornerRadius = SfChatHelpers.GetBorderShape(this.Chat, "Incoming", 8) };
        // When app resources supply the background, the binding is skipped so the chat style does
        // not override it.
        if (!SfChatHelpers.ShouldApplyBackgroundFromResources(this.GetType().ToString()))
        {
            // A binding rather than a one-time assignment ties the container to the style's
            // IncomingMessageBackground.
            this.textMessageContainer.SetBinding(VisualElement.BackgroundProperty, new Binding(nameof(this.Chat.ChatStyle.IncomingMessageBackground), source: this.Chat.ChatStyle));
        }

        this.IncomingMessageTextView.SetStyle(this.Chat);
        this.IncomingDateTimeView.SetProperties(this.Chat);
        this.IncomingDateTimeView.SetStyle(this.Chat);
    }
}
