/*
 * Builds, in code, the view for one list item describing a 3D file usage: a three-row grid with a
 * preview image or a camera-off placeholder on the left, the file name, print time and volume in
 * the middle, and a circled quantity on the right. Every displayed value comes from bindings to
 * the item's binding context (File.Image, File.Name, File.PrintTime, File.Volume, Quantity), so
 * the tree itself holds no item data. Styles and converters are fetched by key through
 * FindResource, which checks this dictionary before the application resources and throws on a
 * missing key. Some sizes switch between a phone value and a larger value for all other device
 * idioms.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using TelmeNia.API.Print3dServer.Core.Models;
using TelmeNia.API.Print3dServer.Core.Print3d;
using TelmeNia.API.Print3dServer.Core.Printer;
using TelmeNia.API.Print3dServer.Core.Proxies;
using TelmeNia.Print3d.Core.Utilities;
using static TelmeNia.Shared.Core.Resources.EmbeddedResourcesUtilities;
using TelmeNia.Shared.FontIcons;
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.Controls;
using Syncfusion.Maui.Buttons;
using TelmeNia.Print3d.SQLite;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    [XamlFilePath("Themes\\ItemTemplates\\ListViewItemTemplates.xaml")]
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        // Item layout for a File3dUsage entry
        private View LoadFile3dUsageTemplate()
        {
            // First column is 72 wide on phone and 120 elsewhere for the preview, the star column
            // takes the remaining width for text, and the auto column fits the quantity badge.
            Grid grid = new()
            {
                StyleId = "grid",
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
                    new ColumnDefinition(new GridLength(OnIdiom(72, 120))),
                    new ColumnDefinition(),
                    new ColumnDefinition(GridLength.Auto),
                },
            };
            // Gives the grid its own name scope and registers it under "grid", so name lookups
            // within this item's tree resolve to this grid.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);
            nameScope.RegisterName("grid", grid);

            // Preview image
            Image image = new()
            {
                HeightRequest = OnIdiom(60, 100),
                Margin = new Thickness(3.5, 1.5, 0, 0),
                Aspect = Aspect.AspectFill,
                Style = new Style(typeof(Image))
                {
                    Setters =
                    {
                        new Setter
                        {
                            // The bound byte array is turned into an image source by the
                            // ByteArrayToImageConverter resource.
                            Property = Image.SourceProperty,
                            Value = new Binding("File.Image", converter: (IValueConverter)FindResource("ByteArrayToImageConverter")),
                        },
                    },
                },
            };
            // Spanning all three rows makes the preview fill the whole left column beside the
            // three text rows.
            Grid.SetRowSpan(image, 3);
            grid.Children.Add(image);

            // Placeholder shown when there is no image
            Border placeholderBorder = new()
            {
                Style = new Style(typeof(Border))
                {
                    BasedOn = (Style)FindResource("Style.Core.Border.PanelCardView"),
                    Triggers =
                    {
                        new DataTrigger(typeof(Border))
                        {
                            // The base setter hides the placeholder; this trigger shows it only
                            // when the bound length equals 0, i.e. an empty image byte array. If
                            // the path cannot be resolved, the trigger does not match and the
                            // placeholder stays hidden.
                            Binding = new Binding("File.Image.Length"),
                            Value = "0",
                            Setters =
                            {
                                new Setter { Property = VisualElement.IsVisibleProperty, Value = true },
                            },
                        },
                    },
                    Setters =
                    {
                        new Setter { Property = VisualElement.IsVisibleProperty, Value = false },
                    },
                },
                Content = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    Style = (Style)FindResource("Style.Core.Label.Icon.MaterialDesign"),
                    Text = MaterialIcons.CameraOffOutline,
                },
            };
            // Shares the image's cell; being added later, it is drawn on top of the image when
            // visible.
            Grid.SetRowSpan(placeholderBorder, 3);
            grid.Children.Add(placeholderBorder);

            // File name
            Label nameLabel = new()
            {
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)FindResource("Style.Core.Label.Medium"),
            };
            // Row is left at its default of 0, so the name sits in the top row of the middle
            // column.
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, new Binding("File.Name"));
            grid.Children.Add(nameLabel);

            // Print time
            Span printTimeSpan = new();
            // PrintTime is a number of hours; DoubleHoursToTimeSpanConverter produces the
            // displayed text.
            printTimeSpan.SetBinding(Span.TextProperty, new Binding("File.PrintTime", converter: (IValueConverter)FindResource("DoubleHoursToTimeSpanConverter")));
            // Only the last span is bound; the icon and the single space before it are fixed text.
            Label printTimeLabel = new()
            {
                Margin = new Thickness(16, 4),
                Style = (Style)FindResource("Style.Core.Label.Default"),
                LineBreakMode = LineBreakMode.NoWrap,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        CreateIconSpan(MaterialIcons.AvTimer),
                        new Span { Text = " " },
                        printTimeSpan,
                    },
                },
            };
            Grid.SetColumn(printTimeLabel, 1);
            Grid.SetRow(printTimeLabel, 1);
            grid.Children.Add(printTimeLabel);

            // Volume
            Span volumeSpan = new();
            // N2 keeps two decimals, so 12.345 is shown as "12.35 cm³" (separators follow the
            // current culture).
            volumeSpan.SetBinding(Span.TextProperty, new Binding("File.Volume", stringFormat: "{0:N2} cm³"));
            Label volumeLabel = new()
            {
                Margin = new Thickness(16, 4),
                Style = (Style)FindResource("Style.Core.Label.Default"),
                LineBreakMode = LineBreakMode.NoWrap,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        CreateIconSpan(MaterialIcons.CubeOutline),
                        new Span { Text = " " },
                        volumeSpan,
                    },
                },
            };
            Grid.SetColumn(volumeLabel, 1);
            Grid.SetRow(volumeLabel, 2);
            grid.Children.Add(volumeLabel);

            // Quantity
            Label quantityLabel = new()
            {
                Margin = new Thickness(8),
                Style = (Style)FindResource("Style.Core.Label.Primary"),
                FontSize = (double)FindResource("MediumTextSize"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            // N0 drops decimals and groups thousands, so 3 shows as "3 x" and 1200 as "1,200 x"
            // under an English culture.
            quantityLabel.SetBinding(Label.TextProperty, new Binding("Quantity", stringFormat: "{0:N0} x"));
            Border quantityBorder = new()
            {
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("Style.Core.Border.Circle"),
                Background = Brush.Transparent,
                Content = quantityLabel,
            };
            // Spanning all rows with centered vertical options keeps the badge vertically centered
            // against the whole item.
            Grid.SetColumn(quantityBorder, 2);
            Grid.SetRowSpan(quantityBorder, 3);
            grid.Children.Add(quantityBorder);

            // The grid is the item's root view; its children resolve their bindings against
            // whatever binding context the grid receives.
            return grid;
        }

        /// <summary>
        /// Each call builds a new span with a 10 point icon font on phone and 14 elsewhere.
        /// </summary>
        private Span CreateIconSpan(string icon) => new()
        {
            Text = icon,
            Style = (Style)FindResource("Style.Core.Span.Icon.MaterialDesign"),
            FontSize = OnIdiom(10, 14),
        };

        /// <summary>
        /// A missing key throws KeyNotFoundException, so template creation fails instead of
        /// producing an unstyled item; callers cast the result, so a value of the wrong type fails
        /// at the cast.
        /// </summary>
        private object FindResource(string key)
        {
            if (TryGetValue(key, out object value))
                return value;
            if (Application.Current?.Resources is ResourceDictionary appResources && appResources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"No resource found for key '{key}'.");
        }

        /// <summary>
        /// Reads the idiom on each call; a phone gets the first argument and tablet, desktop or any
        /// other idiom gets the second.
        /// </summary>
        private static double OnIdiom(double phone, double defaultValue)
            => DeviceInfo.Current.Idiom == DeviceIdiom.Phone ? phone : defaultValue;
    }
}
