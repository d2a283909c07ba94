using System.Globalization;

namespace TelmeNia.Shared.Core.Converters
{
    /// <summary>
    /// Image bytes (a thumbnail, a photo) as an image source; no bytes give no image.
    /// </summary>
    public class ByteArrayToImageConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            value is byte[] { Length: > 0 } bytes ? ImageSource.FromStream(() => new MemoryStream(bytes)) : null;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A size in bytes as gigabytes (1024³ bytes).
    /// </summary>
    public class LongToGigaByteConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => ByteSize.In(value, 3);
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => ByteSize.Back(value, 3);
    }

    /// <summary>
    /// A size in bytes as megabytes (1024² bytes).
    /// </summary>
    public class LongToMegaByteConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => ByteSize.In(value, 2);
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => ByteSize.Back(value, 2);
    }

    static class ByteSize
    {
        internal static object? In(object? value, int power) => TimeValue.Number(value) is double bytes ? bytes / Math.Pow(1024, power) : 0d;
        internal static object? Back(object? value, int power) => TimeValue.Number(value) is double size ? (long)Math.Round(size * Math.Pow(1024, power)) : 0L;
    }
}
