// Stands in for the CommunityToolkit.Maui converters the app uses.
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

/// <summary>true to false and back.</summary>
public class InvertedBoolConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is bool b ? !b : throw new ArgumentException("Value must be a bool.", nameof(value));
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => Convert(value, targetType, parameter, culture);
}

/// <summary>Whether the value is set.</summary>
public class IsNotNullConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not null;
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary><see cref="TrueObject"/> for true, <see cref="FalseObject"/> for false.</summary>
public class BoolToObjectConverter : IValueConverter
{
    public object? TrueObject { get; set; }
    public object? FalseObject { get; set; }
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is true ? TrueObject : FalseObject;
    /// <summary>
    /// Throws, whereas the toolkit's converter gives back true or false for a value equal to
    /// TrueObject or FalseObject.
    /// </summary>
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>An image's bytes to an image source.</summary>
public class ByteArrayToImageSourceConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is byte[] bytes ? ImageSource.FromStream(() => new MemoryStream(bytes)) : null;
    /// <summary>
    /// Throws, whereas the toolkit's converter reads an image source back into bytes.
    /// </summary>
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
