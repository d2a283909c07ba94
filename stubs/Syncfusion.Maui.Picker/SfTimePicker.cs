// Stand-in for the vendor's Syncfusion.Maui.Picker.SfTimePicker: picks a time (now by default) through a MAUI TimePicker.
namespace Syncfusion.Maui.Picker;

public class SfTimePicker : PickerBase
{
    public static readonly BindableProperty SelectedTimeProperty = BindableProperty.Create(nameof(SelectedTime), typeof(TimeSpan?), typeof(SfTimePicker), null, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((SfTimePicker)b).OnSelectedTimeChanged((TimeSpan?)o, (TimeSpan?)n), defaultValueCreator: b => DateTime.Now.TimeOfDay);

    readonly TimePicker input;

    public SfTimePicker() : this(new TimePicker()) { }

    /// <summary>
    /// Shows the time through one MAUI TimePicker, unlike Syncfusion's SfTimePicker, which shows
    /// scrolling hour, minute and meridiem columns.
    /// </summary>
    SfTimePicker(TimePicker input) : base(input)
    {
        this.input = input;
        input.Time = SelectedTime;
        input.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(TimePicker.Time)) SelectedTime = input.Time; };
    }

    public TimeSpan? SelectedTime { get => (TimeSpan?)GetValue(SelectedTimeProperty); set => SetValue(SelectedTimeProperty, value); }

    /// <summary>How the time is written; hh_mm_tt is 12-hour with AM/PM.</summary>
    public PickerTimeFormat Format { get => format; set { format = value; input.Format = value.ToString().Replace('_', ':').Replace(":tt", " tt"); } }
    PickerTimeFormat format = PickerTimeFormat.HH_mm;

    public event EventHandler<TimePickerSelectionChangedEventArgs>? SelectionChanged;

    void OnSelectedTimeChanged(TimeSpan? oldValue, TimeSpan? newValue)
    {
        if (newValue.HasValue) input.Time = newValue.Value;
        SelectionChanged?.Invoke(this, new TimePickerSelectionChangedEventArgs(oldValue, newValue));
    }
}
