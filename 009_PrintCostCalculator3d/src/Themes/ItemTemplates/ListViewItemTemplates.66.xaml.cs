/*
 * Builds, in code, a list item template for RepetierModel entries: a grid with an image spanning
 * three rows on the left and, on the right, the file name, a print-time line and a creation-date
 * line. Each item the template creates looks up converters and styles first in this resource
 * dictionary, then in the application resources, and binds its views to the item's properties
 * through compiled lambda bindings. A style trigger on ImageType chooses whether the image shows
 * the thumbnail bytes or the full image bytes.
 */
using TelmeNia.API.Repetier.Models;
using TelmeNia.Shared.FontIcons;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
    #region Repetier

    /// <summary>
    /// https://learn.microsoft.com/en-us/dotnet/maui/fundamentals/databinding/compiled-bindings
    /// </summary>
    public DataTemplate LoadDataTemplate()
    {
        // The factory runs once for each item created, so every item gets its own grid, style,
        // views and bindings.
        return new DataTemplate(() =>
        {
            // Looks in this dictionary first and falls back to the application-wide resources. It
            // returns null when neither has the key, so a missing converter leaves that binding
            // without a converter and a missing style leaves the view unstyled.
            object FindResource(string key)
            {
                if (TryGetValue(key, out object value))
                    return value;
                // Starting at null makes the lookup return null when Application.Current is null,
                // because TryGetValue is then never called.
                object appValue = null;
                Application.Current?.Resources.TryGetValue(key, out appValue);
                return appValue;
            }

            // Column 0 holds the image and is 122 wide on tablets and 72 elsewhere, while column 1
            // takes the remaining width. The three auto-height rows hold the name, the time and
            // the date.
            var grid = new Grid
            {
                Padding = new Thickness(16, 12),
                ColumnSpacing = 16,
                RowSpacing = 2,
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(new OnIdiom<GridLength> { Tablet = 122, Default = 72 }),
                    new ColumnDefinition(),
                },
            };

            // The plain setter binds Image by default, and the trigger overrides it only while
            // ImageType equals "Thumbnail". For example, an ImageType of "Thumbnail" shows the
            // Thumbnail bytes, and any other value shows the Image bytes. Both paths go through
            // ByteArrayToImageConverter.
            var imageStyle = new Style(typeof(Image))
            {
                Triggers =
                {
                    new DataTrigger(typeof(Image))
                    {
                        Binding = Binding.Create(static (RepetierModel model) => model.ImageType),
                        Value = "Thumbnail",
                        Setters =
                        {
                            new Setter
                            {
                                Property = Image.SourceProperty,
                                Value = Binding.Create(static (RepetierModel model) => model.Thumbnail,
                                    converter: (IValueConverter)FindResource("ByteArrayToImageConverter")),
                            },
                        },
                    },
                },
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = Binding.Create(static (RepetierModel model) => model.Image,
                            converter: (IValueConverter)FindResource("ByteArrayToImageConverter")),
                    },
                },
            };

            var image = new Image
            {
                HeightRequest = new OnIdiom<double> { Desktop = 80, Tablet = 80, Phone = 60, Default = 60 },
                Margin = new Thickness(3.5, 1.5, 0, 0),
                Aspect = Aspect.AspectFill,
                Style = imageStyle,
            };
            // Spanning all three rows keeps the image beside the three text lines; it stays in
            // column 0 because no column is set.
            Grid.SetRowSpan(image, 3);
            grid.Children.Add(image);

            var fileNameLabel = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)FindResource("Style.Core.Label.Default"),
            };
            // No row is set, so the name sits in row 0.
            fileNameLabel.SetBinding(Label.TextProperty, static (RepetierModel model) => model.FileName);
            Grid.SetColumn(fileNameLabel, 1);
            grid.Children.Add(fileNameLabel);

            // Only this span is bound, so the icon and space spans stay fixed. Its text is
            // PrintTime passed through DoubleSecondsToTimeSpanConverter.
            var printTimeSpan = new Span();
            printTimeSpan.SetBinding(Span.TextProperty, static (RepetierModel model) => model.PrintTime,
                converter: (IValueConverter)FindResource("DoubleSecondsToTimeSpanConverter"));
            var printTimeLabel = new Label
            {
                Style = (Style)FindResource("Style.Core.Label.Small"),
                LineBreakMode = LineBreakMode.NoWrap,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            // The icon font is 14 on tablets and 10 on other idioms.
                            Text = MaterialIcons.AvTimer,
                            Style = (Style)FindResource("Style.Core.Span.Icon.MaterialDesign"),
                            FontSize = new OnIdiom<double> { Tablet = 14, Default = 10 },
                        },
                        new Span { Text = " " },
                        printTimeSpan,
                    },
                },
            };
            Grid.SetColumn(printTimeLabel, 1);
            Grid.SetRow(printTimeLabel, 1);
            grid.Children.Add(printTimeLabel);

            // The date text is Created passed through IntToDateTimeConverter.
            var createdSpan = new Span();
            createdSpan.SetBinding(Span.TextProperty, static (RepetierModel model) => model.Created,
                converter: (IValueConverter)FindResource("IntToDateTimeConverter"));
            var createdLabel = new Label
            {
                Style = (Style)FindResource("Style.Core.Label.Small"),
                LineBreakMode = LineBreakMode.NoWrap,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = MaterialIcons.CalendarClock,
                            Style = (Style)FindResource("Style.Core.Span.Icon.MaterialDesign"),
                            FontSize = new OnIdiom<double> { Tablet = 14, Default = 10 },
                        },
                        new Span { Text = " " },
                        createdSpan,
                    },
                },
            };
            Grid.SetColumn(createdLabel, 1);
            Grid.SetRow(createdLabel, 2);
            grid.Children.Add(createdLabel);

            // The grid is the item's root view, and every binding above resolves against the item
            // set as its binding context.
            return grid;
        });
    }
    #endregion
}
