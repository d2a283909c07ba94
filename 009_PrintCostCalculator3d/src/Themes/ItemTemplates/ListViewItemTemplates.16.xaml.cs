/*
 * Registers a code-built list item template in this resource dictionary under a string key, next
 * to whatever the XAML part defines. Each time the list realizes an item, the template's factory
 * builds a fresh two-column grid. Labels in the grid bind to the item's name, to nested file and
 * printer fields, and to its materials and items collections.
 */
using TelmeNia.Print3d.SQLite;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

[XamlCompilation (XamlCompilationOptions.Compile)]
public partial class ListViewItemTemplates : ResourceDictionary
{
	public ListViewItemTemplates()
	{
		InitializeComponent();
		// InitializeComponent loads the XAML resources first, and then this template is added
		// under the key that list views look up.
		Add("Print3dInfoItemTemplate", CreatePrint3dInfoTemplate());
	}

	/// <summary>
	/// The lambda runs once per realized item, so no two rows share controls.
	/// </summary>
	static DataTemplate CreatePrint3dInfoTemplate() => new(() =>
	{
		Grid grid = new()
		{
			Padding = 8,
			ColumnSpacing = 8,
			RowSpacing = 4,
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto),
			},
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
			},
		};

		Label name = new() { FontAttributes = FontAttributes.Bold };
		name.SetBinding(Label.TextProperty, nameof(Print3dInfo.Name));
		grid.Add(name, 0, 0);

		Label quantity = new() { HorizontalTextAlignment = TextAlignment.End };
		// On this dotted path, a null FileUsage simply leaves the label empty.
		quantity.SetBinding(Label.TextProperty, "FileUsage.Quantity");
		grid.Add(quantity, 1, 0);

		Label fileName = new();
		fileName.SetBinding(Label.TextProperty, "FileUsage.File.Name");
		grid.Add(fileName, 0, 1);

		Label printer = new() { HorizontalTextAlignment = TextAlignment.End };
		printer.SetBinding(Label.TextProperty, "Printer.Name");
		grid.Add(printer, 1, 1);

		Label printTime = new();
		printTime.SetBinding(Label.TextProperty, "FileUsage.File.PrintTime");
		grid.Add(printTime, 0, 2);

		Label volume = new() { HorizontalTextAlignment = TextAlignment.End };
		volume.SetBinding(Label.TextProperty, "FileUsage.File.Volume");
		grid.Add(volume, 1, 2);

		VerticalStackLayout materials = new();
		materials.SetBinding(BindableLayout.ItemsSourceProperty, nameof(Print3dInfo.Materials));
		grid.Add(materials, 0, 3);
		// Grid.Add sets only the column and the row, so the span across both columns is set
		// separately afterwards.
		Grid.SetColumnSpan(materials, 2);

		VerticalStackLayout items = new();
		items.SetBinding(BindableLayout.ItemsSourceProperty, nameof(Print3dInfo.Items));
		grid.Add(items, 0, 4);
		Grid.SetColumnSpan(items, 2);

		return grid;
	});
}
