/*
 * Builds a print server card entirely in code, not from XAML: a rounded Border holding a three-row
 * Grid with the print image behind everything, a header strip with an icon and the bound server
 * name on top, and a footer with a separator and the bound print duration at the bottom. Colors,
 * styles and converters come from application-level resources looked up by key. When a key is
 * missing, the matching property is simply left null.
 */
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        /// <summary>
        /// InitializeComponent loads whatever this dictionary declares in its XAML part; the nested
        /// card builder is not called from here.
        /// </summary>
        public ListViewItemTemplates()
        {
            InitializeComponent();
        }

        private sealed class PrintServerCardTemplate
        {
            /// <summary>
            /// Searches only Application.Current.Resources, not this dictionary. A missing
            /// application or key yields null, so every "as" cast below falls back to null instead
            /// of throwing.
            /// </summary>
            private static object? FindResource(string key)
            {
                return Application.Current?.Resources.TryGetValue(key, out object? value) == true ? value : null;
            }

            /// <summary>
            /// Each call creates a new view tree, so no views are shared between the items it is
            /// used for.
            /// </summary>
            internal object LoadDataTemplate()
            {
                Border card = new()
                {
                    Margin = new Thickness(10),
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(10) },
                };
                // A dynamic resource reference makes the background follow later changes to the
                // PrimaryColor entry, unlike a one-time lookup.
                card.SetDynamicResource(VisualElement.BackgroundProperty, "PrimaryColor");

                // Desktop gets 250, tablet 192, and every other idiom 144. On a phone, for
                // example, the card totals 72 + 144 + 32 = 248 units tall.
                double imageRowHeight = DeviceInfo.Idiom == DeviceIdiom.Desktop
                    ? 250
                    : DeviceInfo.Idiom == DeviceIdiom.Tablet ? 192 : 144;

                Grid grid = new()
                {
                    RowSpacing = 0,
                };
                // Row 0 holds the header, row 1 only the image, and row 2 the footer.
                grid.RowDefinitions.Add(new RowDefinition(new GridLength(72)));
                grid.RowDefinitions.Add(new RowDefinition(new GridLength(imageRowHeight)));
                grid.RowDefinitions.Add(new RowDefinition(new GridLength(32)));

                // Print image
                Style imageStyle = new(typeof(Image));
                // The source is set through a style setter binding. If the converter resource is
                // absent, the binding runs without a converter.
                imageStyle.Setters.Add(new Setter
                {
                    Property = Image.SourceProperty,
                    Value = new Binding("CurrentPrintImage", converter: FindResource("ByteArrayToImageConverter") as IValueConverter),
                });
                Image image = new()
                {
                    Margin = DeviceInfo.Platform == DevicePlatform.WinUI ? new Thickness(-30) : new Thickness(0),
                    Aspect = Aspect.AspectFit,
                    Style = imageStyle,
                };
                // Spanning all three rows puts the image behind header and footer, which are added
                // later and so drawn over it.
                Grid.SetRowSpan(image, 3);
                grid.Children.Add(image);

                // Header with server name
                Style headerStyle = new(typeof(Border))
                {
                    BasedOn = FindResource("Style.Core.Border.Profile") as Style,
                };
                // These setters override any background or stroke from the BasedOn profile style
                // with the dynamic PrimaryColor.
                headerStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundProperty, Value = new DynamicResource("PrimaryColor") });
                headerStyle.Setters.Add(new Setter { Property = Border.StrokeProperty, Value = new DynamicResource("PrimaryColor") });
                // No row is set, so the header stays in the default row 0.
                Border header = new()
                {
                    StrokeShape = new Rectangle(),
                    Style = headerStyle,
                };

                HorizontalStackLayout headerContent = new()
                {
                    Spacing = 0,
                    Margin = new Thickness(2, 8),
                };

                Label iconLabel = new()
                {
                    Margin = new Thickness(10, 0),
                    TextColor = FindResource("White") as Color,
                    FontSize = 16,
                    VerticalTextAlignment = TextAlignment.Center,
                    Text = MaterialIcons.FileOutline,
                    Style = FindResource("Style.Core.Label.Icon.MaterialDesign") as Style,
                };
                headerContent.Children.Add(iconLabel);

                Label serverNameLabel = new();
                serverNameLabel.SetBinding(Label.TextProperty, new Binding("ServerName"));
                // Tablets use the Small label style; all other idioms use VerySmall.
                serverNameLabel.Style = DeviceInfo.Idiom == DeviceIdiom.Tablet
                    ? FindResource("Style.Core.Label.Small") as Style
                    : FindResource("Style.Core.Label.VerySmall") as Style;
                serverNameLabel.TextColor = FindResource("White") as Color;
                serverNameLabel.HorizontalTextAlignment = TextAlignment.Start;
                serverNameLabel.VerticalTextAlignment = TextAlignment.Center;
                headerContent.Children.Add(serverNameLabel);

                header.Content = headerContent;
                grid.Children.Add(header);

                // Footer with print duration
                VerticalStackLayout footer = new()
                {
                    VerticalOptions = LayoutOptions.Fill,
                };
                // Placing the footer in row 2 pins it to the fixed 32-unit bottom row.
                Grid.SetRow(footer, 2);
                footer.SetDynamicResource(VisualElement.BackgroundProperty, "PrimaryColor");

                BoxView separator = new()
                {
                    Style = FindResource("Style.Core.BoxView.Separator") as Style,
                };
                footer.Children.Add(separator);

                Label durationLabel = new();
                // The path goes through ActiveJob, so the label updates when either ActiveJob or
                // its PrintDuration changes.
                durationLabel.SetBinding(Label.TextProperty, new Binding("ActiveJob.PrintDuration", converter: FindResource("UnixDoubleHoursToTimeSpanConverter") as IValueConverter));
                durationLabel.Margin = new Thickness(0, 4);
                durationLabel.VerticalTextAlignment = TextAlignment.Center;
                durationLabel.HorizontalTextAlignment = TextAlignment.Center;
                durationLabel.Style = FindResource("Style.Core.Label.Small") as Style;
                durationLabel.TextColor = FindResource("White") as Color;
                footer.Children.Add(durationLabel);

                grid.Children.Add(footer);

                card.Content = grid;
                // The Border is returned as object, with the grid as its only content.
                return card;
            }
        }
    }
}
