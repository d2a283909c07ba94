/*
 * Builds the outgoing text-message bubble from its compiled XAML and restyles it. After the base
 * styling runs, it shows the actual-message border and rounds the text border using a radius from
 * the chat helper. It then sets fixed padding and binds the background to the chat style unless
 * resources supply it. Finally the text view styles itself from the chat.
 */
#nullable disable
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat.Internals;

/// <summary>
/// The outgoing message template for text message.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class OutgoingTextMessageTemplate : OutgoingMessageTemplate
{
    /// <summary>
    /// Initializes a new instance of the <see cref="OutgoingTextMessageTemplate"/> class.
    /// </summary>
    public OutgoingTextMessageTemplate()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Sets the style.
    /// </summary>
    protected override void SetStyle()
    {
        base.SetStyle();
        outgoingActualMessageBorder.IsVisible = true;
        this.outgoingtextMessageBorder.StrokeShape = new RoundRectangle()
        {
            CornerRadius = SfChatHelpers.GetBorderShape(this.Chat, "Outgoing", 8.0)
        };
        this.outgoingtextMessageBorder.Padding = new Thickness(16, 4, 16, 8);
        // The binding is skipped when the helper reports that resources should supply this
        // template type's background.
        if (!SfChatHelpers.ShouldApplyBackgroundFromResources(this.GetType().ToString()))
        {
            // Binding to ChatStyle means later changes to OutgoingMessageBackground update the
            // bubble without calling SetStyle again.
            this.outgoingtextMessageBorder.SetBinding(BackgroundProperty, BindingHelper.CreateBinding<ChatStyle, Brush>(nameof(ChatStyle.OutgoingMessageBackground), style => style.OutgoingMessageBackground, null, BindingMode.Default, null, null, this.Chat.ChatStyle));
        }

        this.OutgoingMessageTextView.SetStyle(this.Chat);
    }
}
