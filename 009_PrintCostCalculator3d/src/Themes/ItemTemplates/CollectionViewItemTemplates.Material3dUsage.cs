/*
 * Builds in code the row view for one material-usage item of a collection view and returns its
 * root, a swipe view wrapping a four-column grid. The grid shows a circular color swatch, the
 * material and manufacturer names, and a progress bar and numeric entry that both bind to
 * PercentageValue. Deleting is offered twice, as a left swipe item and as a context flyout on the
 * grid, and both invoke the enclosing CollectionView's DeleteItemFromListCommand with the row's
 * data item. Every static resource is resolved through GetTemplateResource.
 */
using System.Collections.Generic;
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.Inputs;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class CollectionViewItemTemplates : ResourceDictionary
{
	private object LoadMaterialUsageItemTemplate()
	{
		SwipeView swipeView = new();
		Grid grid = new();

		// The name scope is attached to the swipe view root, so the name "Grid" is registered only
		// within this row's tree.
		global::Microsoft.Maui.Controls.Internals.NameScope nameScope = new();
		global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(swipeView, nameScope);
		((global::Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("Grid", grid);
		// StyleId is filled with the registered name only when nothing has set it yet.
		if (grid.StyleId == null)
		{
			grid.StyleId = "Grid";
		}

		SwipeItem deleteSwipeItem = new();
		deleteSwipeItem.SetValue(MenuItem.TextProperty, Strings.Delete);
		// FindAncestor walks up to the CollectionView so the command comes from the list's binding
		// context rather than the row item, while the "." binding passes the row item itself as
		// the parameter.
		deleteSwipeItem.SetBinding(MenuItem.CommandProperty, new Binding(
			"BindingContext.DeleteItemFromListCommand",
			source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
		deleteSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
		deleteSwipeItem.SetValue(SwipeItem.BackgroundColorProperty, GetTemplateResource("Red"));

		FontImageSource swipeIcon = new();
		swipeIcon.SetValue(FontImageSource.FontFamilyProperty, GetTemplateResource("MaterialDesignIcons"));
		swipeIcon.SetValue(FontImageSource.GlyphProperty, MaterialIcons.DeleteOutline);
		swipeIcon.SetValue(FontImageSource.ColorProperty, GetTemplateResource("White"));
		// The cast throws InvalidCastException unless the resource is stored as a double.
		swipeIcon.SetValue(FontImageSource.SizeProperty, (double)GetTemplateResource("DefaultIconSize"));
		deleteSwipeItem.SetValue(MenuItem.IconImageSourceProperty, swipeIcon);
		swipeView.LeftItems.Add(deleteSwipeItem);

		grid.Padding = new Thickness(16, 12);
		grid.ColumnSpacing = 16;
		grid.RowSpacing = 2;
		// After the Auto swatch column, leftover width splits 2:2:1, so 500 units gives 200, 200
		// and 100.
		grid.ColumnDefinitions = new ColumnDefinitionCollection(
			new ColumnDefinition(GridLength.Auto),
			new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
			new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
			new ColumnDefinition(GridLength.Star));

		MenuFlyoutItem deleteMenuItem = new();
		deleteMenuItem.SetValue(MenuItem.TextProperty, Strings.Delete);
		deleteMenuItem.SetBinding(MenuItem.CommandProperty, new Binding(
			"BindingContext.DeleteItemFromListCommand",
			source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
		deleteMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

		FontImageSource menuIcon = new();
		menuIcon.SetValue(FontImageSource.FontFamilyProperty, GetTemplateResource("MaterialDesignIcons"));
		menuIcon.SetValue(FontImageSource.GlyphProperty, MaterialIcons.DeleteOutline);
		// A dynamic resource keeps the flyout icon color following later PrimaryColor changes,
		// whereas the swipe icon's colors are read once when the row is built.
		menuIcon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
		menuIcon.SetValue(FontImageSource.SizeProperty, (double)GetTemplateResource("DefaultIconSize"));
		deleteMenuItem.SetValue(MenuItem.IconImageSourceProperty, menuIcon);

		MenuFlyout menuFlyout = new();
		menuFlyout.Add(deleteMenuItem);
		FlyoutBase.SetContextFlyout(grid, menuFlyout);

		Border colorBorder = new();
		colorBorder.HorizontalOptions = LayoutOptions.Center;
		// The color code string passes through the converter before it becomes the swatch
		// background.
		colorBorder.SetBinding(VisualElement.BackgroundProperty, new Binding(
			"Material.ColorCode",
			converter: (IValueConverter)GetTemplateResource("StringToColorConverter")));
		colorBorder.SetValue(VisualElement.StyleProperty, GetTemplateResource("Style.Core.Border.Circle"));
		colorBorder.WidthRequest = 48;
		colorBorder.HeightRequest = 48;
		colorBorder.Margin = new Thickness(4);
		grid.Children.Add(colorBorder);

		Label nameLabel = new();
		Grid.SetColumn(nameLabel, 1);
		nameLabel.Margin = new Thickness(4, 8);
		nameLabel.SetValue(VisualElement.StyleProperty, GetTemplateResource("Style.Core.Label.Default"));

		FormattedString formattedName = new();
		Span materialNameSpan = new();
		materialNameSpan.SetBinding(Span.TextProperty, new Binding("Material.Name"));
		materialNameSpan.FontAttributes = FontAttributes.Bold;
		formattedName.Spans.Add(materialNameSpan);
		Span lineBreakSpan = new();
		// The line break span puts the manufacturer name on a second line under the bold material
		// name.
		lineBreakSpan.Text = "\r\n";
		formattedName.Spans.Add(lineBreakSpan);
		Span manufacturerSpan = new();
		manufacturerSpan.SetBinding(Span.TextProperty, new Binding("Material.Manufacturer.Name"));
		formattedName.Spans.Add(manufacturerSpan);
		nameLabel.FormattedText = formattedName;
		grid.Children.Add(nameLabel);

		ProgressBar percentageBar = new();
		Grid.SetColumn(percentageBar, 2);
		percentageBar.SetBinding(ProgressBar.ProgressProperty, new Binding("PercentageValue"));
		grid.Children.Add(percentageBar);

		SfNumericEntry percentageEntry = new();
		Grid.SetColumn(percentageEntry, 3);
		percentageEntry.SetBinding(SfNumericEntry.ValueProperty, new Binding("PercentageValue"));
		// The entry accepts 0.001 to 1.0, the same fraction scale the progress bar uses for the
		// shared PercentageValue.
		percentageEntry.SetValue(SfNumericEntry.MinimumProperty, 0.001);
		percentageEntry.SetValue(SfNumericEntry.MaximumProperty, 1.0);
		percentageEntry.SetValue(VisualElement.StyleProperty, GetTemplateResource("Style.Syncfusion.SfNumericEntry.Percent"));
		grid.Children.Add(percentageEntry);

		swipeView.Content = grid;
		return swipeView;
	}

	private object GetTemplateResource(string key)
	{
		// The lookup searches this dictionary before the application resources, so a local key
		// shadows an application-wide one.
		if (TryGetValue(key, out object value))
		{
			return value;
		}
		// With no current application, the null-conditional result is not true, so the lookup
		// falls through to the exception.
		if (Application.Current?.Resources.TryGetValue(key, out value) == true)
		{
			return value;
		}
		throw new KeyNotFoundException($"StaticResource not found for key {key}");
	}
}
