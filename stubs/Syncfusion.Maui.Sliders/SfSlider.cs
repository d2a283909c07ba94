// Stand-in for the control vendor's SfSlider (Syncfusion.Maui.Sliders): a value between Minimum and Maximum, moved to
// the nearest step of StepSize from Minimum when one is set; draws a track, the filled part and the thumb.
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Sliders;

public class SfSlider : SfView
{
    public static readonly BindableProperty MinimumProperty = Prop.Of<SfSlider, double>(nameof(Minimum), 0d, changed: (s, _, _) => s.CoerceValue(ValueProperty));
    public static readonly BindableProperty MaximumProperty = Prop.Of<SfSlider, double>(nameof(Maximum), 1d, changed: (s, _, _) => s.CoerceValue(ValueProperty));
    public static readonly BindableProperty StepSizeProperty = Prop.Of<SfSlider, double>(nameof(StepSize), 0d, changed: (s, _, _) => s.CoerceValue(ValueProperty));
    public static readonly BindableProperty ValueProperty = Prop.Of<SfSlider, double>(nameof(Value), 0d, BindingMode.TwoWay, (s, _, _) => s.InvalidateDrawable(), (s, v) => s.Bound(v));
    public static readonly BindableProperty IntervalProperty = Prop.Of<SfSlider, double>(nameof(Interval));
    public static readonly BindableProperty ShowTicksProperty = Prop.Of<SfSlider, bool>(nameof(ShowTicks));
    public static readonly BindableProperty ShowLabelsProperty = Prop.Of<SfSlider, bool>(nameof(ShowLabels));
    public static readonly BindableProperty ThumbSizeProperty = Prop.Of<SfSlider, double>(nameof(ThumbSize), 20d, changed: (s, _, _) => s.InvalidateDrawable());
    public static readonly BindableProperty ThumbContentProperty = Prop.Of<SfSlider, object?>(nameof(ThumbContent));

    public SfSlider() => DrawingOrder = DrawingOrder.BelowContent;

    public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
    public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
    public double StepSize { get => (double)GetValue(StepSizeProperty); set => SetValue(StepSizeProperty, value); }
    public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    public double Interval { get => (double)GetValue(IntervalProperty); set => SetValue(IntervalProperty, value); }
    public bool ShowTicks { get => (bool)GetValue(ShowTicksProperty); set => SetValue(ShowTicksProperty, value); }
    public bool ShowLabels { get => (bool)GetValue(ShowLabelsProperty); set => SetValue(ShowLabelsProperty, value); }
    public double ThumbSize { get => (double)GetValue(ThumbSizeProperty); set => SetValue(ThumbSizeProperty, value); }
    /// <summary>What the thumb shows: a view, or a paint.</summary>
    public object? ThumbContent { get => GetValue(ThumbContentProperty); set => SetValue(ThumbContentProperty, value); }

    double Bound(double value)
    {
        double min = Math.Min(Minimum, Maximum), max = Math.Max(Minimum, Maximum);
        if (StepSize > 0) value = Minimum + Math.Round((value - Minimum) / StepSize) * StepSize;
        return Math.Max(min, Math.Min(max, value));
    }

    /// <summary>
    /// Draws only a fixed-colour track, its filled part and a round thumb, and handles no touch, so
    /// the thumb cannot be dragged. ShowTicks, ShowLabels, Interval and ThumbContent are stored but
    /// never drawn, whereas Syncfusion's slider draws ticks and labels at each Interval and lets
    /// the user drag the thumb.
    /// </summary>
    protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
    {
        float thumb = (float)ThumbSize, y = dirtyRect.Center.Y, left = dirtyRect.Left + thumb / 2, width = dirtyRect.Width - thumb;
        float x = left + (float)(Maximum == Minimum ? 0 : (Value - Minimum) / (Maximum - Minimum)) * width;
        canvas.StrokeSize = 4;
        canvas.StrokeColor = Colors.LightGray;
        canvas.DrawLine(left, y, left + width, y);
        canvas.StrokeColor = canvas.FillColor = Colors.DodgerBlue;
        canvas.DrawLine(left, y, x, y);
        canvas.FillCircle(x, y, thumb / 2);
    }
}
