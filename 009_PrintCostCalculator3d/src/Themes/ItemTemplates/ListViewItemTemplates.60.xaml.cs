/*
 * Builds in code the layout for one file entry in a list. A thumbnail sits on the left and spans
 * three rows. To its right are the file name, the estimated print time and the last-modified date,
 * each bound to a property of the item. The constructor loads the XAML half of the dictionary.
 * Every style and converter lookup goes through FindResource, which checks this dictionary before
 * the application's resources. Column width, image height and icon size depend on the device
 * idiom.
 */
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui.Controls.Internals;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{	
	public ListViewItemTemplates()
	{
		global::Microsoft.Maui.Controls.Xaml.Extensions.LoadFromXaml(this, typeof(ListViewItemTemplates));
	}

	/// <summary>
	/// Each call builds a new, unshared control tree, so nothing here is reused between calls.
	/// </summary>
	object LoadKlipperFileTemplate()
	{
		Grid grid = new()
		{
			Padding = new Thickness(16, 12),
			ColumnSpacing = 16,
			RowSpacing = 2,
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
			},
			ColumnDefinitions =
			{
				new ColumnDefinition(new GridLength(DeviceInfo.Idiom == DeviceIdiom.Tablet ? 122 : 72)),
				new ColumnDefinition(),
			},
		};
		// Gives the grid its own name scope and registers it as "grid", so name lookups inside
		// this tree find it.
		NameScope nameScope = new();
		NameScope.SetNameScope(grid, nameScope);
		((INameScope)nameScope).RegisterName("grid", grid);
		if (grid.StyleId == null)
			grid.StyleId = "grid";

		// Thumbnail
		Style imageStyle = new(typeof(Image));
		imageStyle.Setters.Add(new Setter
		{
			Property = Image.SourceProperty,
			Value = new Binding("Image", converter: FindResource<IValueConverter>("ByteArrayToImageConverter")),
		});
		Image image = new()
		{
			HeightRequest = DeviceInfo.Idiom == DeviceIdiom.Desktop || DeviceInfo.Idiom == DeviceIdiom.Tablet ? 80 : 60,
			Margin = new Thickness(3.5, 1.5, 0, 0),
			Aspect = Aspect.AspectFill,
			Style = imageStyle,
		};
		// Spanning all three rows keeps the thumbnail level with the name, time and date.
		Grid.SetRowSpan(image, 3);
		grid.Children.Add(image);

		// File name
		Label nameLabel = new()
		{
			LineBreakMode = LineBreakMode.WordWrap,
			Style = FindResource<Style>("Style.Core.Label.Default"),
		};
		nameLabel.SetBinding(Label.TextProperty, new Binding("FileName"));
		Grid.SetColumn(nameLabel, 1);
		grid.Children.Add(nameLabel);

		// Estimated print time
		Label printTimeLabel = CreateIconLabel(MaterialIcons.AvTimer,
			new Binding("Meta.EstimatedPrintTime", converter: FindResource<IValueConverter>("UnixDoubleHoursToTimeSpanConverter")));
		Grid.SetColumn(printTimeLabel, 1);
		Grid.SetRow(printTimeLabel, 1);
		grid.Children.Add(printTimeLabel);

		// Last modified
		Label modifiedLabel = CreateIconLabel(MaterialIcons.CalendarClock,
			new Binding("Modified", converter: FindResource<IValueConverter>("UnixDateToDateTimeConverter")));
		Grid.SetColumn(modifiedLabel, 1);
		Grid.SetRow(modifiedLabel, 2);
		grid.Children.Add(modifiedLabel);

		return grid;
	}

	/// <summary>
	/// The label reads icon, space, value, such as a timer glyph followed by the converted time.
	/// Only the value span is bound, so the icon text stays fixed.
	/// </summary>
	Label CreateIconLabel(string icon, Binding valueBinding)
	{
		Label label = new()
		{
			Style = FindResource<Style>("Style.Core.Label.Small"),
			LineBreakMode = LineBreakMode.NoWrap,
		};
		Span iconSpan = new()
		{
			Text = icon,
			Style = FindResource<Style>("Style.Core.Span.Icon.MaterialDesign"),
			FontSize = DeviceInfo.Idiom == DeviceIdiom.Tablet ? 14 : 10,
		};
		Span valueSpan = new();
		valueSpan.SetBinding(Span.TextProperty, valueBinding);

		FormattedString formattedText = new();
		formattedText.Spans.Add(iconSpan);
		formattedText.Spans.Add(new Span { Text = " " });
		formattedText.Spans.Add(valueSpan);
		label.FormattedText = formattedText;
		return label;
	}

	/// <summary>
	/// Returns null when the key is missing from both dictionaries or holds a value of another
	/// type. Callers pass that null straight into styles and bindings.
	/// </summary>
	T? FindResource<T>(string key) where T : class
	{
		if (TryGetValue(key, out object? value) && value is T local)
			return local;
		if (Application.Current?.Resources.TryGetValue(key, out value) == true && value is T global)
			return global;
		return null;
	}
}
