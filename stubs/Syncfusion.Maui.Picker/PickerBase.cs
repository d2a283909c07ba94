// Stand-in for the vendor's Syncfusion.Maui.Picker base pieces: header/footer settings, OK/Cancel footer and selection events.
namespace Syncfusion.Maui.Picker;

public enum PickerTimeFormat { HH_mm, HH_mm_ss, hh_mm_tt, hh_mm_ss_tt, H_mm, h_mm_tt }

/// <summary>Settings of the footer row that holds the OK and Cancel buttons.</summary>
public class PickerFooterView
{
    public double Height { get; set; } = 40;
}

/// <summary>Settings of the row of column titles.</summary>
public class PickerColumnHeaderView
{
    public double Height { get; set; } = 40;
}

public class DatePickerSelectionChangedEventArgs(DateTime? oldValue, DateTime? newValue) : EventArgs
{
    public DateTime? OldValue { get; } = oldValue;
    public DateTime? NewValue { get; } = newValue;
}

public class TimePickerSelectionChangedEventArgs(TimeSpan? oldValue, TimeSpan? newValue) : EventArgs
{
    public TimeSpan? OldValue { get; } = oldValue;
    public TimeSpan? NewValue { get; } = newValue;
}

/// <summary>A picker: its choosing view above a footer with Cancel and OK buttons.</summary>
public abstract class PickerBase : ContentView
{
    protected PickerBase(View input)
    {
        var ok = new Button { Text = "OK" };
        var cancel = new Button { Text = "Cancel" };
        ok.Clicked += (s, e) => OkButtonClicked?.Invoke(this, EventArgs.Empty);
        cancel.Clicked += (s, e) => CancelButtonClicked?.Invoke(this, EventArgs.Empty);
        Content = new VerticalStackLayout { input, new HorizontalStackLayout { cancel, ok } };
    }

    public PickerFooterView FooterView { get; set; } = new();
    public PickerColumnHeaderView ColumnHeaderView { get; set; } = new();
    public event EventHandler? OkButtonClicked;
    public event EventHandler? CancelButtonClicked;
}
