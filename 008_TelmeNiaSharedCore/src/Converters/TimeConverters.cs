using System.Globalization;

namespace TelmeNia.Shared.Core.Converters
{
    /// <summary>
    /// Shared helpers of the time converters: any number the bindings give, and a text for text targets.
    /// </summary>
    static class TimeValue
    {
        internal static double? Number(object? value) => value switch
        {
            null => null,
            string text => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : null,
            IConvertible c when c.GetTypeCode() is >= TypeCode.Boolean and <= TypeCode.Decimal => c.ToDouble(CultureInfo.InvariantCulture),
            _ => null,
        };

        /// <summary>The value itself for a typed target, its text (in the UI culture) for a text target.</summary>
        internal static object? For(object? value, Type targetType, CultureInfo culture) =>
            targetType == typeof(string) ? value switch { DateTime d => d.ToString(culture), TimeSpan t => t.ToString("g", culture), _ => value?.ToString() } : value;

        internal static object? Span(double? amount, Func<double, TimeSpan> make, Type targetType, CultureInfo culture) =>
            amount is double a && !double.IsNaN(a) && !double.IsInfinity(a) ? For(make(a), targetType, culture) : null;
    }

    /// <summary>
    /// A number of hours (e.g. 1.5) as a duration (1:30:00).
    /// </summary>
    public class DoubleHoursToTimeSpanConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => TimeValue.Span(TimeValue.Number(value), TimeSpan.FromHours, targetType, culture);
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is TimeSpan t ? t.TotalHours : null;
    }

    /// <summary>
    /// A number of seconds (e.g. 3725) as a duration (1:02:05).
    /// </summary>
    public class DoubleSecondsToTimeSpanConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => TimeValue.Span(TimeValue.Number(value), TimeSpan.FromSeconds, targetType, culture);
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is TimeSpan t ? t.TotalSeconds : null;
    }

    /// <summary>
    /// A duration that print servers give in seconds as a double, Unix style (print duration, estimated print time), as a time span.
    /// </summary>
    public class UnixDoubleHoursToTimeSpanConverter : DoubleSecondsToTimeSpanConverter { }

    /// <summary>
    /// The seconds still to go as the time of day the job ends (now plus the seconds).
    /// </summary>
    public class DoubleSecondsToETAConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            TimeValue.Number(value) is double s && s >= 0 && s < TimeSpan.MaxValue.TotalSeconds ? TimeValue.For(DateTime.Now.AddSeconds(s), targetType, culture) : null;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is DateTime d ? (d - DateTime.Now).TotalSeconds : null;
    }

    /// <summary>
    /// A Unix time stamp (seconds since 1970-01-01 UTC) as the local date and time.
    /// </summary>
    public class IntToDateTimeConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            TimeValue.Number(value) is double s && s >= -62135596800 && s <= 253402300799
                ? TimeValue.For(DateTime.UnixEpoch.AddSeconds(s).ToLocalTime(), targetType, culture) : null;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            value is DateTime d ? (long)(d.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds : null;
    }

    /// <summary>
    /// A Unix date given as a double (seconds since 1970-01-01 UTC) as the local date and time.
    /// </summary>
    public class UnixDateToDateTimeConverter : IntToDateTimeConverter { }
}
