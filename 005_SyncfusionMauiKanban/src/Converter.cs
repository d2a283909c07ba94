/*
 * Value converters for the Kanban control's bindings. They resolve embedded image resources, turn
 * integer limits into visibility flags, choose error-bar and validation text colors by comparing a
 * value with its minimum and maximum, and supply a default card template. The multi-value
 * converters depend on the order in which the binding supplies the values array.
 * BackgroundColorConverter writes the chosen brush back onto the settings object it receives. The
 * ConvertBack methods hand the incoming value back unchanged, or repeat it in an array.
 */
namespace Syncfusion.Maui.Kanban
{
    using System;
    using System.Linq;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;
    using IValueConverter = Microsoft.Maui.Controls.IValueConverter;
    using System.Globalization;
    using System.Reflection;

    /// <summary>
    /// Provides conversion between image source types.
    /// </summary>
    internal class ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a non-blank string with no parameter is resolved as an image. In every other
            // case the converter returns whether the value is a non-blank string, so it can also
            // act as a visibility check.
            if (parameter is null && value is string resourcePathname && !string.IsNullOrWhiteSpace(resourcePathname))
            {
                var pathParts = resourcePathname.Split('.');
                // Everything before the last two dot-separated parts names the assembly. For
                // example, "MyApp.Assets.icon.png" splits into four parts, so variableLength is 2,
                // assemblyName is "MyApp.Assets" and pathName is "icon.png".
                var variableLength = pathParts.Length - 2;
                if (pathParts.Length > 2)
                {
                    var assemblyName = string.Join(".", pathParts.Take(variableLength));
                    var pathName = $"{pathParts[variableLength]}.{pathParts.Last()}"; 
                    // Assembly.Load throws if no assembly with this name can be found.
                    var resourceAssembly = Assembly.Load(assemblyName);
                    var libraryName = resourceAssembly.GetName().Name;
                    // The loaded assembly's own name is used as the prefix, and the image is
                    // looked up under its Resources.Images folder.
                    var completeResourceName = $"{libraryName}.Resources.Images.{pathName}";
                    return Microsoft.Maui.Controls.ImageSource.FromResource(completeResourceName, resourceAssembly);
                }
                else
                {
                    // A name with two or fewer parts, such as "icon.png", is returned unchanged as
                    // a plain source string.
                    return resourcePathname;
                }
            }
            else
            {
                return !string.IsNullOrWhiteSpace(value as string);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
    /// <summary>
    /// Provides conversion between double and Visibility.
    /// </summary>
    internal class DoubleToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Input that does not parse as an int yields false. Examples are null and "5.5".
            if (int.TryParse(value?.ToString(), out var val))
            {
                // Both int.MaxValue and -1 give false. Any other integer, including 0, gives true.
                return val != int.MaxValue && val != -1;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Provides conversion for ErrorBar background color based on value comparison
    /// </summary>
    internal class BackgroundColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects the value, minimum, maximum and KanbanErrorBarSettings in that order. A
            // non-int entry counts as 0.
            int value = values[0] as int? ?? 0;
            int min = values[1] as int? ?? 0;
            int max = values[2] as int? ?? 0;
            var errorBarSettings = values[3] as KanbanErrorBarSettings;
            if (errorBarSettings == null) return Colors.Transparent;
            // The brush is only recomputed when a limit is set. Otherwise the settings keep
            // whatever ErrorBarBrush they already had. For example, value 7 with min 2 and max 5
            // selects MaxValidationFill.
            if (min > 0 || max != int.MaxValue)
            {
                // Each fill is cast to SolidColorBrush, so a fill of any other brush type stores
                // null here.
                if (value >= min && value <= max)
                    errorBarSettings.ErrorBarBrush = errorBarSettings.Fill as Microsoft.Maui.Controls.SolidColorBrush;
                else if (value < min)
                    errorBarSettings.ErrorBarBrush = errorBarSettings.MinValidationFill as Microsoft.Maui.Controls.SolidColorBrush;
                else if (value > max)
                    errorBarSettings.ErrorBarBrush = errorBarSettings.MaxValidationFill as Microsoft.Maui.Controls.SolidColorBrush;
            }

            // A null brush, such as one from a non-solid fill, ends up transparent.
            return errorBarSettings?.ErrorBarBrush?.Color ?? Colors.Transparent;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { value, value, value };
        }
    }
    /// <summary>
    /// Provides conversion for Minimum Validation text color.
    /// </summary>
    internal class MinTextColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects the value, the minimum and the settings in that order.
            int value = values[0] as int? ?? 0;
            int min = values[1] as int? ?? 0;

            if (values[2] is KanbanErrorBarSettings errorBarSettings)
            {
                if (value < min && errorBarSettings.MinValidationFill is Microsoft.Maui.Controls.SolidColorBrush minSettingFill)
                {
                    return minSettingFill.Color;
                }
            }

            // This fixed default is used unless the value is below the minimum and
            // MinValidationFill is a solid brush.
            return Color.FromArgb("#49454F");
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { value, value, value };
        }
    }

    /// <summary>
    /// Provides conversion for Maximum Validation text color.
    /// </summary>
    internal class MaxTextColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int value = values[0] as int? ?? 0;
            // The order is value, maximum, settings. With both counting as 0 when missing, any
            // positive value exceeds the maximum.
            int max = values[1] as int? ?? 0;

            if (values[2] is KanbanErrorBarSettings errorBarSettings)
            {
                if (value > max && errorBarSettings.MaxValidationFill is Microsoft.Maui.Controls.SolidColorBrush maxSettingFill)
                {
                    return maxSettingFill.Color;
                }
            }

            return Color.FromArgb("#49454F");
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { value, value, value };
        }
    }

    internal class ErrorBarVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-null value, of any type, counts as visible.
            return value != null;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null coming back is replaced by false.
            return value != null ? value : false;
        }
    }

    /// <summary>
    /// Converter for TemplateChoice
    /// </summary>
    internal class TemplateChoiceConverter : IValueConverter
    {
        /// <summary>
        /// Converts template choice for KanbanModel,SwimlaneView and ColumnView.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the "CardTemplate" parameter gets a fallback. When its value is null, a
            // DataTemplate for DefaultCardTemplate is returned. Any other parameter passes the
            // value through, even null.
            switch (parameter as string)
            {
                case nameof(KanbanModel.CardTemplate):
                    return value ?? new DataTemplate(typeof(Internals.DefaultCardTemplate));
                default:
                    return value;
            }
        }

        /// <summary>
        /// ConvertBack
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
