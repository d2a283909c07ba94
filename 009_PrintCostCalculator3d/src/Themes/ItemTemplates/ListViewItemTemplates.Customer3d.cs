/*
 * Builds in code the visual tree for one customer row of a list: a grid whose left column holds a
 * read-only selection checkbox, whose middle column holds the name and first address, and whose
 * right column holds a handler number above a company or person tag. Row data arrives through
 * bindings against the row's binding context, and styles, colors and brushes come from the
 * application resources by key through FindResource. Visibility and tag text switch through data
 * triggers placed in styles built for each element.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        private sealed partial class CustomerRowTemplate
        {
            /// <summary>
            /// Each call builds a new tree, so rows never share element instances, styles or name
            /// scopes.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Column 0 is fixed at 32 units for the checkbox, column 1 takes the remaining
                // width, and column 2 sizes to the info stack; row 0 is star-sized and row 1 sizes
                // to the address lines.
                Grid grid = new()
                {
                    StyleId = "Grid",
                    Padding = new Thickness(16, 12),
                    ColumnSpacing = 16,
                    RowSpacing = 2,
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(new GridLength(32)),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)),
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(GridLength.Auto)),
                };
                // Giving the grid its own name scope and registering it as "Grid" lets name
                // lookups inside this row resolve to it.
                NameScope nameScope = new();
                NameScope.SetNameScope(grid, nameScope);
                ((INameScope)nameScope).RegisterName("Grid", grid);

                // Selection state of the surrounding list item
                SfCheckBox selectionCheckBox = new();
                Grid.SetRowSpan(selectionCheckBox, 2);
                // Disabled so the user cannot toggle it directly; its state follows the binding
                // instead.
                selectionCheckBox.SetValue(ToggleButton.IsEnabledProperty, false);
                // Ancestor level 1 targets the nearest enclosing ListViewItem, and the checkbox
                // mirrors its IsSelected value.
                selectionCheckBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay,
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem), 1)));
                grid.Children.Add(selectionCheckBox);

                // Customer name
                Label nameLabel = new()
                {
                    Style = FindResource("Style.Core.Label.Medium") as Style,
                };
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, new Binding("FullName"));
                nameLabel.Margin = new Thickness(0, 4);
                grid.Children.Add(nameLabel);

                // First address, hidden when there are no addresses
                StackLayout addressLayout = new();
                Grid.SetRow(addressLayout, 1);
                Grid.SetColumn(addressLayout, 1);
                // Matches only when Addresses itself is null; then the whole address block,
                // including both lines below, is hidden.
                DataTrigger noAddressTrigger = new(typeof(StackLayout))
                {
                    Binding = new Binding("Addresses"),
                    Value = null,
                };
                noAddressTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                // A style made for this layout alone carries the trigger, since triggers are
                // attached through a style here.
                Style addressStyle = new(typeof(StackLayout));
                addressStyle.Triggers.Add(noAddressTrigger);
                addressLayout.Style = addressStyle;

                Label streetLabel = new()
                {
                    Style = FindResource("Style.Core.Label.Small") as Style,
                };
                streetLabel.SetBinding(Label.TextProperty, new Binding("Addresses[0].Street"));
                streetLabel.Margin = new Thickness(0);
                addressLayout.Children.Add(streetLabel);

                Label cityLabel = new()
                {
                    Style = FindResource("Style.Core.Label.Small") as Style,
                    Margin = new Thickness(0),
                };
                // Three spans join the zip code, a literal space and the city, so a zip of "1234"
                // with a city of "Town" reads "1234 Town".
                FormattedString cityText = new();
                Span zipSpan = new();
                zipSpan.SetBinding(Span.TextProperty, new Binding("Addresses[0].Zip"));
                cityText.Spans.Add(zipSpan);
                cityText.Spans.Add(new Span { Text = " " });
                Span citySpan = new();
                citySpan.SetBinding(Span.TextProperty, new Binding("Addresses[0].City"));
                cityText.Spans.Add(citySpan);
                cityLabel.FormattedText = cityText;
                addressLayout.Children.Add(cityLabel);
                grid.Children.Add(addressLayout);

                // Handler number and customer type
                StackLayout infoLayout = new()
                {
                    VerticalOptions = LayoutOptions.Center,
                };
                Grid.SetRowSpan(infoLayout, 2);
                Grid.SetColumn(infoLayout, 2);

                Label handlerLabel = new()
                {
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalTextAlignment = TextAlignment.Center,
                };
                Style handlerStyle = new(typeof(Label))
                {
                    BasedOn = FindResource("Style.Core.Label.Small") as Style,
                };
                // Hides the label when Handler.Length matches "0", which is the case for an empty
                // handler string.
                DataTrigger noHandlerTrigger = new(typeof(Label))
                {
                    Binding = new Binding("Handler.Length"),
                    Value = "0",
                };
                noHandlerTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                handlerStyle.Triggers.Add(noHandlerTrigger);
                // This unconditional setter gives the default of visible; the trigger overrides it
                // only while its condition holds.
                handlerStyle.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                handlerLabel.Style = handlerStyle;
                FormattedString handlerText = new();
                // The literal "#" prefixes the bound handler, so a handler of "42" shows as "#42".
                handlerText.Spans.Add(new Span { Text = "#" });
                Span handlerSpan = new();
                handlerSpan.SetBinding(Span.TextProperty, new Binding("Handler"));
                handlerText.Spans.Add(handlerSpan);
                handlerLabel.FormattedText = handlerText;
                infoLayout.Children.Add(handlerLabel);

                Border typeBorder = new();
                // Uses the Gray200 resource under the light theme and Gray800 under the dark
                // theme.
                typeBorder.SetAppTheme<object>(VisualElement.BackgroundProperty, FindResource("Gray200"), FindResource("Gray800"));
                typeBorder.Style = FindResource("Style.Core.Border.Profile") as Style;

                Label typeLabel = new()
                {
                    Margin = new Thickness(12, 8),
                };
                // Set as a local value, this color takes precedence over any text color from the
                // label's style.
                typeLabel.SetValue(Label.TextColorProperty, FindResource("Green"));
                typeLabel.VerticalTextAlignment = TextAlignment.Center;
                typeLabel.HorizontalTextAlignment = TextAlignment.Center;
                Style typeStyle = new(typeof(Label))
                {
                    BasedOn = FindResource("Style.Core.Label.Primary") as Style,
                };
                // When IsCompany matches "True" the tag reads TagCompany; in every other case the
                // base setter below leaves it at TagPerson.
                DataTrigger companyTrigger = new(typeof(Label))
                {
                    Binding = new Binding("IsCompany"),
                    Value = "True",
                };
                companyTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Strings.TagCompany });
                typeStyle.Triggers.Add(companyTrigger);
                typeStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = Strings.TagPerson });
                typeLabel.Style = typeStyle;
                typeBorder.Content = typeLabel;
                infoLayout.Children.Add(typeBorder);
                grid.Children.Add(infoLayout);

                return grid;
            }

            /// <summary>
            /// Searches Application.Current.Resources and returns null when there is no current
            /// application or no entry for the key, so each "as Style" cast above then yields null.
            /// </summary>
            static object FindResource(string key)
            {
                if (Application.Current?.Resources is ResourceDictionary resources && resources.TryGetValue(key, out object value))
                    return value;
                return null;
            }
        }
    }
}
