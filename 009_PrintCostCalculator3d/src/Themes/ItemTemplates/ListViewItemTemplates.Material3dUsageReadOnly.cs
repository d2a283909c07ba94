/*
 * Builds a list row template for a material usage entry. Each row shows a disabled check box that
 * mirrors the row's selection, a color swatch, the material and manufacturer names, and the
 * material's share as both a progress bar and a percentage entry. The DataTemplate factory creates
 * a new Grid for every row. Styles and the color converter are looked up by key through
 * FindResource, which checks this class before the application's resources.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Buttons; // https://help.syncfusion.com/cr/maui/Syncfusion.Maui.Buttons.html



using TelmeNia.Print3d.SQLite;



using Syncfusion.Maui.Inputs; // http://help.syncfusion.com/cr/MAUI/Syncfusion.Maui.Inputs.html
using Syncfusion.Maui.ListView;

public partial class ListViewItemTemplates
{
	internal DataTemplate CreateMaterialUsageItemTemplate()
	{
		return new DataTemplate(() =>
		{
			Grid grid = new()
			{
				StyleId = "Grid",
				Padding = new Thickness(16, 12),
				ColumnSpacing = 16,
				RowSpacing = 2,
				ColumnDefinitions =
				{
					new ColumnDefinition(new GridLength(32)),
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
					new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
					new ColumnDefinition(GridLength.Star),
				},
			};

			// Selection state of the surrounding list item
			SfCheckBox checkBox = new()
			{
				IsEnabled = false,
			};
			// Binds to IsSelected on the nearest ListViewItem ancestor (level 1); because the box
			// is disabled, it only reflects selection.
			checkBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding(
				"IsSelected",
				BindingMode.TwoWay,
				source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem), 1)));
			// No column is set, so the check box stays in column 0, which is 32 units wide.
			grid.Children.Add(checkBox);

			// Material color
			Border colorBorder = new()
			{
				HorizontalOptions = LayoutOptions.Center,
				Style = FindResource("Style.Core.Border.Circle") as Style,
				WidthRequest = 48,
				HeightRequest = 48,
				Margin = new Thickness(4),
			};
			// The ColorCode string is converted by StringToColorConverter; if that key is missing,
			// the converter is null.
			colorBorder.SetBinding(VisualElement.BackgroundProperty, new Binding(
				"Material.ColorCode",
				converter: FindResource("StringToColorConverter") as IValueConverter));
			Grid.SetColumn(colorBorder, 1);
			grid.Children.Add(colorBorder);

			// Material and manufacturer name
			Span nameSpan = new()
			{
				FontAttributes = FontAttributes.Bold,
			};
			nameSpan.SetBinding(Span.TextProperty, new Binding("Material.Name"));
			Span manufacturerSpan = new();
			manufacturerSpan.SetBinding(Span.TextProperty, new Binding("Material.Manufacturer.Name"));
			// The "\r\n" span puts the manufacturer on a second line under the bold material name.
			Label nameLabel = new()
			{
				Margin = new Thickness(4, 8),
				Style = FindResource("Style.Core.Label.Default") as Style,
				FormattedText = new FormattedString
				{
					Spans =
					{
						nameSpan,
						new Span { Text = "\r\n" },
						manufacturerSpan,
					},
				},
			};
			Grid.SetColumn(nameLabel, 2);
			grid.Children.Add(nameLabel);

			// Share of the material
			ProgressBar progressBar = new();
			// The progress bar and the entry share PercentageValue as a fraction from 0 to 1; for
			// example, 0.25 fills a quarter of the bar.
			progressBar.SetBinding(ProgressBar.ProgressProperty, new Binding("PercentageValue"));
			Grid.SetColumn(progressBar, 3);
			grid.Children.Add(progressBar);

			SfNumericEntry percentageEntry = new()
			{
				Minimum = 0.001,
				Maximum = 1,
				Style = FindResource("Style.Syncfusion.SfNumericEntry.Percent") as Style,
			};
			percentageEntry.SetBinding(SfNumericEntry.ValueProperty, new Binding("PercentageValue"));
			Grid.SetColumn(percentageEntry, 4);
			grid.Children.Add(percentageEntry);

			return grid;
		});
	}

	object FindResource(string key)
	{
		// Keys defined in this class win over application-level keys with the same name.
		if (TryGetValue(key, out object value))
			return value;
		if (Application.Current?.Resources.TryGetValue(key, out value) == true)
			return value;
		// A missing key gives null, so the callers' "as" casts leave the style or converter unset.
		return null;
	}
}
