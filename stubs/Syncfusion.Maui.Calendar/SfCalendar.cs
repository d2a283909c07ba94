// Stand-in for the vendor's Syncfusion.Maui.Calendar.SfCalendar: a date chooser (a MAUI DatePicker) that reports the user's picks.
namespace Syncfusion.Maui.Calendar;

public enum CalendarView { Month, Year, Decade, Century }

public enum CalendarSelectionMode { Single, Multiple, Range, MultiRange }

public class CalendarSelectionChangedEventArgs(object? oldValue, object? newValue) : EventArgs
{
    public object? OldValue { get; } = oldValue;
    public object? NewValue { get; } = newValue;
}

public class SfCalendar : ContentView
{
    public static readonly BindableProperty ViewProperty = BindableProperty.Create(nameof(View), typeof(CalendarView), typeof(SfCalendar), CalendarView.Month);
    public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(SfCalendar), null, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((SfCalendar)b).Show(n as DateTime?));

    readonly DatePicker input = new();
    bool showing;

    public SfCalendar()
    {
        Content = input;
        // Only a date the user picks is a selection; a date set from code just shows.
        input.DateSelected += (s, e) =>
        {
            if (showing) return;
            var old = SelectedDate;
            SelectedDate = e.NewDate;
            SelectionChanged?.Invoke(this, new CalendarSelectionChangedEventArgs(old, e.NewDate));
        };
    }

    void Show(DateTime? date)
    {
        showing = true;
        if (date.HasValue) input.Date = date.Value;
        showing = false;
    }

    /// <summary>
    /// Only stored here; no year, decade or century view is shown, unlike the vendor's calendar.
    /// </summary>
    public CalendarView View { get => (CalendarView)GetValue(ViewProperty); set => SetValue(ViewProperty, value); }
    public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
    /// <summary>
    /// Ignored here: one date is always picked, unlike the vendor's multiple and range selection.
    /// </summary>
    public CalendarSelectionMode SelectionMode { get; set; }

    public event EventHandler<CalendarSelectionChangedEventArgs>? SelectionChanged;
}
