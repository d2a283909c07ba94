using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Sliders;

namespace Syncfusion.Maui.ImageEditor
{
#nullable enable
    internal static partial class ToolbarHelper
    {
        /// <summary>
        /// Gets the color a color slider shows for <paramref name="value"/> (a <see cref="Color"/>; transparent without a function).
        /// </summary>
        internal static object ValueToColorConverter(double value, Func<double, Color>? valueToColorFunction)
        {
            return valueToColorFunction is null ? Colors.Transparent : valueToColorFunction(value);
        }

        /// <summary>
        /// Sets a toolbar item's slider up: its range, value, tick interval (ticks show when there is one), labels,
        /// shadow and thumb. A color slider keeps its gradient thumb; any other gets a round thumb of
        /// <paramref name="thumbColor"/> outlined with <paramref name="stroke"/>. The slider stand-in has no tick
        /// styling, so <paramref name="tickColor"/> is not applied.
        /// </summary>
        internal static void ConfigureItemView(SfSlider slider, Brush stroke, double strokeThickness, double min, double max, double value, double interval, Color tickColor, Color thumbColor, double thumbSize, Shadow shadow, bool showLabel)
        {
            slider.Minimum = min;
            slider.Maximum = max;
            slider.Value = value;
            slider.Interval = interval;
            slider.ShowTicks = interval > 0;
            slider.ShowLabels = showLabel;
            slider.ThumbSize = thumbSize;
            slider.Shadow = shadow;
            if (slider.ThumbContent is not LinearGradientPaint)
            {
                slider.ThumbContent = new Ellipse { Fill = thumbColor, Stroke = stroke, StrokeThickness = strokeThickness, WidthRequest = thumbSize, HeightRequest = thumbSize };
            }
        }
    }
}
