/*
 * Lays out an outgoing hyperlink message: a text view, hidden when the message has no text,
 * stacked above the link label inside a bubble border that is right-aligned in its row. SetStyle
 * runs the base styling first. It then sets the bubble's corners, its background and the link
 * colour from the chat.
 */
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat.Internals
{
    /// <summary>
    /// Template of a hyperlink message sent by the current user: the message text above its link, in an outgoing bubble.
    /// Tapping the link opens it.
    /// </summary>
    internal class OutgoingHyperlinkMessageTemplate : OutgoingMessageTemplate
    {
        private readonly SfBorder messageBorder;
        private readonly OutgoingMessageTextView textView;
        private readonly HyperlinkUrlLabel urlLabel;

        public OutgoingHyperlinkMessageTemplate()
        {
            textView = new OutgoingMessageTextView();
            // Binds to the whole message (path ".") because the converter reads the message's Text
            // and returns false when that text is empty or missing.
            textView.SetBinding(IsVisibleProperty, new Binding(".", converter: new TextMessageViewVisibilityConverter()));
            urlLabel = new HyperlinkUrlLabel();
            messageBorder = new SfBorder
            {
                Stroke = Colors.Transparent,
                StrokeThickness = 0,
                Padding = new Thickness(16, 4, 16, 8),
                Content = new VerticalStackLayout { Spacing = 4, Children = { textView, new OutgoingHyperlinkUrlLabelView { Content = urlLabel } } },
            };
            OutgoingActualMessageView = new ContentView { Content = new SfGrid { HorizontalOptions = LayoutOptions.End, Children = { messageBorder } } };
        }

        protected override void SetStyle()
        {
            base.SetStyle();
            outgoingActualMessageBorder.IsVisible = true;
            // With a radius of 8, a tear-drop shape gives corners (8, 0, 8, 8), sharp at the top
            // right, while a rectangle gives 0 on every corner.
            messageBorder.StrokeShape = new RoundRectangle { CornerRadius = SfChatHelpers.GetBorderShape(Chat, "Outgoing", 8) };
            // The resource key is the type's full name. When the app's resources hold that key,
            // the chat style background is not bound here.
            if (!SfChatHelpers.ShouldApplyBackgroundFromResources(GetType().ToString()))
                messageBorder.SetBinding(BackgroundProperty, BindingHelper.CreateBinding<ChatStyle, Brush>(nameof(ChatStyle.OutgoingMessageBackground), style => style.OutgoingMessageBackground, source: Chat.ChatStyle));
            urlLabel.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<ChatStyle, Color>(nameof(ChatStyle.OutgoingHyperlinkColor), style => style.OutgoingHyperlinkColor, source: Chat.ChatStyle));
            textView.SetStyle(Chat);
        }
    }
}
