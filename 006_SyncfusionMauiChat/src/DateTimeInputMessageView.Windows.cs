/*
 * Styles the incoming and outgoing variants of the date-time input message by extending
 * DateTimeInputMessageView.SetStyle. Each override runs the base styling first. Then, only when a
 * chat is supplied, it rounds the message border for its side and binds the container background,
 * icon colors and date text color to chat.ChatStyle. The bindings use ChatStyle as their source,
 * so later changes to those style properties reach the views without another SetStyle call. The
 * two classes differ only in the side name ("Incoming" or "Outgoing") and in which background and
 * text color properties they read.
 */
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Chat.Internals;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Popup;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Chat
{
    internal class IncomingDateTimeInputView : DateTimeInputMessageView
    {
        public override void SetStyle(SfChat chat)
        {
            // The base call is made even when chat is null; only the side-specific shape and
            // bindings below depend on a chat being present.
            base.SetStyle(chat);
            if (chat != null)
            {
                // The corner radius comes from the chat helper for the "Incoming" side, with 8
                // passed as the value the helper is given for this view.
                this.TextMessageBorder.StrokeShape = new RoundRectangle()
                {
                    CornerRadius = SfChatHelpers.GetBorderShape(chat, "Incoming", 8)
                };
                // The background binding is skipped when the helper reports, for this runtime type
                // name, that the background comes from resources; the icon and text bindings below
                // are applied either way.
                if (!SfChatHelpers.ShouldApplyBackgroundFromResources(GetType().ToString()))
                {
                    this.TextMessageContainer.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding(nameof(ChatStyle.IncomingMessageBackground), (ChatStyle style) => style.IncomingMessageBackground, null, BindingMode.Default, null, null, chat.ChatStyle));
                }

                this.IconBorder.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding(nameof(ChatStyle.DateTimeInputMessageIconBackground), (ChatStyle style) => style.DateTimeInputMessageIconBackground, null, BindingMode.Default, null, null, chat.ChatStyle));
                this.IconLabel.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(ChatStyle.DateTimeInputMessageIconColor), (ChatStyle style) => style.DateTimeInputMessageIconColor, null, BindingMode.Default, null, null, chat.ChatStyle));
                this.DateTimeLabel.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(ChatStyle.IncomingMessageTextColor), (ChatStyle style) => style.IncomingMessageTextColor, null, BindingMode.Default, null, null, chat.ChatStyle));
            }
        }
    }

    internal class OutgoingDateTimeInputView : DateTimeInputMessageView
    {
        public override void SetStyle(SfChat chat)
        {
            base.SetStyle(chat);
            if (chat != null)
            {
                // Same shape rule as the incoming view, but the helper is asked for the "Outgoing"
                // side's corners.
                this.TextMessageBorder.StrokeShape = new RoundRectangle() { CornerRadius = SfChatHelpers.GetBorderShape(chat, "Outgoing", 8) };
                if (!SfChatHelpers.ShouldApplyBackgroundFromResources(GetType().ToString()))
                {
                    this.TextMessageContainer.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding(nameof(ChatStyle.OutgoingMessageBackground), (ChatStyle style) => style.OutgoingMessageBackground, null, BindingMode.Default, null, null, chat.ChatStyle));
                }

                this.IconBorder.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding(nameof(ChatStyle.DateTimeInputMessageIconBackground), (ChatStyle style) => style.DateTimeInputMessageIconBackground, null, BindingMode.Default, null, null, chat.ChatStyle));
                this.IconLabel.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(ChatStyle.DateTimeInputMessageIconColor), (ChatStyle style) => style.DateTimeInputMessageIconColor, null, BindingMode.Default, null, null, chat.ChatStyle));
                // Only the background and text color differ from the incoming view; the icon
                // background and icon color bindings above are the same in both.
                this.DateTimeLabel.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(ChatStyle.OutgoingMessageTextColor), (ChatStyle style) => style.OutgoingMessageTextColor, null, BindingMode.Default, null, null, chat.ChatStyle));
            }
        }
    }
}
