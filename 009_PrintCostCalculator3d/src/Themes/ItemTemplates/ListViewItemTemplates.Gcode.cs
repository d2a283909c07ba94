/*
 * Builds, in code, the visual tree for one G-code file entry in a list: a two-column grid with a
 * preview image on the left and the file name, print time and modification time stacked on the
 * right. Sizes depend on the device idiom, and every shown value comes from bindings against the
 * item's properties, with styles and converters fetched through FindTemplateResource.
 * CreateInfoLabel builds the two lower rows alike.
 */
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates
    {
        object LoadGcodeFileTemplate()
        {
            bool isPhone = DeviceInfo.Idiom == DeviceIdiom.Phone;
            bool isTablet = DeviceInfo.Idiom == DeviceIdiom.Tablet;
            bool isDesktop = DeviceInfo.Idiom == DeviceIdiom.Desktop;
            // Icon glyphs are 14 on tablets and 10 on phones and desktops.
            double iconFontSize = isTablet ? 14d : 10d;

            Grid grid = new()
            {
                Padding = new Thickness(16d, 12d),
                ColumnSpacing = 16d,
                RowSpacing = 2d,
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)),
            };
            // The first column is fixed at 96 on phones and 150 elsewhere; the second, with no
            // width given, takes the remaining space.
            grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(isPhone ? 96d : 150d)));
            grid.ColumnDefinitions.Add(new ColumnDefinition());

            // The name scope is attached to this item's root grid, so the registered "grid" name
            // resolves within this item's own tree.
            NameScope nameScope = new();
            NameScope.SetNameScope(grid, nameScope);
            ((INameScope)nameScope).RegisterName("grid", grid);
            // StyleId is only filled in when nothing has assigned it yet.
            if (grid.StyleId == null)
            {
                grid.StyleId = "grid";
            }

            // Preview image, replaced by the thumbnail when the file provides one
            Style imageStyle = new(typeof(Image));
            // While ImageType equals "Thumbnail", this trigger's setter takes precedence over the
            // style's plain setter, so the Thumbnail bytes are shown instead of the Image bytes.
            DataTrigger thumbnailTrigger = new(typeof(Image))
            {
                Binding = new Binding("ImageType"),
                Value = "Thumbnail",
            };
            thumbnailTrigger.Setters.Add(new Setter
            {
                Property = Image.SourceProperty,
                Value = new Binding("Thumbnail", converter: FindTemplateResource("ByteArrayToImageConverter") as IValueConverter),
            });
            imageStyle.Triggers.Add(thumbnailTrigger);
            imageStyle.Setters.Add(new Setter
            {
                Property = Image.SourceProperty,
                Value = new Binding("Image", converter: FindTemplateResource("ByteArrayToImageConverter") as IValueConverter),
            });

            Image image = new()
            {
                HeightRequest = isDesktop || isTablet ? 80d : 60d,
                Margin = new Thickness(3.5, 1.5, 0d, 0d),
                Aspect = Aspect.AspectFill,
            };
            // The image stays in column 0 and spans rows 0 to 2, sitting beside the name and both
            // info lines.
            Grid.SetRowSpan(image, 3);
            image.Style = imageStyle;
            grid.Children.Add(image);

            Label fileNameLabel = new()
            {
                LineBreakMode = LineBreakMode.WordWrap,
                Style = FindTemplateResource("Style.Core.Label.Default") as Style,
            };
            // The row is left at 0, so the file name is the top line of the right column.
            Grid.SetColumn(fileNameLabel, 1);
            fileNameLabel.SetBinding(Label.TextProperty, new Binding("FileName"));
            grid.Children.Add(fileNameLabel);

            grid.Children.Add(CreateInfoLabel(1, MaterialIcons.AvTimer, "PrintTime", "DoubleSecondsToTimeSpanConverter", iconFontSize));
            grid.Children.Add(CreateInfoLabel(2, MaterialIcons.CalendarClock, "Modified", "IntToDateTimeConverter", iconFontSize));

            return grid;
        }

        /// <summary>
        /// Makes a non-wrapping label in column 1 at the given row whose text is an icon glyph, a
        /// space, then the value at path run through the converter under converterKey; for example,
        /// row 1 shows the PrintTime value through DoubleSecondsToTimeSpanConverter.
        /// </summary>
        Label CreateInfoLabel(int row, string icon, string path, string converterKey, double iconFontSize)
        {
            Label label = new()
            {
                Style = FindTemplateResource("Style.Core.Label.Small") as Style,
                LineBreakMode = LineBreakMode.NoWrap,
            };
            Grid.SetColumn(label, 1);
            Grid.SetRow(label, row);

            FormattedString formattedText = new();
            formattedText.Spans.Add(new Span
            {
                Text = icon,
                Style = FindTemplateResource("Style.Core.Span.Icon.MaterialDesign") as Style,
                FontSize = iconFontSize,
            });
            formattedText.Spans.Add(new Span { Text = " " });
            Span valueSpan = new();
            // If the lookup does not yield an IValueConverter, the as cast gives null and the
            // binding carries no converter.
            valueSpan.SetBinding(Span.TextProperty, new Binding(path, converter: FindTemplateResource(converterKey) as IValueConverter));
            formattedText.Spans.Add(valueSpan);

            label.FormattedText = formattedText;
            return label;
        }

    }
}
