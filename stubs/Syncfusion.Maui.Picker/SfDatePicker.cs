// Stand-in for the vendor's Syncfusion.Maui.Picker.SfDatePicker: picks a date (today by default) through a MAUI DatePicker.
namespace Syncfusion.Maui.Picker;

public class SfDatePicker : PickerBase
{
    public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(SfDatePicker), DateTime.Today, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((SfDatePicker)b).OnSelectedDateChanged((DateTime?)o, (DateTime?)n));

    readonly DatePicker input;

    public SfDatePicker() : this(new DatePicker()) { }

    /// <summary>
    /// The choosing view is a single MAUI DatePicker, unlike Syncfusion's SfDatePicker, which shows
    /// scrolling day, month and year columns.
    /// </summary>
    SfDatePicker(DatePicker input) : base(input)
    {
        this.input = input;
        input.Date = DateTime.Today;
        input.DateSelected += (s, e) => SelectedDate = e.NewDate;
    }

    public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }

    public event EventHandler<DatePickerSelectionChangedEventArgs>? SelectionChanged;

    void OnSelectedDateChanged(DateTime? oldValue, DateTime? newValue)
    {
        if (newValue.HasValue) input.Date = newValue.Value;
        SelectionChanged?.Invoke(this, new DatePickerSelectionChangedEventArgs(oldValue, newValue));
    }
}
