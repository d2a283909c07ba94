/*
 * Builds, in code, the visual tree for one list row that shows a procedure calculation parameter.
 * The row is a three-column, two-row grid. A read-only checkbox spans both rows, name and
 * description are stacked in the middle, and type sits above a price and quantity line on the
 * right. LoadDataTemplate creates and binds the controls, and FindTemplateResource resolves the
 * style and colour keys they use.
 */
#pragma warning disable

using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
	public partial class ListViewItemTemplates : ResourceDictionary
	{
		private sealed partial class ProcedureCalculationParameterRowTemplate
		{
			/// <summary>
			/// Returns a new grid on each call. Every binding except the checkbox's resolves
			/// against the row's BindingContext.
			/// </summary>
			internal object LoadDataTemplate()
			{
				// Column 0 is fixed at 32 units for the checkbox, column 1 takes the remaining
				// width, and column 2 sizes to its content.
				var grid = new Grid
				{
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
				// Each grid gets its own name scope, so every row can register "Grid" without
				// clashing with other rows.
				var nameScope = new NameScope();
				NameScope.SetNameScope(grid, nameScope);
				((INameScope)nameScope).RegisterName("Grid", grid);
				if (grid.StyleId == null)
					grid.StyleId = "Grid";

				var checkBox = new SfCheckBox();
				Grid.SetRowSpan(checkBox, 2);
				// Disabled so the user cannot toggle it; it only mirrors the selection state of
				// the nearest ancestor ListViewItem.
				checkBox.IsEnabled = false;
				checkBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding(
					"IsSelected",
					BindingMode.OneWay,
					source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem), 1)));
				grid.Children.Add(checkBox);

				var nameLabel = new Label();
				Grid.SetColumn(nameLabel, 1);
				nameLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Style.Core.Label.Default"));
				nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
				nameLabel.VerticalTextAlignment = TextAlignment.Center;
				grid.Children.Add(nameLabel);

				var descriptionLabel = new Label();
				Grid.SetRow(descriptionLabel, 1);
				Grid.SetColumn(descriptionLabel, 1);
				descriptionLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Style.Core.Label.Small"));
				descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
				grid.Children.Add(descriptionLabel);

				var typeLabel = new Label();
				Grid.SetColumn(typeLabel, 2);
				typeLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Style.Core.Label.Small"));
				typeLabel.SetBinding(Label.TextProperty, new Binding("Type"));
				grid.Children.Add(typeLabel);

				var priceStack = new HorizontalStackLayout();
				Grid.SetRow(priceStack, 1);
				Grid.SetColumn(priceStack, 2);

				var priceLabel = new Label();
				priceLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Style.Core.Label.Primary"));
				priceLabel.SetValue(Label.TextColorProperty, FindTemplateResource("Green"));
				priceLabel.SetBinding(Label.TextProperty, new Binding("Price", stringFormat: "{0:C}"));
				priceStack.Children.Add(priceLabel);

				var quantityLabel = new Label();
				quantityLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Style.Core.Label.Default"));
				// Renders as " 1000 (250)" when QuantityInPackage is 1000 and
				// AmountTakenForCalculation is 250; the leading space separates it from the price.
				var quantityText = new FormattedString();
				quantityText.Spans.Add(new Span { Text = " " });
				var quantitySpan = new Span();
				quantitySpan.SetBinding(Span.TextProperty, new Binding("QuantityInPackage"));
				quantityText.Spans.Add(quantitySpan);
				quantityText.Spans.Add(new Span { Text = " (" });
				var amountSpan = new Span();
				amountSpan.SetBinding(Span.TextProperty, new Binding("AmountTakenForCalculation"));
				quantityText.Spans.Add(amountSpan);
				quantityText.Spans.Add(new Span { Text = ")" });
				quantityLabel.FormattedText = quantityText;
				priceStack.Children.Add(quantityLabel);

				grid.Children.Add(priceStack);
				return grid;
			}

			/// <summary>
			/// Checks root first when it is a ResourceDictionary, then the application resources. A
			/// missing key throws, so a wrong key fails when the row is built.
			/// </summary>
			private object FindTemplateResource(string key)
			{
				if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
					return value;
				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
					return value;
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}
