/*
 * Builds in code the visual tree for one row of a material list. The row is a four-column, two-row
 * grid holding a read-only selection check box, a colour swatch showing its code, the material
 * name over its manufacturer, and the material type over a price-per-package line.
 * LoadDataTemplate creates each control, places it in a cell and binds it. Every style, colour and
 * converter it uses comes from LookupStaticResource, so a key missing from all searched sources
 * makes loading the template throw.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
	public partial class ListViewItemTemplates
	{
		private sealed partial class MaterialRowTemplate
		{
			/// <summary>
			/// Apart from the two relative-source bindings, every binding here has no explicit
			/// source, so it resolves against the binding context the grid inherits.
			/// </summary>
			internal object LoadDataTemplate()
			{
				// The columns hold, in order: the 32-unit check box, the auto-sized swatch, the
				// star-sized name text that takes the leftover width, and the auto-sized type and
				// price. The two star rows split the height equally.
				var grid = new Grid
				{
					Padding = new Thickness(16.0, 12.0),
					ColumnSpacing = 16.0,
					RowSpacing = 2.0,
					ColumnDefinitions = new ColumnDefinitionCollection(
						new ColumnDefinition(new GridLength(32.0)),
						new ColumnDefinition(GridLength.Auto),
						new ColumnDefinition(GridLength.Star),
						new ColumnDefinition(GridLength.Auto)),
					RowDefinitions = new RowDefinitionCollection(
						new RowDefinition(GridLength.Star),
						new RowDefinition(GridLength.Star)),
				};
				// Registers the grid under "Grid" in its own name scope, so name lookups inside
				// this row find it; StyleId is set only when it is still null.
				var nameScope = new NameScope();
				NameScope.SetNameScope(grid, nameScope);
				((INameScope)nameScope).RegisterName("Grid", grid);
				if (grid.StyleId == null)
				{
					grid.StyleId = "Grid";
				}

				// Selection indicator, bound to the hosting list item
				var checkBox = new SfCheckBox();
				Grid.SetRowSpan(checkBox, 2);
				// The check box is disabled so it only mirrors selection and the user cannot
				// toggle it. IsChecked follows the nearest ancestor ListViewItem's IsSelected one
				// way.
				checkBox.SetValue(ToggleButton.IsEnabledProperty, false);
				checkBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding(
					"IsSelected",
					BindingMode.OneWay,
					source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem), 1)));
				grid.Children.Add(checkBox);

				// Colour swatch
				var colorBorder = new Border();
				Grid.SetColumn(colorBorder, 1);
				Grid.SetRowSpan(colorBorder, 2);
				// TwoWay mode sends a change of the border background back through the converter
				// into ColorCode.
				colorBorder.SetBinding(VisualElement.BackgroundProperty, new Binding(
					"ColorCode",
					BindingMode.TwoWay,
					(IValueConverter)LookupStaticResource("StringToColorConverter")));
				colorBorder.SetValue(VisualElement.StyleProperty, LookupStaticResource("Style.Core.Border.PanelCardView"));
				colorBorder.VerticalOptions = LayoutOptions.Center;
				colorBorder.WidthRequest = 92.0;
				colorBorder.HeightRequest = 36.0;
				colorBorder.Margin = new Thickness(0.0);

				var colorLabel = new Label();
				colorLabel.SetBinding(Label.TextProperty, new Binding("ColorCode"));
				colorLabel.SetValue(VisualElement.StyleProperty, LookupStaticResource("Style.Core.Label.Small"));
				// The nearest ancestor Border is colorBorder once the label becomes its content,
				// so the code's text colour is derived from the swatch background.
				colorLabel.SetBinding(Label.TextColorProperty, new Binding(
					"Background",
					converter: (IValueConverter)LookupStaticResource("BrushToBlackWhiteConverter"),
					source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Border), 1)));
				colorLabel.VerticalTextAlignment = TextAlignment.Center;
				colorLabel.HorizontalTextAlignment = TextAlignment.Center;
				colorBorder.Content = colorLabel;
				grid.Children.Add(colorBorder);

				// Material name
				var nameLabel = new Label();
				Grid.SetColumn(nameLabel, 2);
				nameLabel.SetValue(VisualElement.StyleProperty, LookupStaticResource("Style.Core.Label.Default"));
				nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
				nameLabel.VerticalTextAlignment = TextAlignment.Center;
				grid.Children.Add(nameLabel);

				// Manufacturer
				var manufacturerLabel = new Label();
				Grid.SetRow(manufacturerLabel, 1);
				Grid.SetColumn(manufacturerLabel, 2);
				manufacturerLabel.SetValue(VisualElement.StyleProperty, LookupStaticResource("Style.Core.Label.Small"));
				manufacturerLabel.SetBinding(Label.TextProperty, new Binding("Manufacturer.Name"));
				grid.Children.Add(manufacturerLabel);

				// Material type
				var materialTypeLabel = new Label();
				Grid.SetColumn(materialTypeLabel, 3);
				materialTypeLabel.HorizontalTextAlignment = TextAlignment.End;
				materialTypeLabel.SetValue(VisualElement.StyleProperty, LookupStaticResource("Style.Core.Label.Small"));
				materialTypeLabel.SetBinding(Label.TextProperty, new Binding("TypeOfMaterial.Material"));
				grid.Children.Add(materialTypeLabel);

				// Price per package
				var priceLayout = new HorizontalStackLayout();
				Grid.SetRow(priceLayout, 1);
				Grid.SetColumn(priceLayout, 3);

				var priceLabel = new Label();
				priceLabel.SetValue(VisualElement.StyleProperty, LookupStaticResource("Style.Core.Label.Primary"));
				priceLabel.SetValue(Label.TextColorProperty, LookupStaticResource("Green"));
				// The C format uses the current culture's currency, e.g. 24.99 shows as $24.99
				// under en-US.
				priceLabel.SetBinding(Label.TextProperty, new Binding("UnitPrice", stringFormat: "{0:C}"));
				priceLayout.Children.Add(priceLabel);

				var packageLabel = new Label();
				packageLabel.SetValue(VisualElement.StyleProperty, LookupStaticResource("Style.Core.Label.Default"));

				// The spans join with no separator: PackageSize 1000 and Unit "g" give "/1000g".
				var formattedText = new FormattedString();
				formattedText.Spans.Add(new Span { Text = "/" });
				var packageSizeSpan = new Span();
				packageSizeSpan.SetBinding(Span.TextProperty, new Binding("PackageSize"));
				formattedText.Spans.Add(packageSizeSpan);
				var unitSpan = new Span();
				unitSpan.SetBinding(Span.TextProperty, new Binding("Unit"));
				formattedText.Spans.Add(unitSpan);
				packageLabel.FormattedText = formattedText;
				priceLayout.Children.Add(packageLabel);

				grid.Children.Add(priceLayout);
				return grid;
			}

			/// <summary>
			/// Returns the first match in this order: each entry of parentValues in turn (its
			/// element Resources or its own dictionary), then root, then application resources. For
			/// example, a key found both in a parent and in the application resolves to the
			/// parent's value.
			/// </summary>
			private object LookupStaticResource(string key)
			{
				object value;
				foreach (var parent in parentValues)
				{
					if (parent is VisualElement element && element.Resources.TryGetValue(key, out value))
					{
						return value;
					}
					if (parent is ResourceDictionary parentDictionary && parentDictionary.TryGetValue(key, out value))
					{
						return value;
					}
				}
				if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out value))
				{
					return value;
				}
				// Application.Current can be null, for example with no running application; the
				// lookup then falls through to the exception.
				var appResources = Application.Current?.Resources;
				if (appResources != null && appResources.TryGetValue(key, out value))
				{
					return value;
				}
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}
