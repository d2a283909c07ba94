using System.Globalization;

namespace TelmeNia.Shared.Core.Converters
{
    /// <summary>
    /// Picks black or white, whichever reads better on the bound colour (light colours get black text).
    /// </summary>
    public class ColorToBlackWhiteConverter : IValueConverter
    {
        /// <summary>Black for a colour whose perceived brightness is above one half, else white; no colour gives black.</summary>
        public static Color Contrast(Color? color)
        {
            if (color is null) return Colors.Black;
            double brightness = 0.299 * color.Red + 0.587 * color.Green + 0.114 * color.Blue;
            // A see-through colour shows the (light) page behind it.
            return brightness * color.Alpha + (1 - color.Alpha) > 0.5 ? Colors.Black : Colors.White;
        }

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => Contrast(value as Color);
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Picks black or white text for the colour of a bound brush (a solid brush's colour, a gradient's first stop).
    /// </summary>
    public class BrushToBlackWhiteConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => ColorToBlackWhiteConverter.Contrast(value switch
        {
            SolidColorBrush solid => solid.Color,
            GradientBrush gradient => gradient.GradientStops.FirstOrDefault()?.Color,
            Color color => color,
            _ => null,
        });
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Shows a colour as its hex code (#RRGGBB, or #AARRGGBB when not opaque).
    /// </summary>
    public class ColorToStringConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is Color color ? (color.Alpha < 1 ? color.ToArgbHex(true) : color.ToHex()) : string.Empty;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => StringToColorConverter.Parse(value as string);
    }

    /// <summary>
    /// Reads a colour code (#RGB, #RRGGBB, #AARRGGBB or a colour name); an empty or unreadable code gives transparent.
    /// </summary>
    public class StringToColorConverter : IValueConverter
    {
        public static Color Parse(string? code) => !string.IsNullOrWhiteSpace(code) && Color.TryParse(code.Trim(), out Color color) ? color : Colors.Transparent;

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            Color color = Parse(value as string);
            // Background properties take a brush.
            return typeof(Brush).IsAssignableFrom(targetType) ? new SolidColorBrush(color) : color;
        }
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is Color color ? color.ToHex() : null;
    }
}
