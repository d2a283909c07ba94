/*
 * Builds the list-item template for Material3dType rows. Each row is a two-column grid: a label
 * showing "Material (Polymer)" fills the star-width column, and the Family label sits in the
 * auto-width column. Styles are looked up by key, first in this dictionary and then in the
 * application resources.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using TelmeNia.Print3d.SQLite;
namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{

	/// <summary>
	/// Each read of this property creates a new DataTemplate, and its factory builds a fresh grid
	/// for every item.
	/// </summary>
	DataTemplate Material3dTypeTemplate => new(() =>
	{
		Grid grid = new()
		{
			StyleId = "Grid",
			Padding = new Thickness(16, 12),
			ColumnSpacing = 16,
			RowSpacing = 2,
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto),
			},
		};
		// Each item gets its own name scope, so "Grid" resolves within that row only.
		NameScope nameScope = new();
		NameScope.SetNameScope(grid, nameScope);
		((INameScope)nameScope).RegisterName("Grid", grid);

		FormattedString formattedText = new();
		Span materialSpan = new();
		materialSpan.SetBinding(Span.TextProperty, new Binding(nameof(Material3dType.Material)));
		formattedText.Spans.Add(materialSpan);
		formattedText.Spans.Add(new Span { Text = " (" });
		Span polymerSpan = new();
		polymerSpan.SetBinding(Span.TextProperty, new Binding(nameof(Material3dType.Polymer)));
		formattedText.Spans.Add(polymerSpan);
		formattedText.Spans.Add(new Span { Text = ")" });

		Label materialLabel = new()
		{
			VerticalTextAlignment = TextAlignment.Center,
			Style = GetStyle("Style.Core.Label.Default"),
			FormattedText = formattedText,
		};
		grid.Add(materialLabel);

		Label familyLabel = new()
		{
			Style = GetStyle("Style.Core.Label.Primary"),
		};
		familyLabel.SetBinding(Label.TextProperty, new Binding(nameof(Material3dType.Family)));
		// This goes in column 1, which is auto-sized to fit the family text. The material label
		// defaults to column 0.
		grid.Add(familyLabel, 1);

		return grid;
	});

	/// <summary>
	/// Returns null when neither dictionary has the key or the value isn't a Style, so the label
	/// keeps its default styling.
	/// </summary>
	Style GetStyle(string key) =>
		(TryGetValue(key, out object value) || Application.Current?.Resources.TryGetValue(key, out value) == true)
			? value as Style
			: null;
}
