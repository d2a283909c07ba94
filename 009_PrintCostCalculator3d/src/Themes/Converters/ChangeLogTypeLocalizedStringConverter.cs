using System.Globalization;
using PrintCostCalculator3d.Resources.Localization;
using TelmeNia.Shared.Core.Documentation;

namespace PrintCostCalculator3d.Converters;

/// <summary>
/// Shows a changelog entry's <see cref="ChangelogType"/> as its localized text (Strings key of the same name, e.g.
/// "New", "BugFix"); a type without a text shows its name.
/// </summary>
public class ChangeLogTypeLocalizedStringConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is ChangelogType type ? Strings.ResourceManager.GetString(type.ToString(), Strings.Culture) ?? type.ToString() : value;

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
