/*
 * Builds in code, without XAML, the row template for a CollectionView of 3D files: a SwipeView
 * around a two-column Grid with a thumbnail, the file name and a strip of details. The swipe items
 * and the right-click menu on the grid offer the same edit and delete actions. Each action binds
 * to a command on the BindingContext of the enclosing CollectionView and passes the row's item as
 * the parameter. Colours, fonts, sizes, styles and converters come from application resources
 * through FindResource, which yields a default value instead of throwing when a key is missing.
 */
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.Buttons;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class CollectionViewItemTemplates : ResourceDictionary
    {
        private sealed partial class File3dRowTemplate
        {
            /// <summary>
            /// Called once for each realized row, so every control, binding and style below is
            /// created fresh for that row. Returns the SwipeView as object, as a DataTemplate's
            /// load function expects.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var swipeView = new SwipeView();
                // Gives the row its own name scope so that the "Grid" name registered below stays
                // local to this row and does not clash with other rows.
                global::Microsoft.Maui.Controls.Internals.INameScope nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
                global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(swipeView, nameScope);

                // Swipe actions
                var deleteSwipeItem = new SwipeItem
                {
                    Text = Strings.Delete,
                    BackgroundColor = FindResource<global::Microsoft.Maui.Graphics.Color>("Red"),
                    IconImageSource = new FontImageSource
                    {
                        FontFamily = FindResource<string>("MaterialDesignIcons"),
                        Glyph = MaterialIcons.DeleteOutline,
                        Color = FindResource<global::Microsoft.Maui.Graphics.Color>("White"),
                        Size = FindResource<double>("DefaultIconSize"),
                    },
                };
                // The item's own BindingContext is the row's data item, so the binding climbs to
                // the nearest CollectionView ancestor to reach the page-level DeleteItemCommand.
                deleteSwipeItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.DeleteItemCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
                // Path "." binds the data item itself, so the command receives the whole item
                // rather than one property of it.
                deleteSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                // LeftItems are revealed by swiping from left to right; edit goes into RightItems
                // below, so each swipe direction shows one action.
                swipeView.LeftItems.Add(deleteSwipeItem);

                // Same construction as the delete item, with the Edit text, the green colour and
                // EditItemCommand, bound the same way.
                var editSwipeItem = new SwipeItem
                {
                    Text = Strings.Edit,
                    BackgroundColor = FindResource<global::Microsoft.Maui.Graphics.Color>("Green"),
                    IconImageSource = new FontImageSource
                    {
                        FontFamily = FindResource<string>("MaterialDesignIcons"),
                        Glyph = MaterialIcons.PencilOutline,
                        Color = FindResource<global::Microsoft.Maui.Graphics.Color>("White"),
                        Size = FindResource<double>("DefaultIconSize"),
                    },
                };
                // Resolved through the CollectionView ancestor for the same reason as
                // DeleteItemCommand above.
                editSwipeItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.EditItemCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
                editSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                swipeView.RightItems.Add(editSwipeItem);

                // Content grid
                var grid = new Grid
                {
                    Padding = new Thickness(16, 12),
                    ColumnSpacing = 16,
                    RowSpacing = 2,
                    ColumnDefinitions = DeviceInfo.Idiom == DeviceIdiom.Desktop
                        ? new ColumnDefinitionCollection(new ColumnDefinition(100), new ColumnDefinition(GridLength.Star))
                        : new ColumnDefinitionCollection(new ColumnDefinition(64), new ColumnDefinition(GridLength.Star)),
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(new GridLength(2, GridUnitType.Star)),
                        new RowDefinition(GridLength.Star)),
                    StyleId = "Grid",
                };
                // Registers the grid under the name also set in StyleId so it can be looked up by
                // name within this row's scope.
                nameScope.RegisterName("Grid", grid);

                // Context menu
                var editMenuIcon = new FontImageSource
                {
                    FontFamily = FindResource<string>("MaterialDesignIcons"),
                    Glyph = MaterialIcons.PencilOutline,
                    Size = FindResource<double>("DefaultIconSize"),
                };
                // A dynamic resource, unlike the fixed white swipe icons, so the menu icon follows
                // later changes to PrimaryColor, for example a theme switch.
                editMenuIcon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
                var editMenuItem = new MenuFlyoutItem
                {
                    Text = Strings.Edit,
                    IconImageSource = editMenuIcon,
                };
                // Uses the same command and parameter bindings as the edit swipe item, so both
                // paths run the same action on the same item.
                editMenuItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.EditItemCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
                editMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

                var deleteMenuIcon = new FontImageSource
                {
                    FontFamily = FindResource<string>("MaterialDesignIcons"),
                    Glyph = MaterialIcons.DeleteOutline,
                    Size = FindResource<double>("DefaultIconSize"),
                };
                deleteMenuIcon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
                var deleteMenuItem = new MenuFlyoutItem
                {
                    Text = Strings.Delete,
                    IconImageSource = deleteMenuIcon,
                };
                deleteMenuItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.DeleteItemCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
                deleteMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

                var menuFlyout = new MenuFlyout();
                menuFlyout.Add(editMenuItem);
                menuFlyout.Add(deleteMenuItem);
                // Attaches the menu to the grid, not to the SwipeView, so a right-click on the row
                // content opens it.
                FlyoutBase.SetContextFlyout(grid, menuFlyout);

                // Thumbnail
                var imageStyle = new Style(typeof(Image));
                // The image source is set through a style setter whose binding runs the item's
                // Image bytes through the ByteArrayToImageConverter resource.
                imageStyle.Setters.Add(new Setter
                {
                    Property = Image.SourceProperty,
                    Value = new Binding("Image", converter: FindResource<IValueConverter>("ByteArrayToImageConverter")),
                });
                // Height is 60 on phones and 100 on other idioms. The first column is 100 wide on
                // desktop and 64 elsewhere. AspectFill crops the picture to fill its box.
                var image = new Image
                {
                    HeightRequest = DeviceInfo.Idiom == DeviceIdiom.Phone ? 60 : 100,
                    Margin = new Thickness(3.5, 1.5, 0, 0),
                    Aspect = Aspect.AspectFill,
                    Style = imageStyle,
                };
                // Spans both rows so the thumbnail runs the full height of the row.
                Grid.SetRowSpan(image, 2);
                grid.Children.Add(image);

                // Placeholder shown when no image is available
                var placeholderTrigger = new DataTrigger(typeof(Border))
                {
                    Binding = new Binding("Image.Length"),
                    Value = "0",
                };
                // The style below hides the placeholder by default; this trigger turns it on only
                // when the bound Image.Length equals the value "0", that is, for an empty byte
                // array.
                placeholderTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                var placeholderStyle = new Style(typeof(Border))
                {
                    BasedOn = FindResource<Style>("Style.Core.Border.PanelCardView"),
                };
                placeholderStyle.Triggers.Add(placeholderTrigger);
                placeholderStyle.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                var placeholderBorder = new Border
                {
                    Style = placeholderStyle,
                    Content = new Label
                    {
                        LineBreakMode = LineBreakMode.WordWrap,
                        Style = FindResource<Style>("Style.Core.Label.Icon.MaterialDesign"),
                        Text = MaterialIcons.CameraOffOutline,
                    },
                };
                // Sits in the same cell as the image and is added after it, so when it is visible
                // it is drawn on top of the thumbnail.
                Grid.SetRowSpan(placeholderBorder, 2);
                grid.Children.Add(placeholderBorder);

                // Name
                var nameLabel = new Label
                {
                    Margin = new Thickness(16, 2),
                    Style = FindResource<Style>("Style.Core.Label.Medium"),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // Column 1, row 0: the name sits in the upper row, which gets two thirds of the
                // row height from the 2* and 1* row definitions.
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                grid.Children.Add(nameLabel);

                // Details
                double iconFontSize = DeviceInfo.Idiom == DeviceIdiom.Phone ? 10 : 14;
                var detailsLayout = new HorizontalStackLayout
                {
                    Padding = new Thickness(4),
                };

                var printTimeSpan = new Span();
                // PrintTime is shown only after the DoubleHoursToTimeSpanConverter resource has
                // converted it. If that key is missing, FindResource returns null and the raw
                // value is shown.
                printTimeSpan.SetBinding(Span.TextProperty, new Binding("PrintTime",
                    converter: FindResource<IValueConverter>("DoubleHoursToTimeSpanConverter")));
                var printTimeText = new FormattedString();
                printTimeText.Spans.Add(new Span
                {
                    Text = MaterialIcons.AvTimer,
                    Style = FindResource<Style>("Style.Core.Span.Icon.MaterialDesign"),
                    FontSize = iconFontSize,
                });
                // A literal space span keeps the icon glyph and the value text apart within one
                // label.
                printTimeText.Spans.Add(new Span { Text = " " });
                printTimeText.Spans.Add(printTimeSpan);
                detailsLayout.Children.Add(new Label
                {
                    Margin = new Thickness(4, 6),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = FindResource<Style>("Style.Core.Label.Default"),
                    FormattedText = printTimeText,
                });

                // A thin vertical rule, 1 wide and 16 high, separates the print time from the
                // volume.
                detailsLayout.Children.Add(new BoxView
                {
                    Style = FindResource<Style>("Style.Core.BoxView.Separator"),
                    Margin = new Thickness(6, 2),
                    WidthRequest = 1,
                    HeightRequest = 16,
                });

                var volumeSpan = new Span();
                // N2 gives two decimals with group separators from the current culture; for
                // example 1234.5 is shown as "1,234.50 cm³" in an English culture.
                volumeSpan.SetBinding(Span.TextProperty, new Binding("Volume", stringFormat: "{0:N2} cm³"));
                var volumeText = new FormattedString();
                volumeText.Spans.Add(new Span
                {
                    Text = MaterialIcons.CubeOutline,
                    Style = FindResource<Style>("Style.Core.Span.Icon.MaterialDesign"),
                    FontSize = iconFontSize,
                });
                volumeText.Spans.Add(new Span { Text = " " });
                volumeText.Spans.Add(volumeSpan);
                detailsLayout.Children.Add(new Label
                {
                    Margin = new Thickness(4, 6),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = FindResource<Style>("Style.Core.Label.Default"),
                    FormattedText = volumeText,
                });

                detailsLayout.Children.Add(new BoxView
                {
                    Style = FindResource<Style>("Style.Core.BoxView.Separator"),
                    Margin = new Thickness(6, 2),
                    WidthRequest = 1,
                    HeightRequest = 16,
                });

                // Disabled so the box only shows MultiplyPrintTimeWithQuantity and cannot be
                // toggled from the list.
                var multiplyCheckBox = new SfCheckBox();
                multiplyCheckBox.SetValue(ToggleButton.IsEnabledProperty, false);
                multiplyCheckBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding("MultiplyPrintTimeWithQuantity"));
                detailsLayout.Children.Add(multiplyCheckBox);

                detailsLayout.Children.Add(new Label
                {
                    Style = FindResource<Style>("Style.Core.Label.Small"),
                    Text = Strings.MultiplyPrintTimeWithQuantity,
                    VerticalTextAlignment = TextAlignment.Center,
                });

                // Placed in the lower row of the second column, under the name, with the Expander
                // border style.
                var detailsBorder = new Border
                {
                    Margin = new Thickness(4),
                    Style = FindResource<Style>("Style.Core.Border.Expander"),
                    Content = detailsLayout,
                };
                Grid.SetColumn(detailsBorder, 1);
                Grid.SetRow(detailsBorder, 1);
                grid.Children.Add(detailsBorder);

                // The grid becomes the swipe content only after all children are added, so the
                // returned SwipeView is complete.
                swipeView.Content = grid;
                return swipeView;
            }

            /// <summary>
            /// Reads from Application.Current's resources. Returns default(T) when there is no
            /// current application, the key is missing, or the value is not a T; for example, a
            /// missing "DefaultIconSize" yields 0.0 and a missing style yields null.
            /// </summary>
            static T FindResource<T>(string key)
            {
                ResourceDictionary resources = Application.Current?.Resources;
                return resources != null && resources.TryGetValue(key, out object value) && value is T typed ? typed : default;
            }
        }
    }
}
