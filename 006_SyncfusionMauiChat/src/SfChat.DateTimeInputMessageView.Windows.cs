/*
 * Styles the incoming date-picker message view. After the base DateTimeMessageView styling, it
 * binds the icon color, text color, tap-area background and border stroke to chat.ChatStyle. It
 * also ties the border's visibility to the message's hide flag.
 */
using System.Runtime.CompilerServices;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Calendar;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Popup;

namespace Syncfusion.Maui.Chat
{
    internal class IncomingDateTimeView : DateTimeMessageView
    {
        public override void SetStyle(SfChat chat)
        {
            base.SetStyle(chat);
            if (chat != null)
            {
                this.DatePickerImage.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(ChatStyle.DatePickerIconColor), (ChatStyle style) => style.DatePickerIconColor, null, BindingMode.Default, null, null, chat.ChatStyle));
                this.DatePickerTextField.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(ChatStyle.DatePickerTextColor), (ChatStyle style) => style.DatePickerTextColor, null, BindingMode.Default, null, null, chat.ChatStyle));
                this.ShowDatePicker.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding(nameof(ChatStyle.DatePickerBackground), (ChatStyle style) => style.DatePickerBackground, null, BindingMode.Default, null, null, chat.ChatStyle));
                this.DatePickerBorder.SetBinding(Border.StrokeProperty, BindingHelper.CreateBinding(nameof(ChatStyle.DatePickerStroke), (ChatStyle style) => style.DatePickerStroke, null, BindingMode.Default, null, null, chat.ChatStyle));
                // The path is resolved on the view's BindingContext. The inverse converter hides
                // the picker button once IsMessageContentHiddenAfterSelection becomes true, which
                // the OK handler in DateTimeMessageView sets from HideAfterSelection.
                this.DatePickerBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMessageContentHiddenAfterSelection", BindingMode.Default, new Internals.InverseBoolConverter()));
            }
        }
    }
}
