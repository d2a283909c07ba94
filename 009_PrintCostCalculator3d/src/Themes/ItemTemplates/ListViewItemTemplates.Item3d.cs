/*
 * Builds in code the visual for one Item3d row of a Syncfusion list view. The row is a two-row
 * grid: a read-only checkbox spans both rows on the left, the name sits above the SKU in the
 * middle, and the note sits above a price-per-package-size line on the right. LoadDataTemplate
 * creates new controls on every call and binds them by Item3d property names to the row's binding
 * context. GetStaticResource supplies styles and colours, checking root first and then the
 * application resources.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    using global::Microsoft.Maui;
    using global::Microsoft.Maui.Controls;
    using global::Syncfusion.Maui.Buttons;
    using global::Syncfusion.Maui.ListView;
    using global::TelmeNia.Print3d.SQLite;

    public partial class ListViewItemTemplates : ResourceDictionary
    {
        private sealed partial class Item3dTemplate
        {
            internal object LoadDataTemplate()
            {
                // Column 0 is a fixed 32 units wide for the checkbox. Column 1 takes the remaining
                // width, and column 2 sizes to its content. The two star rows split the height
                // equally.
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
                        new RowDefinition(GridLength.Star)),
                };

                SfCheckBox selectButton = new();
                Grid.SetRowSpan(selectButton, 2);
                // The checkbox is disabled so the user cannot toggle it directly. Its state comes
                // only from the binding below.
                selectButton.IsEnabled = false;
                // FindAncestor with level 1 binds to the IsSelected of the nearest enclosing
                // ListViewItem. The checkbox therefore mirrors the list's own selection, not a
                // property of Item3d.
                selectButton.SetBinding(SfCheckBox.IsCheckedProperty, new Binding(
                    "IsSelected",
                    BindingMode.TwoWay,
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem), 1)));
                grid.Children.Add(selectButton);

                Label lblName = new();
                Grid.SetColumn(lblName, 1);
                // The style is looked up once, when the row is built. Later changes to the
                // resource entry do not reach rows that already exist.
                lblName.SetValue(VisualElement.StyleProperty, GetStaticResource("Style.Core.Label.Default"));
                lblName.SetBinding(Label.TextProperty, new Binding(nameof(Item3d.Name)));
                lblName.VerticalTextAlignment = TextAlignment.Center;
                grid.Children.Add(lblName);

                Label lblSku = new();
                Grid.SetRow(lblSku, 1);
                Grid.SetColumn(lblSku, 1);
                lblSku.SetValue(VisualElement.StyleProperty, GetStaticResource("Style.Core.Label.Small"));
                lblSku.SetBinding(Label.TextProperty, new Binding(nameof(Item3d.SKU)));
                grid.Children.Add(lblSku);

                Label lblNote = new();
                Grid.SetColumn(lblNote, 2);
                lblNote.HorizontalTextAlignment = TextAlignment.End;
                lblNote.SetValue(VisualElement.StyleProperty, GetStaticResource("Style.Core.Label.Small"));
                lblNote.SetBinding(Label.TextProperty, new Binding(nameof(Item3d.Note)));
                grid.Children.Add(lblNote);

                HorizontalStackLayout stackPackingDetails = new();
                Grid.SetRow(stackPackingDetails, 1);
                Grid.SetColumn(stackPackingDetails, 2);

                Label lblPackagePrice = new();
                lblPackagePrice.SetValue(VisualElement.StyleProperty, GetStaticResource("Style.Core.Label.Primary"));
                lblPackagePrice.SetValue(Label.TextColorProperty, GetStaticResource("Green"));
                // The "{0:C}" format shows the price as currency in the current culture. For
                // example, 12.5 in en-US displays as "$12.50".
                lblPackagePrice.SetBinding(Label.TextProperty, new Binding(nameof(Item3d.PackagePrice), stringFormat: "{0:C}"));
                stackPackingDetails.Children.Add(lblPackagePrice);

                Label lblPackageDisplim = new();
                lblPackageDisplim.SetValue(VisualElement.StyleProperty, GetStaticResource("Style.Core.Label.Default"));
                // Both spans sit in one label, so the "/" and the bound PackageSize read as a
                // single unit after the price. A price of 12.5 with a size of 10 reads
                // "$12.50/10".
                FormattedString formattedSize = new();
                Span spanSize0 = new() { Text = "/" };
                formattedSize.Spans.Add(spanSize0);
                Span spanSize1 = new();
                spanSize1.SetBinding(Span.TextProperty, new Binding(nameof(Item3d.PackageSize)));
                formattedSize.Spans.Add(spanSize1);
                lblPackageDisplim.FormattedText = formattedSize;
                stackPackingDetails.Children.Add(lblPackageDisplim);

                grid.Children.Add(stackPackingDetails);
                return grid;
            }

            /// <summary>
            /// Returns the first match for the key, from root if it is a ResourceDictionary,
            /// otherwise from the application resources. Returns null when neither holds the key.
            /// </summary>
            private object GetStaticResource(string key)
            {
                if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object value))
                    return value;
                // The null-conditional covers the case where no Application is current, so the
                // lookup falls through to null instead of throwing.
                ResourceDictionary appResources = Application.Current?.Resources;
                if (appResources is not null && appResources.TryGetValue(key, out object appValue))
                    return appValue;
                return null;
            }
        }
    }
}
