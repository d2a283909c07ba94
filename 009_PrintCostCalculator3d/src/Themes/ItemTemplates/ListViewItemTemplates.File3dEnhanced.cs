/*
 * Builds, in code, the visual tree for one 3D-file list item. A root grid carries a name scope and
 * holds a content grid whose single row is taller on desktop and tablet. Inside it, an icon column
 * sits beside a details column with the file name and a row of print time and volume or weight.
 * All bindings are relative, so they resolve against whatever item becomes the tree's binding
 * context. Styles, converters and colors come from application resources through FindResource,
 * which yields null when a key is absent.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        private sealed partial class File3dItemTemplate
        {
            /// <summary>
            /// Each call builds a brand-new tree, so no element is shared between list items, and
            /// the root grid is returned.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var rootGrid = new Grid
                {
                    Padding = new Thickness(16, 12),
                    ColumnSpacing = 16,
                    RowSpacing = 2,
                };
                var contentGrid = new Grid
                {
                    RowSpacing = 0,
                    Padding = new Thickness(0, 4, 0, 0),
                };

                // The scope lets the two grids be looked up by name from the root; StyleId is set
                // only where it is still null.
                var nameScope = new NameScope();
                NameScope.SetNameScope(rootGrid, nameScope);
                ((INameScope)nameScope).RegisterName("Grid", rootGrid);
                rootGrid.StyleId ??= "Grid";
                ((INameScope)nameScope).RegisterName("grid", contentGrid);
                contentGrid.StyleId ??= "grid";

                // Desktop or tablet gets an 80-unit row; phones and any other idiom get 60.
                bool isLargeIdiom = DeviceInfo.Idiom == DeviceIdiom.Desktop || DeviceInfo.Idiom == DeviceIdiom.Tablet;
                contentGrid.RowDefinitions.Add(new RowDefinition(new GridLength(isLargeIdiom ? 80 : 60)));

                // Columns are a fixed 36-unit icon column, a star column that takes the remaining
                // width for the details, and an auto-sized third column.
                var itemGrid = new Grid
                {
                    RowSpacing = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(new GridLength(36)),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto),
                    },
                };

                // With no column set, the icon lands in column 0, the 36-unit column.
                var fileIconLabel = new Label
                {
                    Margin = new Thickness(3.5, 1.5, 0, 0),
                    Style = FindResource("Style.Core.Label.IconPrimary.MaterialDesign") as Style,
                    Text = MaterialIcons.FileOutline,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                itemGrid.Children.Add(fileIconLabel);

                // The first two rows are auto-sized for the name and the info line; the star row
                // absorbs any leftover height.
                var detailsGrid = new Grid
                {
                    RowSpacing = 1,
                    Padding = new Thickness(2, 5, 0, 0),
                    RowDefinitions =
                    {
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Star),
                    },
                };
                Grid.SetColumn(detailsGrid, 1);

                var nameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.NoWrap,
                    Style = FindResource("Style.Core.Label.Default") as Style,
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(File3d.Name)));

                // The name never wraps, so a long name overflows horizontally inside this scroll
                // view with both scroll bars hidden instead of being pushed onto a second line.
                var nameScrollView = new ScrollView
                {
                    Orientation = ScrollOrientation.Horizontal,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                    Content = nameLabel,
                };
                detailsGrid.Children.Add(nameScrollView);

                var infoLayout = new HorizontalStackLayout
                {
                    Margin = new Thickness(0, 4),
                    Spacing = 8,
                };
                Grid.SetRow(infoLayout, 1);

                // Print time
                var printTimeLayout = new HorizontalStackLayout();
                // CreateSmallIconLabel returns a new label on every call, which is needed because
                // one element cannot have two parents.
                printTimeLayout.Children.Add(CreateSmallIconLabel(MaterialIcons.AvTimer));

                var printTimeLabel = new Label
                {
                    Style = FindResource("Style.Core.Label.Small") as Style,
                    LineBreakMode = LineBreakMode.NoWrap,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // PrintTime is passed through the resource converter keyed for hours-to-time-span
                // conversion; if that key is missing, the converter is null and the raw value is
                // shown.
                printTimeLabel.SetBinding(Label.TextProperty, new Binding(
                    nameof(File3d.PrintTime),
                    converter: FindResource("DoubleHoursToTimeSpanConverter") as IValueConverter));
                printTimeLayout.Children.Add(printTimeLabel);
                infoLayout.Children.Add(printTimeLayout);

                // Volume, or weight if no volume is known
                var volumeLayout = new HorizontalStackLayout();
                volumeLayout.Children.Add(CreateSmallIconLabel(MaterialIcons.CubeOutline));

                var volumeLabel = new Label
                {
                    LineBreakMode = LineBreakMode.NoWrap,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                };

                // Text is supplied by the style rather than a direct binding, so that the trigger
                // below can replace it.
                var volumeStyle = new Style(typeof(Label))
                {
                    BasedOn = FindResource("Style.Core.Label.Small") as Style,
                };
                // When the bound Volume matches "0", the trigger's setter takes precedence over
                // the style setter and binds Text to Weight, unformatted.
                var zeroVolumeTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding(nameof(File3d.Volume)),
                    Value = "0",
                };
                zeroVolumeTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextProperty,
                    Value = new Binding(nameof(File3d.Weight)),
                });
                volumeStyle.Triggers.Add(zeroVolumeTrigger);
                // Default text, for example Volume 12.345 gives "12.35 cm3" under an English
                // culture, because N2 rounds to two decimals with group separators.
                volumeStyle.Setters.Add(new Setter
                {
                    Property = Label.TextProperty,
                    Value = new Binding(nameof(File3d.Volume), stringFormat: "{0:N2} cm3"),
                });
                volumeLabel.Style = volumeStyle;

                volumeLayout.Children.Add(volumeLabel);
                infoLayout.Children.Add(volumeLayout);

                detailsGrid.Children.Add(infoLayout);
                itemGrid.Children.Add(detailsGrid);
                contentGrid.Children.Add(itemGrid);
                rootGrid.Children.Add(contentGrid);
                return rootGrid;
            }

            /// <summary>
            /// Builds a small centered icon glyph whose color follows the app theme: Gray900 in
            /// light theme and Gray100 in dark.
            /// </summary>
            static Label CreateSmallIconLabel(string icon)
            {
                var iconLabel = new Label
                {
                    Style = FindResource("Style.Core.Label.IconSmall.MaterialDesign") as Style,
                    Text = icon,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                };
                iconLabel.SetAppThemeColor(
                    Label.TextColorProperty,
                    FindResource("Gray900") as Microsoft.Maui.Graphics.Color,
                    FindResource("Gray100") as Microsoft.Maui.Graphics.Color);
                return iconLabel;
            }

            /// <summary>
            /// Returns null if there is no current application or the key is not in its resource
            /// dictionary; callers cast with "as", so a wrong type also ends up as null.
            /// </summary>
            static object FindResource(string key)
            {
                if (Application.Current is not null && Application.Current.Resources.TryGetValue(key, out var value))
                    return value;
                return null;
            }
        }
    }
}
