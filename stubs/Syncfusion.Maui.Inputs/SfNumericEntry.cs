// Stand-in for the control vendor's SfNumericEntry (Syncfusion.Maui.Inputs): a text field for a number. Typed text
// is parsed in the current culture (units and symbols around the number are ignored; a percent format divides by
// 100) and sets Value, which is kept within Minimum..Maximum; Value is shown formatted with CustomFormat, again
// when typing is completed or focus leaves.
using System.Globalization;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Inputs;

public enum NumericEntryUpDownPlacementMode { Hidden, Inline, InlineVertical }

public class SfNumericEntry : Entry
{
    public static readonly BindableProperty ValueProperty = Prop.Of<SfNumericEntry, double?>(nameof(Value), null, BindingMode.TwoWay,
        (e, _, _) => e.OnValueChanged(), (e, v) => v is null ? null : Math.Max(e.Minimum, Math.Min(e.Maximum, v.Value)));
    public static readonly BindableProperty MinimumProperty = Prop.Of<SfNumericEntry, double>(nameof(Minimum), double.MinValue, changed: (e, _, _) => e.CoerceValue(ValueProperty));
    public static readonly BindableProperty MaximumProperty = Prop.Of<SfNumericEntry, double>(nameof(Maximum), double.MaxValue, changed: (e, _, _) => e.CoerceValue(ValueProperty));
    public static readonly BindableProperty CustomFormatProperty = Prop.Of<SfNumericEntry, string?>(nameof(CustomFormat), null, changed: (e, _, _) => e.ShowValue());
    public static readonly BindableProperty UpDownPlacementModeProperty = Prop.Of<SfNumericEntry, NumericEntryUpDownPlacementMode>(nameof(UpDownPlacementMode));

    bool typing, showing;

    public SfNumericEntry()
    {
        Keyboard = Keyboard.Numeric;
        Completed += (_, _) => ShowValue();
        Unfocused += (_, _) => ShowValue();
    }

    public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
    public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
    public string? CustomFormat { get => (string?)GetValue(CustomFormatProperty); set => SetValue(CustomFormatProperty, value); }
    public NumericEntryUpDownPlacementMode UpDownPlacementMode { get => (NumericEntryUpDownPlacementMode)GetValue(UpDownPlacementModeProperty); set => SetValue(UpDownPlacementModeProperty, value); }

    /// <summary>The number in <paramref name="text"/>, or null when it holds none.</summary>
    double? Parse(string? text)
    {
        var nf = CultureInfo.CurrentCulture.NumberFormat;
        var kept = new string((text ?? "").Where(c => char.IsAsciiDigit(c) || c == '-' || c == '+'
            || nf.NumberDecimalSeparator.Contains(c) || nf.NumberGroupSeparator.Contains(c)).ToArray());
        if (!double.TryParse(kept, NumberStyles.Number, nf, out var value)) return null;
        return CustomFormat?.StartsWith('P') == true || CustomFormat?.StartsWith('p') == true ? value / 100 : value;
    }

    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName != nameof(Text) || showing) return;
        typing = true;
        // Empty text clears the value; text without a number leaves it as it was.
        if (string.IsNullOrWhiteSpace(Text)) Value = null;
        else if (Parse(Text) is { } number) Value = number;
        typing = false;
    }

    void OnValueChanged()
    {
        if (!typing) ShowValue();
    }

    void ShowValue()
    {
        showing = true;
        Text = Value?.ToString(CustomFormat, CultureInfo.CurrentCulture) ?? "";
        showing = false;
    }
}
