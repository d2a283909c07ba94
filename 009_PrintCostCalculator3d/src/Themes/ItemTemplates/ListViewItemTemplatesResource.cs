/*
 * Builds, in code, the card shown for one storage item in a Syncfusion list view: a read-only
 * selection checkbox, the item name, a colour swatch, the amount with its unit, a QR code of the
 * material name, the SKU and a button that starts a new transaction. LoadDataTemplate creates a
 * fresh tree on every call and binds it to the item's binding context and to two ancestors, the
 * ListViewItem for selection and the SfListView for the command. Styles, colours and the converter
 * are looked up in the application's resources through FindResource, which yields null when a key
 * is absent.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.Barcode;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Themes.ItemTemplates {
	public partial class ListViewItemTemplates : global::Microsoft.Maui.Controls.ResourceDictionary {
		private sealed partial class StorageItemTemplate {
			/// <summary>
			/// Returns the outer Border as the root, so each list item gets its own independent set
			/// of controls and bindings.
			/// </summary>
			internal object LoadDataTemplate() {
				// Selection state of the surrounding list item
				var selectedCheckBox = new SfCheckBox {
					IsEnabled = false,
				};
				// Mirrors IsSelected of the nearest ListViewItem ancestor one way; the checkbox is
				// disabled, so selection is changed only through the list, never by tapping the
				// box.
				selectedCheckBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding("IsSelected", BindingMode.OneWay,
					source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem), 1)));

				var nameLabel = new Label {
					Style = (Style)FindResource("Style.Core.Label.Default"),
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Start,
				};
				// Column 1 is the star column; the checkbox stays in column 0, which is 32 units
				// wide.
				Grid.SetColumn(nameLabel, 1);
				nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));

				// Material colour
				var colorBorder = new Border {
					HorizontalOptions = LayoutOptions.Center,
					Style = (Style)FindResource("Style.Core.Border.Circle"),
					Margin = new Thickness(16),
				};
				// The material's ColorCode string is turned into the background by the app's
				// StringToColorConverter resource.
				colorBorder.SetBinding(VisualElement.BackgroundProperty, new Binding("Material.ColorCode",
					converter: (IValueConverter)FindResource("StringToColorConverter")));

				// Amount in storage
				var amountSpan = new Span {
					FontAttributes = FontAttributes.Bold,
				};
				amountSpan.SetBinding(Span.TextProperty, new Binding("Amount"));
				var unitSpan = new Span();
				unitSpan.SetBinding(Span.TextProperty, new Binding("Material.Unit"));

				// Renders the localized label and a colon, then a line break, then the bold amount
				// and the unit; with Amount 250 and Unit "g" the second line reads "250 g".
				var amountText = new FormattedString();
				amountText.Spans.Add(new Span { Text = Strings.InStorage });
				amountText.Spans.Add(new Span { Text = ": " });
				amountText.Spans.Add(new Span { Text = "\r\n" });
				amountText.Spans.Add(amountSpan);
				amountText.Spans.Add(new Span { Text = " " });
				amountText.Spans.Add(unitSpan);

				var amountLabel = new Label {
					Margin = new Thickness(4, 8),
					HorizontalOptions = LayoutOptions.Center,
					Style = (Style)FindResource("Style.Core.Label.Default"),
					FormattedText = amountText,
				};

				// QR code of the material name
				var barcode = new SfBarcodeGenerator {
					WidthRequest = 128,
					HeightRequest = 92,
					Style = (Style)FindResource("Style.Syncfusion.SfBarcodeGenerator.QRCode"),
					ShowText = false,
				};
				// The fallback "#" is used when the path cannot be resolved, for example when
				// Material is null, so the generator still gets a value.
				barcode.SetBinding(SfBarcodeGenerator.ValueProperty, new Binding("Material.Name") { FallbackValue = "#" });

				// SKU
				var skuSpan = new Span {
					FontAttributes = FontAttributes.Bold,
				};
				skuSpan.SetBinding(Span.TextProperty, new Binding("Material.SKU"));

				var skuText = new FormattedString();
				skuText.Spans.Add(new Span { Text = Strings.SKU });
				skuText.Spans.Add(new Span { Text = ": " });
				skuText.Spans.Add(new Span { Text = "\r\n" });
				skuText.Spans.Add(skuSpan);

				var skuLabel = new Label {
					Margin = new Thickness(4, 8),
					HorizontalOptions = LayoutOptions.Center,
					Style = (Style)FindResource("Style.Core.Label.Default"),
					FormattedText = skuText,
				};

				var detailsLayout = new VerticalStackLayout();
				// Row 1 is the star row, so the details take the remaining height below the
				// checkbox and name, across both columns.
				Grid.SetRow(detailsLayout, 1);
				Grid.SetColumnSpan(detailsLayout, 2);
				detailsLayout.Children.Add(colorBorder);
				detailsLayout.Children.Add(amountLabel);
				detailsLayout.Children.Add(barcode);
				detailsLayout.Children.Add(skuLabel);

				// New transaction
				var newTransactionButton = new Button {
					Style = (Style)FindResource("Style.Core.Button.LinkRound"),
					Text = Strings.NewTransaction,
					Background = Brush.Transparent,
				};
				Grid.SetRow(newTransactionButton, 2);
				Grid.SetColumnSpan(newTransactionButton, 2);
				newTransactionButton.SetDynamicResource(Button.BorderColorProperty, "PrimaryColor");
				// The command is on the list view's binding context rather than the item, while
				// the parameter "." passes the item itself.
				newTransactionButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.NewStorageItemTransactionsCommand",
					source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SfListView), 1)));
				newTransactionButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
				newTransactionButton.SetDynamicResource(Button.TextColorProperty, "PrimaryColor");
				// The cast requires the MicroTextSize resource to hold a double.
				newTransactionButton.FontSize = (double)FindResource("MicroTextSize");

				var grid = new Grid {
					StyleId = "Grid",
					Padding = new Thickness(16, 12),
					ColumnSpacing = 16,
					RowSpacing = 2,
					ColumnDefinitions = new ColumnDefinitionCollection(
						new ColumnDefinition(new GridLength(32)),
						new ColumnDefinition(GridLength.Star)),
					RowDefinitions = new RowDefinitionCollection(
						new RowDefinition(GridLength.Auto),
						new RowDefinition(GridLength.Star),
						new RowDefinition(GridLength.Auto)),
				};
				grid.Children.Add(selectedCheckBox);
				grid.Children.Add(nameLabel);
				grid.Children.Add(detailsLayout);
				grid.Children.Add(newTransactionButton);

				var innerBorder = new Border {
					Padding = new Thickness(4),
					Style = (Style)FindResource("Style.Core.Border.MinimalPanelCardView"),
					StrokeThickness = 1,
				};
				innerBorder.SetDynamicResource(Border.StrokeProperty, "PrimaryColor");
				// Uses White in the light theme and OffBlack in the dark theme; the outer border's
				// Gray100/Gray900 frames it as a card.
				innerBorder.SetAppTheme<object>(VisualElement.BackgroundProperty, FindResource("White"), FindResource("OffBlack"));
				innerBorder.Content = grid;

				var outerBorder = new Border {
					Padding = new Thickness(4),
					Style = (Style)FindResource("Style.Core.Border.MinimalPanelCardView"),
				};
				outerBorder.SetAppTheme<object>(VisualElement.BackgroundProperty, FindResource("Gray100"), FindResource("Gray900"));
				outerBorder.Content = innerBorder;

				INameScope nameScope = new NameScope();
				NameScope.SetNameScope(outerBorder, nameScope);
				// Registers the grid under "Grid", matching its StyleId, so it can be found by
				// name from the template root.
				nameScope.RegisterName("Grid", grid);

				return outerBorder;
			}

			static object FindResource(string key) {
				if (Application.Current?.Resources.TryGetValue(key, out var value) == true)
					return value;
				return null;
			}
		}
	}
}
