/*
 * Builds, in code, the visual tree for one maintenance entry in a Syncfusion list view: a
 * three-column, two-row Grid holding a read-only selection checkbox and labels for date,
 * description, duration and costs. LoadDataTemplate creates each element, places it in a grid
 * cell, applies its style and binding, and returns the grid as the item's content. Styles, the
 * text colour and the duration converter all come from FindResource, which checks root before the
 * application's resources.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    /// <summary>
    /// ListViewItemTemplates
    /// </summary>
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        private sealed partial class MaintenanceItemTemplateLoader
        {
            internal object LoadDataTemplate()
            {
                Grid grid = new Grid();
                NameScope nameScope = new NameScope();
                // Attaching a name scope to the grid makes the names registered below ("Grid",
                // "NotificationLabel") resolve within this item's own tree.
                NameScope.SetNameScope(grid, nameScope);
                ((INameScope)nameScope).RegisterName("Grid", grid);
                // The name is copied into StyleId only when nothing has set StyleId already.
                if (grid.StyleId == null)
                {
                    grid.StyleId = "Grid";
                }

                grid.Padding = new Thickness(16, 12);
                grid.ColumnSpacing = 16D;
                grid.RowSpacing = 2D;
                // Column 0 is a fixed 32-unit slot for the checkbox. Column 1 takes the remaining
                // width for date and description. Column 2 is as wide as the wider of duration and
                // costs. The two star rows split the height equally.
                grid.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition[]
                {
                    new ColumnDefinition(new GridLength(32, GridUnitType.Absolute)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                });
                grid.RowDefinitions = new RowDefinitionCollection(new RowDefinition[]
                {
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star)
                });

                // Selection indicator
                global::Syncfusion.Maui.Buttons.SfCheckBox checkBox = new global::Syncfusion.Maui.Buttons.SfCheckBox();
                // Spanning both rows keeps the checkbox beside both lines of text.
                checkBox.SetValue(Grid.RowSpanProperty, 2);
                // Disabled so a tap cannot toggle it; its state only mirrors selection.
                checkBox.SetValue(global::Syncfusion.Maui.Buttons.ToggleButton.IsEnabledProperty, false);
                RelativeSourceExtension relativeSource = new RelativeSourceExtension
                {
                    AncestorType = typeof(global::Syncfusion.Maui.ListView.ListViewItem),
                    AncestorLevel = 1,
                };
                // The resolved source walks up to the nearest ListViewItem, so IsSelected is read
                // from the list's item container rather than from the bound data object.
                RelativeBindingSource itemSource = ((IMarkupExtension<RelativeBindingSource>)relativeSource).ProvideValue(null);
                // OneWay means selection drives the checkbox and never the reverse.
                checkBox.SetBinding(global::Syncfusion.Maui.Buttons.SfCheckBox.IsCheckedProperty, new Binding("IsSelected", BindingMode.OneWay, source: itemSource));
                grid.Children.Add(checkBox);

                // Date
                Label dateLabel = new Label();
                dateLabel.SetValue(Grid.ColumnProperty, 1);
                // If the key is not found, FindResource returns null and the label gets no style.
                dateLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));
                dateLabel.SetBinding(Label.TextProperty, new Binding("Date"));
                grid.Children.Add(dateLabel);

                // Description
                Label descriptionLabel = new Label();
                descriptionLabel.SetValue(Grid.RowProperty, 1);
                descriptionLabel.SetValue(Grid.ColumnProperty, 1);
                descriptionLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Small"));
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
                grid.Children.Add(descriptionLabel);

                // Duration
                Label durationLabel = new Label();
                durationLabel.SetValue(Grid.ColumnProperty, 2);
                durationLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Small"));
                // If the converter resource is missing, the cast of null yields a null Converter
                // and Duration is shown unconverted.
                durationLabel.SetBinding(Label.TextProperty, new Binding("Duration")
                {
                    Converter = (IValueConverter)FindResource("DoubleHoursToTimeSpanConverter"),
                });
                grid.Children.Add(durationLabel);

                // Costs
                Label notificationLabel = new Label();
                ((INameScope)nameScope).RegisterName("NotificationLabel", notificationLabel);
                if (notificationLabel.StyleId == null)
                {
                    notificationLabel.StyleId = "NotificationLabel";
                }
                notificationLabel.SetValue(Grid.RowProperty, 1);
                notificationLabel.SetValue(Grid.ColumnProperty, 2);
                notificationLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Primary"));
                // A value set directly on the label takes precedence over one from the style, so
                // this green replaces any text colour the Primary style sets.
                notificationLabel.SetValue(Label.TextColorProperty, FindResource("Green"));
                // "{0:C}" formats with the current culture's currency, e.g. 12.5 shows as "$12.50"
                // under en-US.
                notificationLabel.SetBinding(Label.TextProperty, new Binding("Costs", stringFormat: "{0:C}"));
                grid.Children.Add(notificationLabel);

                return grid;
            }

            private object FindResource(string key)
            {
                // Lookup order is root first, then the application, so a key defined in both uses
                // root's value.
                if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object value))
                {
                    return value;
                }
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                {
                    return value;
                }
                // Null when neither dictionary has the key; callers pass it straight to SetValue
                // or a cast.
                return null;
            }
        }
    }
}
