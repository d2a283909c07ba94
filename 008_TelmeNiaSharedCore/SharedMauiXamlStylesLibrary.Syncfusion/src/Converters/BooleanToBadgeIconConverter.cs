using System.Globalization;
using TelmeNia.Shared.Syncfusion.FontIcons;

namespace TelmeNia.Shared.Syncfusion.Converters
{
    /// <summary>
    /// The glyph a badge shows for a flag: <see cref="True"/> (by default the new-message mark) while it is set,
    /// <see cref="False"/> (by default none, so no badge) otherwise.
    /// </summary>
    public class BooleanToBadgeIconConverter : IValueConverter
    {
        public string True { get; set; } = SyncfusionIcons.NewMessage;
        public string False { get; set; } = string.Empty;

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is true ? True : False;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => Equals(value, True);
    }
}
