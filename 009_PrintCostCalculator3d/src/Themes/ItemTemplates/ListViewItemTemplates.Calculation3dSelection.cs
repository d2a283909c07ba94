/*
 * Builds the list item for a saved calculation in code: a two-row grid with a selection check box
 * on the left, the name and print time in the middle, and the quantity and cost on the right.
 * LoadDataTemplate creates each control, applies styles and colours fetched through GetResource,
 * and binds texts to Calculation3dEnhanced properties of the item's binding context. Every
 * resource key used must resolve, or building the item throws.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.FontIcons;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
	public partial class ListViewItemTemplates : ResourceDictionary
	{
		private sealed partial class CalculationItemTemplate
		{
			internal object LoadDataTemplate()
			{
				// Column 0 fits the 32-unit check box. Column 1 is zero wide and holds no child.
				// Column 2 stretches for the texts, and column 3 sizes to the quantity and cost.
				Grid grid = new()
				{
					Padding = new Thickness(16, 12),
					ColumnSpacing = 16,
					RowSpacing = 2,
					ColumnDefinitions = new ColumnDefinitionCollection(
						new ColumnDefinition(new GridLength(32)),
						new ColumnDefinition(new GridLength(0)),
						new ColumnDefinition(GridLength.Star),
						new ColumnDefinition(GridLength.Auto)),
					RowDefinitions = new RowDefinitionCollection(
						new RowDefinition(GridLength.Star),
						new RowDefinition(GridLength.Star)),
				};
				// Gives each built item its own name scope, so the "Grid" name resolves within
				// this item.
				NameScope nameScope = new();
				NameScope.SetNameScope(grid, nameScope);
				((INameScope)nameScope).RegisterName("Grid", grid);
				if (grid.StyleId == null)
				{
					grid.StyleId = "Grid";
				}

				// Disabled so a tap cannot toggle it; it only mirrors the selection.
				SfCheckBox selectedCheckBox = new()
				{
					IsEnabled = false,
				};
				Grid.SetRowSpan(selectedCheckBox, 2);
				// One-way from the nearest ListViewItem ancestor's IsSelected, so the check
				// follows the list's selection and never writes back.
				selectedCheckBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding(
					nameof(ListViewItem.IsSelected),
					BindingMode.OneWay,
					source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem), 1)));
				grid.Children.Add(selectedCheckBox);

				Label nameLabel = new();
				Grid.SetColumn(nameLabel, 2);
				nameLabel.Style = (Style)GetResource("Style.Core.Label.Default");
				nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(Calculation3dEnhanced.Name)));
				grid.Children.Add(nameLabel);

				HorizontalStackLayout printTimeLayout = new();
				Grid.SetRow(printTimeLayout, 1);
				Grid.SetColumn(printTimeLayout, 2);

				Label timerIconLabel = new();
				// Gray800 in the light theme, Gray200 in the dark theme.
				timerIconLabel.SetAppTheme(Label.TextColorProperty, GetResource("Gray800"), GetResource("Gray200"));
				timerIconLabel.Style = (Style)GetResource("Style.Core.Label.IconSmall.MaterialDesign");
				timerIconLabel.Text = MaterialIcons.AvTimer;
				timerIconLabel.VerticalTextAlignment = TextAlignment.Center;
				printTimeLayout.Children.Add(timerIconLabel);

				Label printTimeLabel = new();
				printTimeLabel.Style = (Style)GetResource("Style.Core.Label.Small");
				printTimeLabel.VerticalTextAlignment = TextAlignment.Center;
				Span printTimeSpan = new();
				// N3 gives three decimals with group separators, e.g. 1234.5 becomes "1,234.500"
				// under en-US.
				printTimeSpan.SetBinding(Span.TextProperty, new Binding(nameof(Calculation3dEnhanced.TotalPrintTime), stringFormat: "{0:N3}"));
				printTimeLabel.FormattedText = new FormattedString
				{
					Spans =
					{
						printTimeSpan,
						new Span { Text = " " },
						new Span { Text = PrintCostCalculator3d.Resources.Localization.Strings.HourHours },
					},
				};
				printTimeLayout.Children.Add(printTimeLabel);
				grid.Children.Add(printTimeLayout);

				Label quantityLabel = new();
				// Stays in row 0 beside the name; print time and cost share row 1, in columns 2
				// and 3.
				Grid.SetColumn(quantityLabel, 3);
				quantityLabel.Style = (Style)GetResource("Style.Core.Label.Small");
				Span quantitySpan = new();
				quantitySpan.SetBinding(Span.TextProperty, new Binding(nameof(Calculation3dEnhanced.TotalQuantity)));
				quantityLabel.FormattedText = new FormattedString
				{
					Spans =
					{
						quantitySpan,
						new Span { Text = " " },
						new Span { Text = PrintCostCalculator3d.Resources.Localization.Strings.PiecePieces },
					},
				};
				grid.Children.Add(quantityLabel);

				Label costsLabel = new();
				Grid.SetRow(costsLabel, 1);
				Grid.SetColumn(costsLabel, 3);
				costsLabel.Style = (Style)GetResource("Style.Core.Label.Primary");
				costsLabel.SetValue(Label.TextColorProperty, GetResource("Green"));
				// C3 uses the current culture's currency with three decimals, e.g. 12.5 becomes
				// "$12.500" under en-US.
				costsLabel.SetBinding(Label.TextProperty, new Binding(nameof(Calculation3dEnhanced.TotalCosts), stringFormat: "{0:C3}"));
				grid.Children.Add(costsLabel);

				return grid;
			}

			/// <summary>
			/// Looks in the root dictionary first and then the application resources. A missing key
			/// throws KeyNotFoundException instead of returning null, so the failure surfaces when
			/// the item is built.
			/// </summary>
			object GetResource(string key)
			{
				if (root is ResourceDictionary rootResources && rootResources.TryGetValue(key, out object value))
				{
					return value;
				}
				if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				{
					return value;
				}
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}
