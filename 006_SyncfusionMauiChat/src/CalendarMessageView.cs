/*
 * Shows a calendar inside a rounded border as a chat message, bound to the CalendarMessage in its
 * BindingContext. The constructor builds the calendar and binds its view, selected date and
 * visibility to that message. SetStyle must run before a selection does anything, because it
 * stores the chat the handler needs and binds the border's stroke and background to the chat's
 * ChatStyle. A selected date is cut to its date part and sent through the chat's send command.
 * When that command returns false, the message is hidden or removed and its list row is refreshed.
 */
using Syncfusion.Maui.Calendar;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Chat.Internals;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.Chat;

internal class CalendarMessageView : Syncfusion.Maui.Chat.Helpers.SfGrid
{
    /// <summary>
    /// Set only by SetStyle; the selection handler returns early while it is null.
    /// </summary>
    SfChat? chat;
    SfCalendar? calendarControl;
    Syncfusion.Maui.Chat.Helpers.SfBorder? calendarBorder;

    public CalendarMessageView()
    {
        InitializeCalendarMessageView();
    }

    public virtual void SetStyle(SfChat chat)
    {
        this.chat = chat;

        if (calendarBorder != null && chat != null && chat.ChatStyle != null)
        {
            calendarBorder.StrokeThickness = 1;
            // Corner radius 28 gives the calendar card its rounded outline; thickness 1 keeps the
            // stroke visible.
            calendarBorder.StrokeShape = new RoundRectangle()
            {
                CornerRadius = new CornerRadius(28)
            };
            // The source is the ChatStyle instance read at this call, so a later CalendarStroke
            // change on that instance updates the border.
            calendarBorder.SetBinding(Microsoft.Maui.Controls.Border.StrokeProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, Color>("CalendarStroke", style => style.CalendarStroke, source: this.chat.ChatStyle));
        }

        if (calendarControl != null && calendarBorder != null)
        {
            // Binds the border background to CalendarBackground on the same ChatStyle instance
            // used for the stroke.
            calendarBorder.SetBinding(Microsoft.Maui.Controls.View.BackgroundProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, Brush>("CalendarBackground", style => style.CalendarBackground, source: this.chat.ChatStyle));
        }
    }

    void InitializeCalendarMessageView()
    {
        calendarBorder = new Syncfusion.Maui.Chat.Helpers.SfBorder();
        var calendarContainer = new Microsoft.Maui.Controls.Grid();
        // Fixed 240 by 300 size with an 8 margin inside the border; single selection means each
        // SelectionChanged carries one date in NewValue.
        calendarControl = new SfCalendar()
        {
            Background = Microsoft.Maui.Graphics.Colors.Transparent,
            Margin = new Microsoft.Maui.Thickness(8),
            WidthRequest = 240,
            HeightRequest = 300,
            SelectionMode = Syncfusion.Maui.Calendar.CalendarSelectionMode.Single
        };

        // No source is given, so both bindings read the CalendarMessage set as BindingContext.
        this.calendarControl.SetBinding(SfCalendar.ViewProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<CalendarMessage, CalendarView>("DisplayMode", message => message.DisplayMode));
        this.calendarControl.SetBinding(SfCalendar.SelectedDateProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<CalendarMessage, DateTime>("DateTime", message => message.DateTime));
        calendarControl.SelectionChanged += OnCalendarSelectionChanged;
        calendarContainer.Add(calendarControl);
        calendarBorder.Content = calendarContainer;
        // Visibility is the inverse, through InverseBoolConverter, of a binding named for
        // IsMessageContentHiddenAfterSelection, which the selection handler sets.
        calendarBorder.SetBinding(Microsoft.Maui.Controls.View.IsVisibleProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<object, object>("IsMessageContentHiddenAfterSelection", obj => obj,  converter: new InverseBoolConverter()));
        Add(calendarBorder);
        // Gives screen readers a fixed "Calendar" description for the bordered content.
        Microsoft.Maui.Controls.SemanticProperties.SetDescription(calendarBorder, "Calendar");
    }

    private void OnCalendarSelectionChanged(object? sender, CalendarSelectionChangedEventArgs e)
    {
        // Runs only after SetStyle has stored the chat and while the view is bound to a
        // CalendarMessage.
        if (chat is not null && BindingContext is CalendarMessage calendarMessage)
        {
            // Keeps the first three "/"-separated parts of the date string and drops the time. For
            // example, "3/15/2024 12:00:00 AM" becomes "3/15/2024". Other cultures use the short
            // date string. A cleared selection sends nothing.
            var dateText = e.NewValue?.ToString();
            if (dateText is null)
            {
                return;
            }
            var arrDate = dateText.Split("/");
            var currentDate = arrDate.Length >= 3 ? arrDate[0] + "/" + arrDate[1] + "/" + arrDate[2].Split(" ")[0] : (e.NewValue is DateTime selectedDate ? selectedDate.ToShortDateString() : dateText);
            // The date text goes out as a message of type "CalendarInputMessage"; the hide and
            // refresh steps below run only when this returns false.
            bool command = chat.RaiseSendButtonCommand(currentDate, "CalendarInputMessage");

            if (!command)
            {
                // Copying HideAfterSelection into this flag drives the visibility binding, so the
                // calendar disappears when hiding is requested.
                calendarMessage.IsMessageContentHiddenAfterSelection = calendarMessage.HideAfterSelection;
                // A hidden message with no text of its own would show nothing, so it is taken out
                // of Messages entirely.
                if (calendarMessage.HideAfterSelection && string.IsNullOrEmpty(calendarMessage.Text))
                {
                    chat.Messages.Remove(calendarMessage);
                }
                if (chat.ChatListView.DataSource is not null)
                {
                    // Finds the message's display position and redraws just that row so the
                    // visibility change appears.
                    var index = chat.ChatListView.DataSource.DisplayItems.IndexOf(calendarMessage);
                    chat.ChatListView.RefreshItem(index, index, true);
                }
            }
        }
    }
}
