/*
 * Builds in code the visual tree for one work-step row of a CollectionView: a SwipeView around a
 * two-row grid that shows the item's name, its category and type, and a bordered price per
 * calculation type. Edit and delete commands are bound through a relative source to the nearest
 * ancestor CollectionView's binding context, with the row's own item as the parameter, and are
 * offered both as swipe items and as a context flyout on the grid. Static values come from
 * FindResource, which searches parentValues in order, then application resources, and throws when
 * a key is missing.
 */
using System.Collections.Generic;
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class CollectionViewItemTemplates
{
	private sealed partial class WorkstepRowTemplate
	{
		/// <summary>
		/// Returns the SwipeView root; every call creates a new, unshared tree, so each row gets
		/// its own controls and bindings.
		/// </summary>
		internal object LoadDataTemplate()
		{
			var hSwipeItem = new SwipeItem();
			var hFontImageSource = new FontImageSource();
			var hSwipeItem2 = new SwipeItem();
			var hFontImageSource2 = new FontImageSource();
			var hMenuFlyoutItem = new MenuFlyoutItem();
			var hFontImageSource3 = new FontImageSource();
			var hMenuFlyoutItem2 = new MenuFlyoutItem();
			var hFontImageSource4 = new FontImageSource();
			var hMenuFlyout = new MenuFlyout();
			var hLabel = new Label();
			var hSpan = new Span();
			var hSpan2 = new Span();
			var hSpan3 = new Span();
			var hFormattedString = new FormattedString();
			var hLabel2 = new Label();
			var hSpan4 = new Span();
			var hSpan5 = new Span();
			var hSpan6 = new Span();
			var hFormattedString2 = new FormattedString();
			var hLabel3 = new Label();
			var hBorder = new Border();
			var hGrid = new Grid();
			var hSwipeView = new SwipeView();

			// The name scope is attached to the root so that the name "Grid" resolves within this
			// row only, and not against other rows built from the same template.
			var nameScope = new NameScope();
			NameScope.SetNameScope(hSwipeView, nameScope);
			((INameScope)nameScope).RegisterName("Grid", hGrid);
			// Fills StyleId with the registered name only when it is unset, so an existing StyleId
			// is kept.
			if (hGrid.StyleId is null)
				hGrid.StyleId = "Grid";

			hSwipeItem.SetValue(MenuItem.TextProperty, Strings.Delete);
			// A plain "DeleteItemCommand" path would resolve against the row item; the
			// FindAncestor source reaches the CollectionView, whose BindingContext holds the
			// command.
			hSwipeItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.DeleteItemCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
			// The path "." passes the whole row item to the command.
			hSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
			// FindResource throws KeyNotFoundException for an unknown key, so a missing "Red"
			// resource stops the template from loading.
			hSwipeItem.SetValue(SwipeItem.BackgroundColorProperty, FindResource("Red"));
			hFontImageSource.SetValue(FontImageSource.FontFamilyProperty, FindResource("MaterialDesignIcons"));
			hFontImageSource.SetValue(FontImageSource.GlyphProperty, MaterialIcons.DeleteOutline);
			hFontImageSource.SetValue(FontImageSource.ColorProperty, FindResource("White"));
			hFontImageSource.SetValue(FontImageSource.SizeProperty, FindResource("DefaultIconSize"));
			hSwipeItem.SetValue(MenuItem.IconImageSourceProperty, hFontImageSource);
			// Delete is placed in LeftItems and edit in RightItems, so each action sits on the
			// opposite side of the row.
			hSwipeView.LeftItems.Add(hSwipeItem);

			hSwipeItem2.SetValue(MenuItem.TextProperty, Strings.Edit);
			hSwipeItem2.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.EditItemCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
			hSwipeItem2.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
			hSwipeItem2.SetValue(SwipeItem.BackgroundColorProperty, FindResource("Green"));
			hFontImageSource2.SetValue(FontImageSource.FontFamilyProperty, FindResource("MaterialDesignIcons"));
			hFontImageSource2.SetValue(FontImageSource.GlyphProperty, MaterialIcons.PencilOutline);
			hFontImageSource2.SetValue(FontImageSource.ColorProperty, FindResource("White"));
			hFontImageSource2.SetValue(FontImageSource.SizeProperty, FindResource("DefaultIconSize"));
			hSwipeItem2.SetValue(MenuItem.IconImageSourceProperty, hFontImageSource2);
			hSwipeView.RightItems.Add(hSwipeItem2);

			// A Thickness of (16, 12) means 16 on the left and right and 12 on the top and bottom.
			hGrid.SetValue(Microsoft.Maui.Controls.Layout.PaddingProperty, new Thickness(16, 12));
			hGrid.SetValue(Grid.ColumnSpacingProperty, 16d);
			hGrid.SetValue(Grid.RowSpacingProperty, 2d);
			hGrid.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto)));
			// The rows split the leftover height 2:1; with 62 units of height and 2 of row
			// spacing, row 0 gets 40 and row 1 gets 20.
			hGrid.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollection(new RowDefinition(new GridLength(2d, GridUnitType.Star)), new RowDefinition(GridLength.Star)));

			hMenuFlyoutItem.SetValue(MenuItem.TextProperty, Strings.Edit);
			hMenuFlyoutItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.EditItemCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
			hMenuFlyoutItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
			hFontImageSource3.SetValue(FontImageSource.FontFamilyProperty, FindResource("MaterialDesignIcons"));
			hFontImageSource3.SetValue(FontImageSource.GlyphProperty, MaterialIcons.PencilOutline);
			// Unlike the swipe icons, which are fixed to "White", the flyout icons use a dynamic
			// resource, so they follow later changes to "PrimaryColor".
			hFontImageSource3.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
			hFontImageSource3.SetValue(FontImageSource.SizeProperty, FindResource("DefaultIconSize"));
			hMenuFlyoutItem.SetValue(MenuItem.IconImageSourceProperty, hFontImageSource3);
			hMenuFlyout.Add(hMenuFlyoutItem);

			hMenuFlyoutItem2.SetValue(MenuItem.TextProperty, Strings.Delete);
			hMenuFlyoutItem2.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.DeleteItemCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
			hMenuFlyoutItem2.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
			hFontImageSource4.SetValue(FontImageSource.FontFamilyProperty, FindResource("MaterialDesignIcons"));
			hFontImageSource4.SetValue(FontImageSource.GlyphProperty, MaterialIcons.DeleteOutline);
			hFontImageSource4.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
			hFontImageSource4.SetValue(FontImageSource.SizeProperty, FindResource("DefaultIconSize"));
			hMenuFlyoutItem2.SetValue(MenuItem.IconImageSourceProperty, hFontImageSource4);
			hMenuFlyout.Add(hMenuFlyoutItem2);
			hGrid.SetValue(FlyoutBase.ContextFlyoutProperty, hMenuFlyout);

			// With no Row or Column set, the name label stays in row 0 and column 0, the star
			// column.
			hLabel.SetValue(View.MarginProperty, new Thickness(16, 2));
			hLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Medium"));
			hLabel.SetBinding(Label.TextProperty, new Binding("Name"));
			hLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
			hGrid.Children.Add(hLabel);

			hLabel2.SetValue(Grid.RowProperty, 1);
			hLabel2.SetValue(View.MarginProperty, new Thickness(16, 2));
			hLabel2.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
			hLabel2.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Start);
			hLabel2.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Small"));
			// The label also receives FormattedText below, which builds "Category, Type" with the
			// category in bold.
			hLabel2.SetBinding(Label.TextProperty, new Binding("Category.Name"));
			hSpan.SetBinding(Span.TextProperty, new Binding("Category.Name"));
			hSpan.SetValue(Span.FontAttributesProperty, FontAttributes.Bold);
			hFormattedString.Spans.Add(hSpan);
			hSpan2.SetValue(Span.TextProperty, ", ");
			hFormattedString.Spans.Add(hSpan2);
			hSpan3.SetBinding(Span.TextProperty, new Binding("Type"));
			hFormattedString.Spans.Add(hSpan3);
			hLabel2.SetValue(Label.FormattedTextProperty, hFormattedString);
			hGrid.Children.Add(hLabel2);

			hBorder.SetValue(View.MarginProperty, new Thickness(4));
			// Column 1 is Auto-sized and the border spans both rows, so its width of at least 150
			// is taken away from the text column.
			hBorder.SetValue(Grid.ColumnProperty, 1);
			hBorder.SetValue(Grid.RowSpanProperty, 2);
			hBorder.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Border.Expander"));
			hBorder.SetValue(VisualElement.MinimumWidthRequestProperty, 150d);
			hLabel3.SetValue(View.MarginProperty, new Thickness(4, 8));
			hLabel3.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
			hLabel3.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
			hLabel3.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));
			// "{0:C}" formats the price as currency using the current culture, so 12.5 shows as
			// "$12.50" under en-US.
			hSpan4.SetBinding(Span.TextProperty, new Binding("Price", stringFormat: "{0:C}"));
			hSpan4.SetValue(Span.TextColorProperty, FindResource("Green"));
			hFormattedString2.Spans.Add(hSpan4);
			hSpan5.SetValue(Span.TextProperty, " / ");
			hFormattedString2.Spans.Add(hSpan5);
			hSpan6.SetBinding(Span.TextProperty, new Binding("CalculationType"));
			hFormattedString2.Spans.Add(hSpan6);
			hLabel3.SetValue(Label.FormattedTextProperty, hFormattedString2);
			hBorder.SetValue(Border.ContentProperty, hLabel3);
			hGrid.Children.Add(hBorder);
			// The grid becomes the swipe view's content only after all of its children have been
			// added.
			hSwipeView.SetValue(ContentView.ContentProperty, hGrid);
			return hSwipeView;
		}

		private object FindResource(string key)
		{
			// The first match wins, so a key defined in an earlier entry of parentValues hides the
			// same key further along or in the application.
			foreach (var parent in parentValues)
			{
				object? value;
				// An entry that is itself a ResourceDictionary is searched directly, without
				// wrapping it in an element.
				if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out value))
					return value;
				// An element's own Resources (created empty on first read when it has none).
				if (parent is VisualElement element && element.Resources.TryGetValue(key, out value))
					return value;
			}
			// Application resources are the last place searched, and are skipped when there is no
			// current Application.
			if (Application.Current is not null && Application.Current.Resources.TryGetValue(key, out var appValue))
				return appValue;
			// The exception message includes the key so that a missing resource can be found
			// quickly.
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}
	}
}
