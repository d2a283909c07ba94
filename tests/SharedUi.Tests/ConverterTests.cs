/*
 * Tests value converters: a swatch brush picks black or white text by brightness, colour codes
 * become a colour or brush by target type, and Unix seconds or seconds counts become dates or
 * durations.
 */
using System.Globalization;
using TelmeNia.Shared.Core.Converters;

namespace SharedUi.Tests;

public class ConverterTests
{
    [Theory]
    [InlineData("#FFFFFF", "#000000")] // light swatch: black text
    [InlineData("#FFEB3B", "#000000")]
    [InlineData("#212121", "#FFFFFF")] // dark swatch: white text
    [InlineData("#1565C0", "#FFFFFF")]
    [InlineData("#00000000", "#000000")] // see-through: the light page shows
    public void TextOnAColourSwatchIsBlackOrWhiteByItsBrightness(string swatch, string text)
    {
        var brush = new SolidColorBrush(Color.FromArgb(swatch));
        var result = (Color)new BrushToBlackWhiteConverter().Convert(brush, typeof(Color), null, CultureInfo.InvariantCulture)!;
        Assert.Equal(text, result.ToHex());
    }

    [Fact]
    public void AColourCodeBecomesAColourOrABrushAndAnUnreadableCodeTransparent()
    {
        var converter = new StringToColorConverter();
        Assert.Equal("#FF5722", ((Color)converter.Convert("#FF5722", typeof(Color), null, CultureInfo.InvariantCulture)!).ToHex());
        // Surrounding spaces and lowercase digits are accepted, and a `Brush` target type returns
        // a `SolidColorBrush`.
        Assert.Equal("#FF5722", ((SolidColorBrush)converter.Convert(" #ff5722 ", typeof(Brush), null, CultureInfo.InvariantCulture)!).Color.ToHex());
        // Unreadable text or null gives `Transparent` instead of throwing.
        Assert.Equal(Colors.Transparent, converter.Convert("no colour", typeof(Color), null, CultureInfo.InvariantCulture));
        Assert.Equal(Colors.Transparent, converter.Convert(null, typeof(Color), null, CultureInfo.InvariantCulture));
    }

    [Fact]
    public void PrintServerTimesBecomeDatesAndDurations()
    {
        var created = new IntToDateTimeConverter().Convert(1700000000L, typeof(object), null, CultureInfo.InvariantCulture);
        // 1700000000 seconds after the Unix epoch is 2023-11-14 22:13:20 UTC, returned in local
        // time.
        Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc).ToLocalTime(), created);
        Assert.Equal(TimeSpan.FromSeconds(3725), new DoubleSecondsToTimeSpanConverter().Convert(3725.0, typeof(object), null, CultureInfo.InvariantCulture));
        // A `string` target formats 3725 seconds as 1 h 2 min 5 s, "1:02:05".
        Assert.Equal("1:02:05", new DoubleSecondsToTimeSpanConverter().Convert(3725, typeof(string), null, CultureInfo.InvariantCulture));
        // Input that is not a number yields null.
        Assert.Null(new DoubleSecondsToTimeSpanConverter().Convert("n/a", typeof(object), null, CultureInfo.InvariantCulture));
    }
}
