/*
 * Builds a three-column MAUI grid row for a 3D printer list item, styled by key through FindStyle:
 * a nozzle icon, then the bound printer name with its manufacturer's name in parentheses, then the
 * bound printer type.
 */
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
namespace PrintCostCalculator3d.Themes.ItemTemplates
{
	public partial class ListViewItemTemplates : ResourceDictionary
	{
		Grid CreatePrinter3dListItem()
		{
			// Auto, Star, Auto columns give the icon and the type their content width, and the
			// name fills the remaining space between them.
			Grid grid = new()
			{
				StyleId = "Grid",
				Padding = new Thickness(8, 6),
				ColumnSpacing = 8,
				ColumnDefinitions =
				{
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Auto),
				},
			};

			Label icon = new()
			{
				Text = MaterialIcons.Printer3dNozzleOutline,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start,
				Style = FindStyle("Style.Core.Label.Icon.MaterialDesign"),
				FontSize = 12,
			};
			// No column is set here, so the icon stays in the default column 0.
			grid.Children.Add(icon);

			Span nameSpan = new();
			nameSpan.SetBinding(Span.TextProperty, new Binding("Name", BindingMode.OneWay));
			Span manufacturerSpan = new();
			manufacturerSpan.SetBinding(Span.TextProperty, new Binding("Manufacturer.Name"));
			FormattedString formattedName = new();
			formattedName.Spans.Add(nameSpan);
			// The literal spans wrap the manufacturer, so a row reads as "Name (Manufacturer)".
			formattedName.Spans.Add(new Span { Text = " (" });
			formattedName.Spans.Add(manufacturerSpan);
			formattedName.Spans.Add(new Span { Text = ")" });

			Label name = new()
			{
				VerticalTextAlignment = TextAlignment.Center,
				Style = FindStyle("Style.Core.Label.Default"),
				FormattedText = formattedName,
			};
			Grid.SetColumn(name, 1);
			grid.Children.Add(name);

			Label type = new()
			{
				VerticalTextAlignment = TextAlignment.Center,
				Style = FindStyle("Style.Core.Label.Small"),
			};
			Grid.SetColumn(type, 2);
			type.SetBinding(Label.TextProperty, new Binding("Type"));
			grid.Children.Add(type);

			return grid;
		}
	}
}
