using System.Globalization;

namespace TelmeNia.Shared.Core.Converters
{
    /// <summary>
    /// Shows an element while the bound flag is true (MAUI's IsVisible is a bool, so true stays true).
    /// </summary>
    public class BooleanVisibilityConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is true;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is true;
    }

    /// <summary>
    /// Inverts the bound flag: shows (or enables) an element while the flag is false.
    /// </summary>
    public class BooleanReverseVisibilityConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not true;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not true;
    }

    /// <summary>
    /// Turns a flag into one of two icon glyphs, <see cref="True"/> or <see cref="False"/>.
    /// </summary>
    public class BooleanToIconConverter : IValueConverter
    {
        public string True { get; set; } = string.Empty;
        public string False { get; set; } = string.Empty;

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is true ? True : False;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => Equals(value, True);
    }

    /// <summary>
    /// Shows text bold while the bound flag is true.
    /// </summary>
    public class BoolToBoldTextConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is true ? FontAttributes.Bold : FontAttributes.None;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is FontAttributes a && a.HasFlag(FontAttributes.Bold);
    }
}
