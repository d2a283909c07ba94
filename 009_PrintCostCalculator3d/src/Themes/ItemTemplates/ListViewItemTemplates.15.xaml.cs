/*
 * Builds, in code, the visual tree for one list row: a six-column grid holding a calculator icon,
 * a details column, an arrow, a materials list, a plus sign and an items list. LoadDataTemplate
 * creates every control, binds them to property paths on the row's binding context (Name,
 * FileUsage, Printer, Materials, Items) and returns the grid. Every style, color, converter and
 * nested template is fetched through FindTemplateResource, which looks in the root dictionary
 * first and then in the application's resources. Each call creates a new tree of controls.
 */
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using PrintCostCalculator3d.Controls;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Themes.ItemTemplates {
	public partial class ListViewItemTemplates : ResourceDictionary {
		private sealed partial class agv {
			/// <summary>
			/// Returns the Grid typed as object; all bindings below resolve against whatever
			/// binding context that grid receives.
			/// </summary>
			internal object LoadDataTemplate() {
				// Columns 0, 1, 2 and 4 size to their content. The remaining width is shared 1 to
				// 0.8 between column 3 and column 5, so 180 spare units give the materials list
				// 100 and the items list 80.
				Grid grid = new Grid {
					Padding = new Thickness(16, 12),
					ColumnSpacing = 16,
					RowSpacing = 2,
					ColumnDefinitions = new ColumnDefinitionCollection(
						new ColumnDefinition(GridLength.Auto),
						new ColumnDefinition(GridLength.Auto),
						new ColumnDefinition(GridLength.Auto),
						new ColumnDefinition(GridLength.Star),
						new ColumnDefinition(GridLength.Auto),
						new ColumnDefinition(new GridLength(0.8, GridUnitType.Star))),
				};
				// Each row's grid gets its own name scope and registers itself under "grid", so
				// name lookups stay within this row's tree.
				NameScope nameScope = new NameScope();
				NameScope.SetNameScope(grid, nameScope);
				((INameScope)nameScope).RegisterName("grid", grid);
				// StyleId is set only when it is still null, so any value already present is kept.
				if (grid.StyleId == null) {
					grid.StyleId = "grid";
				}

				// Calculation icon
				Label calculatorIcon = new Label {
					Style = (Style)FindTemplateResource("Style.Core.Label.Icon.MaterialDesign"),
					Text = MaterialIcons.CalculatorVariantOutline,
					VerticalTextAlignment = TextAlignment.Center,
					FontSize = 24,
					Margin = new Thickness(4),
				};
				// SetAppTheme applies Gray800 in the light theme and Gray200 in the dark theme,
				// and follows later theme changes.
				calculatorIcon.SetAppTheme(Label.TextColorProperty, FindTemplateResource("Gray800"), FindTemplateResource("Gray200"));
				grid.Children.Add(calculatorIcon);

				// Details
				VerticalStackLayout details = new VerticalStackLayout {
					VerticalOptions = LayoutOptions.Center,
				};
				// The icon sets no column and stays in column 0; no child sets a row, so
				// everything sits in row 0.
				Grid.SetColumn(details, 1);

				Span nameSpan = new Span { FontSize = 14 };
				nameSpan.SetBinding(Span.TextProperty, new Binding("Name"));
				Span quantitySpan = new Span { FontSize = 12 };
				// N0 adds group separators and drops decimals, so a quantity of 1234 shows as
				// "1,234x" under an en-US culture.
				quantitySpan.SetBinding(Span.TextProperty, new Binding("FileUsage.Quantity", stringFormat: "{0:N0}x"));
				FormattedString headline = new FormattedString();
				headline.Spans.Add(new Span {
					Text = MaterialIcons.SitemapOutline,
					Style = (Style)FindTemplateResource("Style.Core.Span.Icon.MaterialDesign"),
				});
				// The headline reads icon, space, name, then the quantity in smaller text inside
				// parentheses, e.g. "Bracket (3x)".
				headline.Spans.Add(new Span { Text = " " });
				headline.Spans.Add(nameSpan);
				headline.Spans.Add(new Span { Text = " (", FontSize = 12 });
				headline.Spans.Add(quantitySpan);
				headline.Spans.Add(new Span { Text = ")", FontSize = 12 });
				Label headlineLabel = new Label {
					Margin = new Thickness(4, 2),
					LineBreakMode = LineBreakMode.WordWrap,
					Style = (Style)FindTemplateResource("Style.Core.Label.HeadlinePrimary"),
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					FormattedText = headline,
				};
				details.Children.Add(headlineLabel);

				// The file block has three icon-prefixed lines for file name, print time and
				// volume, separated by the CRLF spans.
				Span fileNameSpan = new Span { FontAttributes = FontAttributes.Bold, FontSize = 12 };
				fileNameSpan.SetBinding(Span.TextProperty, new Binding("FileUsage.File.Name"));
				Span printTimeSpan = new Span { FontSize = 10 };
				// Print time is shown through the DoubleHoursToTimeSpanConverter resource instead
				// of a format string.
				printTimeSpan.SetBinding(Span.TextProperty, new Binding("FileUsage.File.PrintTime",
					converter: (IValueConverter)FindTemplateResource("DoubleHoursToTimeSpanConverter")));
				Span volumeSpan = new Span { FontSize = 10 };
				// N2 keeps two decimals, so a volume of 12.5 shows as "12.50 cm³".
				volumeSpan.SetBinding(Span.TextProperty, new Binding("FileUsage.File.Volume", stringFormat: "{0:N2} cm³"));
				FormattedString fileInfo = new FormattedString();
				fileInfo.Spans.Add(new Span {
					Text = MaterialIcons.FileOutline,
					Style = (Style)FindTemplateResource("Style.Core.Span.Icon.MaterialDesign"),
					FontSize = 14,
				});
				fileInfo.Spans.Add(new Span { Text = " " });
				fileInfo.Spans.Add(fileNameSpan);
				fileInfo.Spans.Add(new Span { Text = "\r\n" });
				fileInfo.Spans.Add(new Span {
					Text = MaterialIcons.AvTimer,
					Style = (Style)FindTemplateResource("Style.Core.Span.Icon.MaterialDesign"),
					FontSize = 14,
				});
				fileInfo.Spans.Add(new Span { Text = " " });
				fileInfo.Spans.Add(printTimeSpan);
				fileInfo.Spans.Add(new Span { Text = "\r\n" });
				fileInfo.Spans.Add(new Span {
					Text = MaterialIcons.CubeOutline,
					Style = (Style)FindTemplateResource("Style.Core.Span.Icon.MaterialDesign"),
					FontSize = 14,
				});
				fileInfo.Spans.Add(new Span { Text = " " });
				fileInfo.Spans.Add(volumeSpan);
				Label fileLabel = new Label {
					Margin = new Thickness(4, 6),
					LineBreakMode = LineBreakMode.WordWrap,
					Style = (Style)FindTemplateResource("Style.Core.Label.Default"),
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Start,
					FormattedText = fileInfo,
				};
				details.Children.Add(fileLabel);
				details.Children.Add(new BoxView());

				// The caption text is read once from the localized Strings when the row is built;
				// it is not bound.
				Label printerCaption = new Label {
					Margin = new Thickness(4, 6),
					Text = Strings.Printer,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
				};
				details.Children.Add(printerCaption);

				Span printerNameSpan = new Span { FontAttributes = FontAttributes.Bold };
				// OneWay means the printer name flows only from the source to the span.
				printerNameSpan.SetBinding(Span.TextProperty, new Binding("Printer.Name", BindingMode.OneWay));
				FormattedString printerInfo = new FormattedString();
				printerInfo.Spans.Add(new Span {
					Text = MaterialIcons.Printer3dNozzleOutline,
					Style = (Style)FindTemplateResource("Style.Core.Span.Icon.MaterialDesign"),
				});
				printerInfo.Spans.Add(new Span { Text = " " });
				printerInfo.Spans.Add(printerNameSpan);
				Label printerLabel = new Label {
					Margin = new Thickness(4, 8),
					LineBreakMode = LineBreakMode.WordWrap,
					Style = (Style)FindTemplateResource("Style.Core.Label.Primary"),
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					FormattedText = printerInfo,
				};
				// The card's stroke and background use the same theme color (Gray100 light,
				// Gray900 dark), so the border matches the fill.
				Border printerCard = new Border {
					Style = (Style)FindTemplateResource("Style.Core.Border.PanelCardView"),
					Content = printerLabel,
				};
				printerCard.SetAppTheme(Border.StrokeProperty, FindTemplateResource("Gray100"), FindTemplateResource("Gray900"));
				printerCard.SetAppTheme(VisualElement.BackgroundProperty, FindTemplateResource("Gray100"), FindTemplateResource("Gray900"));
				details.Children.Add(printerCard);
				grid.Children.Add(details);

				// Arrow
				Label arrowIcon = new Label {
					Style = (Style)FindTemplateResource("Style.Core.Label.Icon.MaterialDesign"),
					Text = MaterialIcons.ArrowRightBold,
					VerticalTextAlignment = TextAlignment.Center,
				};
				Grid.SetColumn(arrowIcon, 2);
				arrowIcon.SetAppTheme(Label.TextColorProperty, FindTemplateResource("Gray800"), FindTemplateResource("Gray200"));
				grid.Children.Add(arrowIcon);

				// Materials
				SearchableListView materialsList = new SearchableListView {
					ItemTemplate = (DataTemplate)FindTemplateResource("DataTemplate.Custom.Material3dUsage.ReadOnly"),
					AutoFitMode = Syncfusion.Maui.ListView.AutoFitMode.Height,
					Style = (Style)FindTemplateResource("Style.Syncfusion.SearchableListView.Default"),
				};
				Grid.SetColumn(materialsList, 3);
				materialsList.SetBinding(Syncfusion.Maui.ListView.SfListView.ItemsSourceProperty, new Binding("Materials"));
				grid.Children.Add(materialsList);

				// Plus
				Label plusIcon = new Label {
					Style = (Style)FindTemplateResource("Style.Core.Label.Icon.MaterialDesign"),
					Text = MaterialIcons.Plus,
					VerticalTextAlignment = TextAlignment.Center,
				};
				Grid.SetColumn(plusIcon, 4);
				plusIcon.SetAppTheme(Label.TextColorProperty, FindTemplateResource("Gray800"), FindTemplateResource("Gray200"));
				grid.Children.Add(plusIcon);

				// Items
				Label emptyLabel = new Label {
					Text = Strings.NoItemsAvailableDots,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					Style = (Style)FindTemplateResource("Style.Core.Label.Medium"),
				};
				// Unlike the materials list, the items list has an EmptyView that shows the
				// localized no-items label when the Items collection has no entries.
				SearchableListView itemsList = new SearchableListView {
					ItemTemplate = (DataTemplate)FindTemplateResource("DataTemplate.Custom.Item3dUsage.ReadOnly"),
					AutoFitMode = Syncfusion.Maui.ListView.AutoFitMode.Height,
					Style = (Style)FindTemplateResource("Style.Syncfusion.SearchableListView.Default"),
					EmptyView = emptyLabel,
				};
				Grid.SetColumn(itemsList, 5);
				itemsList.SetBinding(Syncfusion.Maui.ListView.SfListView.ItemsSourceProperty, new Binding("Items"));
				grid.Children.Add(itemsList);

				return grid;
			}

			/// <summary>
			/// The root object is searched first, but only if it is a ResourceDictionary, and
			/// Application.Current's resources second. The first hit wins, so a key defined in both
			/// places resolves to the root dictionary's value. A key found in neither yields null,
			/// which the callers cast directly to Style, DataTemplate or IValueConverter.
			/// </summary>
			object FindTemplateResource(string key) {
				if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object value)) {
					return value;
				}
				// The null check covers the case where no application instance is current, and the
				// lookup then falls through to null.
				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)) {
					return value;
				}
				return null;
			}
		}
	}
}
