/*
 * Builds in code the visual tree for one ProcedureAddition row of a CollectionView: a SwipeView
 * that wraps a Grid with two rows and three columns. LoadDataTemplate offers edit and delete
 * twice, as swipe items and as a context menu on the grid. Both sets bind to commands on the
 * enclosing CollectionView's BindingContext and pass the row's item as the parameter. Labels and a
 * switch bind to properties of that item, which is each row's BindingContext. The static helpers
 * read Application.Current.Resources, so every key they use must exist before a row is built.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.FontIcons;
using TelmeNia.Shared.Syncfusion.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using PrintCostCalculator3d.Resources.Localization;
using System;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
	public partial class CollectionViewItemTemplates : ResourceDictionary
	{
		private sealed partial class ProcedureAdditionItemTemplate
		{
			internal object LoadDataTemplate()
			{
				// The SwipeView is the returned root. Attaching a fresh NameScope to it lets each
				// row register "Grid" without clashing with other rows.
				SwipeView swipeView = new();
				NameScope nameScope = new();
				NameScope.SetNameScope(swipeView, nameScope);

				// Swipe actions
				FontImageSource deleteSwipeIcon = CreateIcon(MaterialIcons.DeleteOutline);
				// Swipe icons get a fixed white at build time, while the menu icons below follow
				// PrimaryColor through a dynamic resource and update when it changes.
				deleteSwipeIcon.Color = (Color)GetResource("White");
				SwipeItem deleteSwipeItem = new()
				{
					Text = Strings.Delete,
					BackgroundColor = (Color)GetResource("Red"),
					IconImageSource = deleteSwipeIcon,
				};
				// The row's own BindingContext is the item, so the command is found by climbing to
				// the CollectionView. The "." parameter binding hands that same item to the
				// command.
				deleteSwipeItem.SetBinding(MenuItem.CommandProperty, CreateCommandBinding("BindingContext.DeleteItemCommand"));
				deleteSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				swipeView.LeftItems.Add(deleteSwipeItem);

				FontImageSource editSwipeIcon = CreateIcon(MaterialIcons.PencilOutline);
				editSwipeIcon.Color = (Color)GetResource("White");
				SwipeItem editSwipeItem = new()
				{
					Text = Strings.Edit,
					BackgroundColor = (Color)GetResource("Green"),
					IconImageSource = editSwipeIcon,
				};
				editSwipeItem.SetBinding(MenuItem.CommandProperty, CreateCommandBinding("BindingContext.EditItemCommand"));
				editSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				swipeView.RightItems.Add(editSwipeItem);

				// Content grid
				Grid grid = new()
				{
					Padding = new Thickness(16d, 12d),
					ColumnSpacing = 16d,
					RowSpacing = 2d,
					ColumnDefinitions =
					{
						new ColumnDefinition(GridLength.Star),
						new ColumnDefinition(GridLength.Auto),
						new ColumnDefinition(new GridLength(64d)),
					},
					RowDefinitions =
					{
						new RowDefinition(GridLength.Star),
						new RowDefinition(GridLength.Star),
					},
				};
				((INameScope)nameScope).RegisterName("Grid", grid);
				// The ??= operator assigns "Grid" only when StyleId is still null.
				grid.StyleId ??= "Grid";

				// Context menu
				MenuFlyout menuFlyout = new();

				FontImageSource editMenuIcon = CreateIcon(MaterialIcons.PencilOutline);
				editMenuIcon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
				MenuFlyoutItem editMenuItem = new()
				{
					Text = Strings.Edit,
					IconImageSource = editMenuIcon,
				};
				editMenuItem.SetBinding(MenuItem.CommandProperty, CreateCommandBinding("BindingContext.EditItemCommand"));
				editMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				menuFlyout.Add(editMenuItem);

				FontImageSource deleteMenuIcon = CreateIcon(MaterialIcons.DeleteOutline);
				deleteMenuIcon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
				MenuFlyoutItem deleteMenuItem = new()
				{
					Text = Strings.Delete,
					IconImageSource = deleteMenuIcon,
				};
				deleteMenuItem.SetBinding(MenuItem.CommandProperty, CreateCommandBinding("BindingContext.DeleteItemCommand"));
				deleteMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				menuFlyout.Add(deleteMenuItem);

				// The flyout is attached to the grid rather than the SwipeView. It offers the same
				// two commands as the swipe items.
				FlyoutBase.SetContextFlyout(grid, menuFlyout);

				// Name
				Label nameLabel = new()
				{
					Style = (Style)GetResource("Style.Core.Label.Default"),
					VerticalTextAlignment = TextAlignment.Center,
				};
				nameLabel.SetBinding(Label.TextProperty, nameof(ProcedureAddition.Name));
				// With no row or column set, the name lands in row 0, column 0, the star column
				// that takes the remaining width.
				grid.Children.Add(nameLabel);

				// Description
				Label descriptionLabel = new()
				{
					Style = (Style)GetResource("Style.Core.Label.Small"),
				};
				// The description sits under the name in row 1 of the same star column.
				Grid.SetRow(descriptionLabel, 1);
				descriptionLabel.SetBinding(Label.TextProperty, nameof(ProcedureAddition.Description));
				grid.Children.Add(descriptionLabel);

				// Help icon with tooltip
				Label helpLabel = new()
				{
					Margin = new Thickness(0d),
					Style = (Style)GetResource("Style.Core.Label.Icon"),
					Text = SyncfusionIcons.Help,
				};
				Grid.SetColumn(helpLabel, 1);
				// The icon's glyph is fixed, and only its tooltip text follows the item.
				helpLabel.SetBinding(ToolTipProperties.TextProperty, nameof(ProcedureAddition.ToolTip));
				grid.Children.Add(helpLabel);

				// Target and material family
				HorizontalStackLayout targetLayout = new();
				Grid.SetRow(targetLayout, 1);
				// The target sits in row 1 of the auto column, under the help icon, so that
				// column's width fits whichever of the two is wider.
				Grid.SetColumn(targetLayout, 1);

				Label targetLabel = new()
				{
					Style = (Style)GetResource("Style.Core.Label.Primary"),
					TextColor = (Color)GetResource("Green"),
				};
				targetLabel.SetBinding(Label.TextProperty, nameof(ProcedureAddition.Target));
				targetLayout.Children.Add(targetLabel);

				// Only the middle span is bound, and the literal spans around it add the brackets.
				// A TargetFamily of "X" shows as " (X)" after the target text.
				Span familySpan = new();
				familySpan.SetBinding(Span.TextProperty, nameof(ProcedureAddition.TargetFamily));
				FormattedString familyText = new();
				familyText.Spans.Add(new Span { Text = " (" });
				familyText.Spans.Add(familySpan);
				familyText.Spans.Add(new Span { Text = ")" });
				Label familyLabel = new()
				{
					Style = (Style)GetResource("Style.Core.Label.Default"),
					FormattedText = familyText,
				};
				targetLayout.Children.Add(familyLabel);
				grid.Children.Add(targetLayout);

				// Active switch
				VerticalStackLayout activeLayout = new();
				Grid.SetColumn(activeLayout, 2);
				// Spanning both rows keeps the label and switch stacked in the fixed 64-unit
				// column beside the whole entry.
				Grid.SetRowSpan(activeLayout, 2);

				Label activeLabel = new()
				{
					Margin = new Thickness(4d, 2d),
					Style = (Style)GetResource("Style.Core.Label.Small"),
					Text = Strings.Active,
					VerticalTextAlignment = TextAlignment.Center,
				};
				activeLayout.Children.Add(activeLabel);

				Switch enabledSwitch = new()
				{
					Margin = new Thickness(4d, 2d),
				};
				// Switch.IsToggled binds two-way by default, so flipping the switch writes back to
				// Enabled.
				enabledSwitch.SetBinding(Switch.IsToggledProperty, nameof(ProcedureAddition.Enabled));
				activeLayout.Children.Add(enabledSwitch);
				grid.Children.Add(activeLayout);

				swipeView.Content = grid;
				return swipeView;
			}

			/// <summary>
			/// The dictionary indexer throws when a key is missing, and each caller's cast fails if
			/// the stored value has another type.
			/// </summary>
			private static object GetResource(string key) => Application.Current.Resources[key];

			/// <summary>
			/// Every icon shares the font family and size from the resources, and only the glyph
			/// varies.
			/// </summary>
			private static FontImageSource CreateIcon(string glyph) => new()
			{
				FontFamily = (string)GetResource("MaterialDesignIcons"),
				Glyph = glyph,
				Size = (double)GetResource("DefaultIconSize"),
			};

			/// <summary>
			/// FindAncestor with a type and no level resolves to the nearest CollectionView above
			/// the row.
			/// </summary>
			private static Binding CreateCommandBinding(string path) =>
				new(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)));
		}
	}
}
