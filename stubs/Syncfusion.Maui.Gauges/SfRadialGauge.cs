// Stand-in for the control vendor's radial gauge (Syncfusion.Maui.Gauges: SfRadialGauge, RadialAxis, RadialLineStyle,
// RadialTickStyle, RangePointer, GaugeAnnotation): draws each axis line as an arc from StartAngle to EndAngle
// (clockwise, degrees from 3 o'clock; equal angles make a full circle) and each range pointer as the part of that arc
// from Minimum up to its Value; annotation contents sit in the centre.
using System.Collections.ObjectModel;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Gauges;

public enum SizeUnit { Pixel, Factor }

public class RadialLineStyle : Element
{
    public static readonly BindableProperty ThicknessProperty = Prop.Of<RadialLineStyle, double>(nameof(Thickness), 0.1);
    public static readonly BindableProperty ThicknessUnitProperty = Prop.Of<RadialLineStyle, SizeUnit>(nameof(ThicknessUnit), SizeUnit.Factor);

    public double Thickness { get => (double)GetValue(ThicknessProperty); set => SetValue(ThicknessProperty, value); }
    public SizeUnit ThicknessUnit { get => (SizeUnit)GetValue(ThicknessUnitProperty); set => SetValue(ThicknessUnitProperty, value); }
}

public class RadialTickStyle : Element
{
    public static readonly BindableProperty LengthProperty = Prop.Of<RadialTickStyle, double>(nameof(Length), 0.1);
    public static readonly BindableProperty LengthUnitProperty = Prop.Of<RadialTickStyle, SizeUnit>(nameof(LengthUnit), SizeUnit.Factor);
    public static readonly BindableProperty StrokeProperty = Prop.Of<RadialTickStyle, Brush?>(nameof(Stroke));
    public static readonly BindableProperty StrokeThicknessProperty = Prop.Of<RadialTickStyle, double>(nameof(StrokeThickness), 1d);

    public double Length { get => (double)GetValue(LengthProperty); set => SetValue(LengthProperty, value); }
    public SizeUnit LengthUnit { get => (SizeUnit)GetValue(LengthUnitProperty); set => SetValue(LengthUnitProperty, value); }
    public Brush? Stroke { get => (Brush?)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
    public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
}

public abstract class RadialPointer : Element
{
    public static readonly BindableProperty ValueProperty = Prop.Of<RadialPointer, double>(nameof(Value), 0d, changed: (p, _, _) => p.Gauge?.InvalidateDrawable());

    public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

    internal SfRadialGauge? Gauge => Parent?.Parent as SfRadialGauge;
}

public class RangePointer : RadialPointer
{
    public static readonly BindableProperty PointerWidthProperty = Prop.Of<RangePointer, double>(nameof(PointerWidth), 10d);

    public double PointerWidth { get => (double)GetValue(PointerWidthProperty); set => SetValue(PointerWidthProperty, value); }
}

[ContentProperty(nameof(Content))]
public class GaugeAnnotation : Element
{
    public static readonly BindableProperty ContentProperty = Prop.Of<GaugeAnnotation, View?>(nameof(Content), null, changed: (a, _, _) => (a.Parent?.Parent as SfRadialGauge)?.SyncAnnotations());

    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
}

public class RadialAxis : Element
{
    public static readonly BindableProperty MinimumProperty = Prop.Of<RadialAxis, double>(nameof(Minimum), 0d);
    public static readonly BindableProperty MaximumProperty = Prop.Of<RadialAxis, double>(nameof(Maximum), 100d);
    public static readonly BindableProperty IntervalProperty = Prop.Of<RadialAxis, double>(nameof(Interval), double.NaN);
    public static readonly BindableProperty StartAngleProperty = Prop.Of<RadialAxis, double>(nameof(StartAngle), 130d);
    public static readonly BindableProperty EndAngleProperty = Prop.Of<RadialAxis, double>(nameof(EndAngle), 50d);
    public static readonly BindableProperty RadiusFactorProperty = Prop.Of<RadialAxis, double>(nameof(RadiusFactor), 0.95);
    public static readonly BindableProperty ShowLabelsProperty = Prop.Of<RadialAxis, bool>(nameof(ShowLabels), true);
    public static readonly BindableProperty ShowTicksProperty = Prop.Of<RadialAxis, bool>(nameof(ShowTicks), true);
    public static readonly BindableProperty AxisLineStyleProperty = Prop.Of<RadialAxis, RadialLineStyle?>(nameof(AxisLineStyle), null, changed: (a, o, n) => a.Adopt(o, n));
    public static readonly BindableProperty MajorTickStyleProperty = Prop.Of<RadialAxis, RadialTickStyle?>(nameof(MajorTickStyle), null, changed: (a, o, n) => a.Adopt(o, n));
    public static readonly BindableProperty MinorTickStyleProperty = Prop.Of<RadialAxis, RadialTickStyle?>(nameof(MinorTickStyle), null, changed: (a, o, n) => a.Adopt(o, n));

