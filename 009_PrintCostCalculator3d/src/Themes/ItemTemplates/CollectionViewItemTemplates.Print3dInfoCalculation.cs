/*
 * Builds, in code, the visual tree for one row in a list of print calculation entries: a SwipeView
 * that wraps a six-column Grid. LoadDataTemplate creates every control and binds it to the row's
 * data context through the Name, FileUsage, Printer, Materials and Items paths. Styles, colours,
 * converters and templates come from FindResource, which checks root first, then application
 * resources, and throws when neither has the key. Edit and delete appear twice, as swipe items and
 * as a context menu. Both bind their commands to the nearest CollectionView ancestor's
 * BindingContext and pass the row item as the parameter.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates {
	using System.Collections.Generic;
	using Microsoft.Maui;
	using Microsoft.Maui.Controls;
	using Microsoft.Maui.Controls.Internals;
	using PrintCostCalculator3d.Resources.Localization;
	using TelmeNia.Shared.FontIcons;

	public partial class CollectionViewItemTemplates : ResourceDictionary {

		private sealed partial class Print3dInfoCalculationRowTemplate {

			/// <summary>
			/// Each call builds a fresh, independent SwipeView tree, so rows share only the
			/// looked-up resource objects. FindResource throws on a missing key, so one absent
			/// style or colour makes the whole row fail to build.
			/// </summary>
			internal object LoadDataTemplate () {
				var swipeView = new SwipeView();
				var grid = new Grid();

				var nameScope = new NameScope();
				// The name scope sits on the SwipeView, the root of the returned tree. Registering
				// the grid under "grid" makes name lookups inside this row resolve to it.
				NameScope.SetNameScope(swipeView, nameScope);
				((INameScope)nameScope).RegisterName("grid", grid);
				// StyleId is filled in only when still unset, so an existing identifier is kept.
				if (grid.StyleId == null)
					grid.StyleId = "grid";

				// Swipe to the right: remove from calculation
				var deleteSwipeItem = new SwipeItem { Text = Strings.Delete };
				// The row's own BindingContext is the list item, so the command is read from the
				// enclosing CollectionView's BindingContext instead; the path is evaluated against
				// that CollectionView.
				deleteSwipeItem.SetBinding(MenuItem.CommandProperty, CreateAncestorCommandBinding("BindingContext.DeleteItemFromCalculationCommand"));
				// Binding to "." passes the whole row item as the command parameter, so the
				// command knows which entry was swiped.
				deleteSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				deleteSwipeItem.SetValue(SwipeItem.BackgroundColorProperty, FindResource("Red"));
				deleteSwipeItem.IconImageSource = CreateSwipeIcon(MaterialIcons.DeleteOutline);
				swipeView.LeftItems.Add(deleteSwipeItem);

				// Swipe to the left: edit
				var editSwipeItem = new SwipeItem { Text = Strings.Edit };
				editSwipeItem.SetBinding(MenuItem.CommandProperty, CreateAncestorCommandBinding("BindingContext.EditItemCommand"));
				editSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				editSwipeItem.SetValue(SwipeItem.BackgroundColorProperty, FindResource("Green"));
				editSwipeItem.IconImageSource = CreateSwipeIcon(MaterialIcons.PencilOutline);
				swipeView.RightItems.Add(editSwipeItem);

				grid.Padding = new Thickness(16, 12);
				grid.ColumnSpacing = 16;
				grid.RowSpacing = 2;
				// Columns 0, 1, 2 and 4 size to content. Columns 3 and 5 share the remaining width
				// in a 1 to 0.8 ratio. With 180 units left over, materials get 100 and additional
				// items get 80.
				grid.ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(new GridLength(0.8, GridUnitType.Star)));

				// Context menu
				var menuFlyout = new MenuFlyout();
				var editMenuItem = new MenuFlyoutItem { Text = Strings.Edit };
				editMenuItem.SetBinding(MenuItem.CommandProperty, CreateAncestorCommandBinding("BindingContext.EditItemCommand"));
				editMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				editMenuItem.IconImageSource = CreateMenuIcon(MaterialIcons.PencilOutline);
				menuFlyout.Add(editMenuItem);

				var deleteMenuItem = new MenuFlyoutItem { Text = Strings.Delete };
				deleteMenuItem.SetBinding(MenuItem.CommandProperty, CreateAncestorCommandBinding("BindingContext.DeleteItemFromCalculationCommand"));
				deleteMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				deleteMenuItem.IconImageSource = CreateMenuIcon(MaterialIcons.DeleteOutline);
				menuFlyout.Add(deleteMenuItem);
				// The context flyout is attached to the grid, not to the SwipeView, so it covers
				// the row's content area.
				FlyoutBase.SetContextFlyout(grid, menuFlyout);

				// Column 0: calculator icon
				var calculatorIconLabel = new Label();
				calculatorIconLabel.SetAppTheme(Label.TextColorProperty, FindResource("Gray800"), FindResource("Gray200"));
				calculatorIconLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Icon.MaterialDesign"));
				calculatorIconLabel.Text = MaterialIcons.CalculatorVariantOutline;
				calculatorIconLabel.VerticalTextAlignment = TextAlignment.Center;
				calculatorIconLabel.FontSize = 24;
				calculatorIconLabel.Margin = new Thickness(4);
				// No column is set here, so the icon takes the default column 0, row 0.
				grid.Children.Add(calculatorIconLabel);

				// Column 1: print info
				var infoStack = new VerticalStackLayout();
				Grid.SetColumn(infoStack, 1);
				infoStack.VerticalOptions = LayoutOptions.Center;

				var titleLabel = new Label {
					Margin = new Thickness(4, 2),
					LineBreakMode = LineBreakMode.WordWrap,
				};
				titleLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.HeadlinePrimary"));
				titleLabel.VerticalTextAlignment = TextAlignment.Center;
				titleLabel.HorizontalTextAlignment = TextAlignment.Center;
				var titleText = new FormattedString();
				titleText.Spans.Add(CreateIconSpan(MaterialIcons.SitemapOutline));
				titleText.Spans.Add(new Span { Text = " " });
				var nameSpan = new Span();
				nameSpan.SetBinding(Span.TextProperty, new Binding("Name"));
				nameSpan.FontSize = 14;
				titleText.Spans.Add(nameSpan);
				titleText.Spans.Add(new Span { Text = " (", FontSize = 12 });
				var quantitySpan = new Span();
				// The N0 format groups digits and drops decimals. A quantity of 3 renders as "3x",
				// so the title reads "Name (3x)".
				quantitySpan.SetBinding(Span.TextProperty, new Binding("FileUsage.Quantity", stringFormat: "{0:N0}x"));
				quantitySpan.FontSize = 12;
				titleText.Spans.Add(quantitySpan);
				titleText.Spans.Add(new Span { Text = ")", FontSize = 12 });
				titleLabel.FormattedText = titleText;
				infoStack.Children.Add(titleLabel);

				var fileLabel = new Label {
					Margin = new Thickness(4, 6),
					LineBreakMode = LineBreakMode.WordWrap,
				};
				fileLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));
				fileLabel.VerticalTextAlignment = TextAlignment.Center;
				fileLabel.HorizontalTextAlignment = TextAlignment.Start;
				var fileText = new FormattedString();
				var fileIconSpan = CreateIconSpan(MaterialIcons.FileOutline);
				fileIconSpan.FontSize = 14;
				fileText.Spans.Add(fileIconSpan);
				fileText.Spans.Add(new Span { Text = " " });
				var fileNameSpan = new Span();
				fileNameSpan.SetBinding(Span.TextProperty, new Binding("FileUsage.File.Name"));
				fileNameSpan.FontAttributes = FontAttributes.Bold;
				fileNameSpan.FontSize = 12;
				fileText.Spans.Add(fileNameSpan);
				// The two "\r\n" spans split this single label into three lines: file name, print
				// time, then volume.
				fileText.Spans.Add(new Span { Text = "\r\n" });
				var timeIconSpan = CreateIconSpan(MaterialIcons.AvTimer);
				timeIconSpan.FontSize = 14;
				fileText.Spans.Add(timeIconSpan);
				fileText.Spans.Add(new Span { Text = " " });
				var printTimeSpan = new Span();
				// The resource is cast to IValueConverter when the row is built. A resource of any
				// other type makes the cast throw here, not when the binding runs.
				printTimeSpan.SetBinding(Span.TextProperty, new Binding("FileUsage.File.PrintTime", converter: (IValueConverter)FindResource("DoubleHoursToTimeSpanConverter")));
				printTimeSpan.FontSize = 10;
				fileText.Spans.Add(printTimeSpan);
				fileText.Spans.Add(new Span { Text = "\r\n" });
				var volumeIconSpan = CreateIconSpan(MaterialIcons.CubeOutline);
				volumeIconSpan.FontSize = 14;
				fileText.Spans.Add(volumeIconSpan);
				fileText.Spans.Add(new Span { Text = " " });
				var volumeSpan = new Span();
				// N2 rounds to two decimals, so a volume of 12.345 shows as "12.35 cm³".
				volumeSpan.SetBinding(Span.TextProperty, new Binding("FileUsage.File.Volume", stringFormat: "{0:N2} cm³"));
				volumeSpan.FontSize = 10;
				fileText.Spans.Add(volumeSpan);
				fileLabel.FormattedText = fileText;
				infoStack.Children.Add(fileLabel);

				// An unconfigured BoxView sits between the file details and the printer header.
				infoStack.Children.Add(new BoxView());

				var printerHeaderLabel = new Label {
					Margin = new Thickness(4, 6),
					Text = Strings.Printer,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
				};
				infoStack.Children.Add(printerHeaderLabel);

				var printerBorder = new Border();
				printerBorder.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Border.PanelCardView"));
				// Stroke and background use the same theme colour pair, so the border outline
				// blends into its fill in both light and dark themes.
				printerBorder.SetAppTheme(Border.StrokeProperty, FindResource("Gray100"), FindResource("Gray900"));
				printerBorder.SetAppTheme(VisualElement.BackgroundProperty, FindResource("Gray100"), FindResource("Gray900"));
				var printerLabel = new Label {
					Margin = new Thickness(4, 8),
					LineBreakMode = LineBreakMode.WordWrap,
				};
				printerLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Primary"));
				printerLabel.VerticalTextAlignment = TextAlignment.Center;
				printerLabel.HorizontalTextAlignment = TextAlignment.Center;
				var printerText = new FormattedString();
				printerText.Spans.Add(CreateIconSpan(MaterialIcons.Printer3dNozzleOutline));
				printerText.Spans.Add(new Span { Text = " " });
				var printerNameSpan = new Span();
				// Printer name binds one way, so the label only reflects changes and never writes
				// back to Printer.Name.
				printerNameSpan.SetBinding(Span.TextProperty, new Binding("Printer.Name", BindingMode.OneWay));
				printerNameSpan.FontAttributes = FontAttributes.Bold;
				printerText.Spans.Add(printerNameSpan);
				printerLabel.FormattedText = printerText;
				printerBorder.Content = printerLabel;
				infoStack.Children.Add(printerBorder);
				grid.Children.Add(infoStack);

				// Column 2: arrow
				var arrowLabel = new Label();
				Grid.SetColumn(arrowLabel, 2);
				arrowLabel.SetAppTheme(Label.TextColorProperty, FindResource("Gray800"), FindResource("Gray200"));
				arrowLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Icon.MaterialDesign"));
				arrowLabel.Text = MaterialIcons.ArrowRightBold;
				arrowLabel.VerticalTextAlignment = TextAlignment.Center;
				grid.Children.Add(arrowLabel);

				// Column 3: materials
				var materialsView = new CollectionView();
				Grid.SetColumn(materialsView, 3);
				materialsView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Materials"));
				// Materials are shown through a separate, looked-up read-only template, so their
				// row layout is defined outside this file.
				materialsView.SetValue(ItemsView.ItemTemplateProperty, FindResource("DataTemplate.Custom.Material3dUsage.ReadOnly"));
				materialsView.SelectionMode = SelectionMode.None;
				grid.Children.Add(materialsView);

				// Column 4: plus
				var plusLabel = new Label();
				Grid.SetColumn(plusLabel, 4);
				plusLabel.SetAppTheme(Label.TextColorProperty, FindResource("Gray800"), FindResource("Gray200"));
				plusLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Icon.MaterialDesign"));
				plusLabel.Text = MaterialIcons.Plus;
				plusLabel.VerticalTextAlignment = TextAlignment.Center;
				grid.Children.Add(plusLabel);

				// Column 5: additional items
				var itemsView = new CollectionView();
				Grid.SetColumn(itemsView, 5);
				itemsView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Items"));
				itemsView.SetValue(ItemsView.ItemTemplateProperty, FindResource("DataTemplate.Custom.Item3dUsage.ReadOnly"));
				itemsView.SelectionMode = SelectionMode.None;
				var emptyLabel = new Label {
					Text = Strings.NoItemsAvailableDots,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
				};
				emptyLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Medium"));
				// The empty view is shown in column 5 whenever Items yields nothing to display.
				itemsView.EmptyView = emptyLabel;
				grid.Children.Add(itemsView);

				// The grid becomes the swipe content only after all columns are filled.
				swipeView.Content = grid;
				return swipeView;
			}

			/// <summary>
			/// FindAncestor with typeof(CollectionView) walks up the visual tree to the nearest
			/// CollectionView, so it picks the list that hosts this row.
			/// </summary>
			static Binding CreateAncestorCommandBinding(string path) =>
				new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)));

			/// <summary>
			/// Swipe icons take the White resource as a fixed value, to contrast with the red and
			/// green swipe backgrounds. Changing that resource later does not recolour existing
			/// icons.
			/// </summary>
			FontImageSource CreateSwipeIcon(string glyph) {
				var icon = new FontImageSource();
				icon.SetValue(FontImageSource.FontFamilyProperty, FindResource("MaterialDesignIcons"));
				icon.Glyph = glyph;
				icon.SetValue(FontImageSource.ColorProperty, FindResource("White"));
				// The size resource is unboxed as double, so any other stored type throws
				// InvalidCastException.
				icon.Size = (double)FindResource("DefaultIconSize");
				return icon;
			}

			FontImageSource CreateMenuIcon(string glyph) {
				var icon = new FontImageSource();
				icon.SetValue(FontImageSource.FontFamilyProperty, FindResource("MaterialDesignIcons"));
				icon.Glyph = glyph;
				// Menu icons use a dynamic resource reference, so their colour follows later
				// changes to PrimaryColor. Swipe icons do not.
				icon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
				icon.Size = (double)FindResource("DefaultIconSize");
				return icon;
			}

			/// <summary>
			/// Icon spans carry only the glyph and the shared icon span style. Callers may override
			/// FontSize afterwards, as the file-detail spans do with 14.
			/// </summary>
			Span CreateIconSpan(string glyph) {
				var span = new Span { Text = glyph };
				span.SetValue(Span.StyleProperty, FindResource("Style.Core.Span.Icon.MaterialDesign"));
				return span;
			}

			/// <summary>
			/// Lookup order matters: a key in root hides the same key in application resources.
			/// Only keys missing from both raise KeyNotFoundException, which names the key.
			/// </summary>
			object FindResource(string key) {
				if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
					return value;
				// Application.Current may be null, for example outside a running app. In that case
				// only root is searched.
				if (Application.Current?.Resources is ResourceDictionary appResources && appResources.TryGetValue(key, out value))
					return value;
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}
