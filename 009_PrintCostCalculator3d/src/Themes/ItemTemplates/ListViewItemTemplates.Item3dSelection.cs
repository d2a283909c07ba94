/*
 * Registers a row template under the key "Item3dSelectionTemplate" in this resource dictionary,
 * building the view tree in code. Each time the list creates a row, the factory lambda builds a
 * new 70-high grid. Its 60-wide left column holds a check-mark square whose visibility follows the
 * enclosing Syncfusion ListViewItem's IsSelected. Its star column shows the item's name, SKU and
 * note, with a package price and size stack on the right. Text bindings are typed against Item3d
 * and resolve through the row's BindingContext, while the indicator binds to an ancestor element
 * instead.
 */
using Microsoft.Maui.Controls;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        /// <summary>
        /// The template key exists in the dictionary only after this method has run, so it has to
        /// be called before anything looks up "Item3dSelectionTemplate".
        /// </summary>
        private void AddItem3dSelectionTemplate()
        {
            // Assigning through the indexer replaces any entry already stored under this key. The
            // factory runs once per row it inflates, so no control is shared between rows.
            this["Item3dSelectionTemplate"] = new global::Microsoft.Maui.Controls.DataTemplate(() =>
            {
                global::Microsoft.Maui.Controls.Grid mainGrid = new global::Microsoft.Maui.Controls.Grid()
                {
                    // The row is 70 high while the selection square is 60 high, which leaves 10
                    // units of row height beyond the indicator.
                    HeightRequest = 70,
                    ColumnDefinitions =
                    {
                        new global::Microsoft.Maui.Controls.ColumnDefinition(new global::Microsoft.Maui.GridLength(60)),
                        new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Star),
                    },
                };

                global::Microsoft.Maui.Controls.Grid selectedIndicator = new global::Microsoft.Maui.Controls.Grid()
                {
                    // The eight-digit hex string includes an alpha channel, so the square is drawn
                    // with the transparency that value encodes.
                    BackgroundColor = global::Microsoft.Maui.Graphics.Color.FromArgb("#E84C9C00"),
                    WidthRequest = 60,
                    HeightRequest = 60,
                };
                global::Microsoft.Maui.Controls.Label checkLabel = new global::Microsoft.Maui.Controls.Label()
                {
                    Text = "✓",
                    TextColor = global::Microsoft.Maui.Graphics.Colors.White,
                    FontSize = 42,
                    HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center,
                    VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center,
                };
                selectedIndicator.Children.Add(checkLabel);
                // A FindAncestor relative source is needed because the row's BindingContext is an
                // Item3d, not the ListViewItem. The binding walks up the visual tree to the
                // nearest ListViewItem and reads its IsSelected, so the check mark appears only
                // while the row is selected.
                selectedIndicator.SetBinding(
                    global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty,
                    static (global::Syncfusion.Maui.ListView.ListViewItem item) => item.IsSelected,
                    source: new global::Microsoft.Maui.Controls.RelativeBindingSource(
                        global::Microsoft.Maui.Controls.RelativeBindingSourceMode.FindAncestor,
                        typeof(global::Syncfusion.Maui.ListView.ListViewItem)));
                // Column 0 is 60 wide, matching the indicator's WidthRequest.
                global::Microsoft.Maui.Controls.Grid.SetColumn(selectedIndicator, 0);
                mainGrid.Children.Add(selectedIndicator);

                // The name and SKU rows size to their content, and the note row takes whatever
                // height remains. The first column holds the text, and the Auto column on the
                // right holds the package stack.
                global::Microsoft.Maui.Controls.Grid detailsGrid = new global::Microsoft.Maui.Controls.Grid()
                {
                    // The 10-unit left margin separates the text from the selection square.
                    Margin = new global::Microsoft.Maui.Thickness(10, 0, 0, 0),
                    RowDefinitions =
                    {
                        new global::Microsoft.Maui.Controls.RowDefinition(global::Microsoft.Maui.GridLength.Auto),
                        new global::Microsoft.Maui.Controls.RowDefinition(global::Microsoft.Maui.GridLength.Auto),
                        new global::Microsoft.Maui.Controls.RowDefinition(global::Microsoft.Maui.GridLength.Star),
                    },
                    ColumnDefinitions =
                    {
                        new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Star),
                        new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto),
                    },
                };
                // The column is set here, but the grid is only added to mainGrid after all its
                // children are in place.
                global::Microsoft.Maui.Controls.Grid.SetColumn(detailsGrid, 1);

                global::Microsoft.Maui.Controls.Label nameLabel = new global::Microsoft.Maui.Controls.Label()
                {
                    VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center,
                    FontSize = 16,
                };
                // No source is given, so this binds to the row's BindingContext, which is expected
                // to be an Item3d.
                nameLabel.SetBinding(
                    global::Microsoft.Maui.Controls.Label.TextProperty,
                    static (global::TelmeNia.Print3d.SQLite.Item3d item) => item.Name);
                global::Microsoft.Maui.Controls.Grid.SetRow(nameLabel, 0);
                global::Microsoft.Maui.Controls.Grid.SetColumn(nameLabel, 0);
                detailsGrid.Children.Add(nameLabel);

                global::Microsoft.Maui.Controls.Label skuLabel = new global::Microsoft.Maui.Controls.Label()
                {
                    FontSize = 12,
                    FontAttributes = global::Microsoft.Maui.Controls.FontAttributes.Bold,
                };
                skuLabel.SetBinding(
                    global::Microsoft.Maui.Controls.Label.TextProperty,
                    static (global::TelmeNia.Print3d.SQLite.Item3d item) => item.SKU);
                global::Microsoft.Maui.Controls.Grid.SetRow(skuLabel, 1);
                global::Microsoft.Maui.Controls.Grid.SetColumn(skuLabel, 0);
                detailsGrid.Children.Add(skuLabel);

                global::Microsoft.Maui.Controls.Label noteLabel = new global::Microsoft.Maui.Controls.Label()
                {
                    // TailTruncation cuts a long note at its end, so the note stays inside the
                    // star row.
                    LineBreakMode = global::Microsoft.Maui.LineBreakMode.TailTruncation,
                    FontSize = 13,
                };
                noteLabel.SetBinding(
                    global::Microsoft.Maui.Controls.Label.TextProperty,
                    static (global::TelmeNia.Print3d.SQLite.Item3d item) => item.Note);
                global::Microsoft.Maui.Controls.Grid.SetRow(noteLabel, 2);
                global::Microsoft.Maui.Controls.Grid.SetColumn(noteLabel, 0);
                detailsGrid.Children.Add(noteLabel);

                // A StackLayout defaults to vertical orientation, so the price, "for" and the size
                // appear one above another.
                global::Microsoft.Maui.Controls.StackLayout packageStack = new global::Microsoft.Maui.Controls.StackLayout()
                {
                    VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center,
                };
                global::Microsoft.Maui.Controls.Label priceLabel = new global::Microsoft.Maui.Controls.Label()
                {
                    VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center,
                    VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center,
                    FontAttributes = global::Microsoft.Maui.Controls.FontAttributes.Bold,
                };
                priceLabel.SetBinding(
                    global::Microsoft.Maui.Controls.Label.TextProperty,
                    static (global::TelmeNia.Print3d.SQLite.Item3d item) => item.PackagePrice);
                packageStack.Children.Add(priceLabel);

                global::Microsoft.Maui.Controls.Label forLabel = new global::Microsoft.Maui.Controls.Label()
                {
                    Text = "for",
                    HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center,
                    VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center,
                    VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center,
                };
                packageStack.Children.Add(forLabel);

                global::Microsoft.Maui.Controls.Label sizeLabel = new global::Microsoft.Maui.Controls.Label()
                {
                    VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center,
                    VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center,
                };
                sizeLabel.SetBinding(
                    global::Microsoft.Maui.Controls.Label.TextProperty,
                    static (global::TelmeNia.Print3d.SQLite.Item3d item) => item.PackageSize);
                packageStack.Children.Add(sizeLabel);

                // The stack spans all three rows in the Auto column, so it sits beside the whole
                // text block. Its width is set by the widest of its three labels, and that width
                // is taken from the star column.
                global::Microsoft.Maui.Controls.Grid.SetColumn(packageStack, 1);
                global::Microsoft.Maui.Controls.Grid.SetRow(packageStack, 0);
                global::Microsoft.Maui.Controls.Grid.SetRowSpan(packageStack, 3);
                detailsGrid.Children.Add(packageStack);

                mainGrid.Children.Add(detailsGrid);
                // The outer grid becomes the root view of the row.
                return mainGrid;
            });
        }
    }
}
