/*
 * Builds the list-row layout for File3d records: a 48-pixel thumbnail made from the stored image
 * bytes, beside a stack showing the bold name, print time and volume.
 */
using TelmeNia.API.Print3d.Converters;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Core.Utilities;
using CommunityToolkit.Maui.Converters;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Barcode;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
    /// <summary>
    /// The factory lambda runs for each item the list creates, so every row gets its own grid and
    /// controls, and its bindings resolve against that row's File3d.
    /// </summary>
    internal static DataTemplate CreateFile3dTemplate()
    {
        return new DataTemplate(() =>
        {
            Grid grid = new()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                },
                ColumnSpacing = 8,
                Padding = 4,
            };

            Image image = new()
            {
                HeightRequest = 48,
                WidthRequest = 48,
                Aspect = Aspect.AspectFit,
            };
            image.SetBinding(Image.SourceProperty, static (File3d file) => file.Image,
                converter: new ByteArrayToImageSourceConverter());
            // Column 0 is Auto, so it sizes to the 48-pixel image; column 1 is Star and takes the
            // remaining width, with 8 units of spacing between them.
            grid.Add(image, 0, 0);

            VerticalStackLayout details = new();

            Label name = new() { FontAttributes = FontAttributes.Bold };
            name.SetBinding(Label.TextProperty, static (File3d file) => file.Name);
            details.Add(name);

            Label printTime = new();
            printTime.SetBinding(Label.TextProperty, static (File3d file) => file.PrintTime);
            details.Add(printTime);

            Label volume = new();
            volume.SetBinding(Label.TextProperty, static (File3d file) => file.Volume);
            details.Add(volume);

            grid.Add(details, 1, 0);
            return grid;
        });
    }
}
