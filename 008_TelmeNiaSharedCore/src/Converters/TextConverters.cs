using System.Collections;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;

namespace TelmeNia.Shared.Core.Converters
{
    /// <summary>
    /// HTML as plain text: line breaks and paragraph ends become new lines, tags are dropped, entities decoded.
    /// </summary>
    public partial class HTMLToStringConverter : IValueConverter
    {
        [GeneratedRegex(@"<\s*(br|/p|/div|/li|/h\d)\s*/?\s*>", RegexOptions.IgnoreCase)]
        private static partial Regex LineBreaks();
        [GeneratedRegex(@"<[^>]*>")]
        private static partial Regex Tags();

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            value is string html ? WebUtility.HtmlDecode(Tags().Replace(LineBreaks().Replace(html, "\n"), string.Empty)).Trim() : string.Empty;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// The items of a list in one line, joined by <see cref="Separator"/>.
    /// </summary>
    public class ListToStringConverter : IValueConverter
    {
        public string Separator { get; set; } = ", ";

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            value is string text ? text : value is IEnumerable items ? string.Join(Separator, items.Cast<object?>().Where(i => i is not null)) : string.Empty;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            value is string text ? text.Split(Separator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList() : null;
    }

    /// <summary>
    /// A web address as its text (for image sources and labels).
    /// </summary>
    public class UriToStringConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is Uri uri ? uri.OriginalString : value as string;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            value is string text && Uri.TryCreate(text, UriKind.RelativeOrAbsolute, out Uri? uri) ? uri : null;
    }

    /// <summary>
    /// The icon glyph for a change-log entry's type (TelmeNia.Shared.Core.Documentation.ChangelogType or its name).
    /// </summary>
    public class StringToChangelogIconConverter : IValueConverter
    {
        // The code points of TelmeNia.Shared.FontIcons.MaterialIcons.Plus, .ProgressCheck, .Pencil, .Autorenew and .Bug.
        public string New { get; set; } = "\ue069";
        public string Improved { get; set; } = "\ue070";
        public string Changed { get; set; } = "\ue064";
        public string Updated { get; set; } = "\ue00f";
        public string BugFix { get; set; } = "\ue017";

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value?.ToString()?.Trim().ToLowerInvariant() switch
        {
            "new" or "added" => New,
            "improved" or "improvement" => Improved,
            "changed" or "change" => Changed,
            "updated" or "update" => Updated,
            "bugfix" or "fix" or "fixed" => BugFix,
            _ => string.Empty,
        };
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