    public RadialAxis()
    {
        Pointers = new ElementCollection<RadialPointer>(this, () => (Parent as SfRadialGauge)?.InvalidateDrawable());
        Annotations = new ElementCollection<GaugeAnnotation>(this, () => (Parent as SfRadialGauge)?.SyncAnnotations());
    }

    public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
    public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
    public double Interval { get => (double)GetValue(IntervalProperty); set => SetValue(IntervalProperty, value); }
    public double StartAngle { get => (double)GetValue(StartAngleProperty); set => SetValue(StartAngleProperty, value); }
    public double EndAngle { get => (double)GetValue(EndAngleProperty); set => SetValue(EndAngleProperty, value); }
    public double RadiusFactor { get => (double)GetValue(RadiusFactorProperty); set => SetValue(RadiusFactorProperty, value); }
    public bool ShowLabels { get => (bool)GetValue(ShowLabelsProperty); set => SetValue(ShowLabelsProperty, value); }
    public bool ShowTicks { get => (bool)GetValue(ShowTicksProperty); set => SetValue(ShowTicksProperty, value); }
    public RadialLineStyle? AxisLineStyle { get => (RadialLineStyle?)GetValue(AxisLineStyleProperty); set => SetValue(AxisLineStyleProperty, value); }
    public RadialTickStyle? MajorTickStyle { get => (RadialTickStyle?)GetValue(MajorTickStyleProperty); set => SetValue(MajorTickStyleProperty, value); }
    public RadialTickStyle? MinorTickStyle { get => (RadialTickStyle?)GetValue(MinorTickStyleProperty); set => SetValue(MinorTickStyleProperty, value); }
    public ObservableCollection<RadialPointer> Pointers { get; }
    public ObservableCollection<GaugeAnnotation> Annotations { get; }

    void Adopt(Element? oldStyle, Element? newStyle)
    {
        if (oldStyle is not null) RemoveLogicalChild(oldStyle);
        if (newStyle is not null) AddLogicalChild(newStyle);
    }

    /// <summary>The sweep in degrees from StartAngle to the angle of <paramref name="value"/>.</summary>
    internal double Sweep(double value)
    {
        double full = ((EndAngle - StartAngle) % 360 + 360) % 360;
        if (full == 0) full = 360;
        double range = Maximum - Minimum;
        return range <= 0 ? 0 : full * Math.Clamp((value - Minimum) / range, 0, 1);
    }
}

public class SfRadialGauge : SfView
{
    public SfRadialGauge()
    {
        DrawingOrder = DrawingOrder.BelowContent;
        Axes = new ElementCollection<RadialAxis>(this, SyncAnnotations);
    }

    public ObservableCollection<RadialAxis> Axes { get; }

    /// <summary>Shows the contents of all annotations of all axes as children (centred).</summary>
    internal void SyncAnnotations()
    {
        var contents = Axes.SelectMany(a => a.Annotations).Select(a => a.Content).OfType<View>().ToList();
        foreach (var view in Children.OfType<View>().Except(contents).ToList()) Children.Remove(view);
        foreach (var view in contents.Where(v => !Children.Contains(v))) Children.Add(view);
        InvalidateDrawable();
    }

    protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
    {
        float size = Math.Min(dirtyRect.Width, dirtyRect.Height);
        foreach (var axis in Axes)
        {
            float radius = (float)(size / 2 * axis.RadiusFactor);
            float thickness = (float)(axis.AxisLineStyle is { } line ? line.ThicknessUnit == SizeUnit.Pixel ? line.Thickness : line.Thickness * radius : radius * 0.1);
            // The axis line is always LightGray and each range pointer DodgerBlue, since neither
            // style has a brush here. Ticks and labels are never drawn, so ShowTicks, ShowLabels,
            // Interval and both tick styles change nothing in this stub, while the Syncfusion
            // gauge draws ticks and labels by default.
            DrawArc(canvas, dirtyRect, radius - thickness / 2, axis.StartAngle, axis.Sweep(axis.Maximum), thickness, Colors.LightGray);
            foreach (var pointer in axis.Pointers.OfType<RangePointer>())
                DrawArc(canvas, dirtyRect, radius - thickness / 2, axis.StartAngle, axis.Sweep(pointer.Value), (float)pointer.PointerWidth, Colors.DodgerBlue);
        }
    }

    static void DrawArc(ICanvas canvas, RectF area, float r, double start, double sweep, float width, Color color)
    {
        if (sweep <= 0 || r <= 0) return;
        canvas.StrokeSize = width;
        canvas.StrokeColor = color;
        // ICanvas counts angles anticlockwise; the gauge counts them clockwise.
        canvas.DrawArc(area.Center.X - r, area.Center.Y - r, 2 * r, 2 * r, (float)-start, (float)-(start + sweep), true, false);
    }
}
