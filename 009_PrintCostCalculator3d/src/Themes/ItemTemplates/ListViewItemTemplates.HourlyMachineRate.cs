/*
 * Builds, in code, the list item view for an hourly machine rate entry. The view is a three-column
 * grid: a check box that mirrors selection, the name above a line with the machine hours, and the
 * computed rate as currency on the right. Styles and colors are looked up in this dictionary
 * first, then in the application's resources. The item's binding context must supply Name,
 * MachineHours and CalcMachineHourRate.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;
using PrintCostCalculator3d.Resources.Localization;

public partial class ListViewItemTemplates : ResourceDictionary
{
	private object LoadHourlyMachineRateTemplate()
	{
		Grid grid = new()
		{
			Padding = new Thickness(16, 12),
			ColumnSpacing = 16,
			RowSpacing = 2,
			ColumnDefinitions =
			{
				new ColumnDefinition(32),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto),
			},
			RowDefinitions =
			{
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Star),
			},
		};
		// Each built grid gets its own name scope and registers itself under "Grid", so the name
		// resolves within that item.
		NameScope nameScope = new();
		NameScope.SetNameScope(grid, nameScope);
		((INameScope)nameScope).RegisterName("Grid", grid);
		// An existing StyleId is kept; only a missing one is filled in.
		if (grid.StyleId == null)
		{
			grid.StyleId = "Grid";
		}

		SfCheckBox checkBox = new();
		Grid.SetRowSpan(checkBox, 2);
		// The box cannot be tapped; its checked state comes from IsSelected on the nearest
		// ListViewItem ancestor.
		checkBox.IsEnabled = false;
		checkBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding(
			"IsSelected",
			BindingMode.TwoWay,
			source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem), 1)));
		grid.Children.Add(checkBox);

		Label nameLabel = new();
		Grid.SetColumn(nameLabel, 1);
		nameLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Style.Core.Label.Default"));
		nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
		grid.Children.Add(nameLabel);

		Label hoursLabel = new();
		Grid.SetRow(hoursLabel, 1);
		Grid.SetColumn(hoursLabel, 1);
		hoursLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Style.Core.Label.Small"));
		Span hoursSpan = new();
		hoursSpan.SetBinding(Span.TextProperty, new Binding("MachineHours"));
		FormattedString formattedHours = new();
		formattedHours.Spans.Add(hoursSpan);
		// With MachineHours 12 the label reads "12 " followed by the localized hours word.
		formattedHours.Spans.Add(new Span { Text = " " });
		formattedHours.Spans.Add(new Span { Text = Strings.Hours });
		hoursLabel.FormattedText = formattedHours;
		grid.Children.Add(hoursLabel);

		Label rateLabel = new();
		Grid.SetRowSpan(rateLabel, 2);
		Grid.SetColumn(rateLabel, 2);
		rateLabel.VerticalTextAlignment = TextAlignment.Center;
		rateLabel.HorizontalTextAlignment = TextAlignment.Center;
		rateLabel.SetValue(Label.TextColorProperty, FindTemplateResource("Green"));
		rateLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Style.Core.Label.Primary"));
		// C2 uses the current culture's currency with two decimals, so 1.5 shows as $1.50 under
		// en-US.
		rateLabel.SetBinding(Label.TextProperty, new Binding("CalcMachineHourRate", stringFormat: "{0:C2}"));
		grid.Children.Add(rateLabel);

		return grid;
	}

	private object FindTemplateResource(string key)
	{
		// A key in this dictionary wins over an application entry with the same key.
		if (TryGetValue(key, out object value))
		{
			return value;
		}
		if (Application.Current?.Resources.TryGetValue(key, out value) == true)
		{
			return value;
		}
		// A key found in neither dictionary yields null, which is then assigned as the property
		// value.
		return null;
	}
}
