/*
 * Builds, in code, the visual tree for one app-event row: a SwipeView that wraps a Grid holding a
 * level icon and a message/args stack. Swiping left and the grid's context menu both offer Delete.
 * Each binds its command to the nearest ancestor CollectionView's BindingContext and passes the
 * row's own item as the parameter. Resource keys are resolved once by FindStaticResource, so every
 * key must exist in the root dictionary or the application resources when LoadDataTemplate runs.
 */
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Themes.ItemTemplates {
	public partial class CollectionViewItemTemplates : ResourceDictionary {
		private sealed partial class AppEventItemTemplate {
			internal object LoadDataTemplate() {
				SwipeView swipeView = new SwipeView();
				var nameScope = new Microsoft.Maui.Controls.Internals.NameScope();
				// Attaching the name scope to the SwipeView lets the template register and look up
				// "grid" by name within this row only.
				Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(swipeView, nameScope);

				// Swipe action
				SwipeItem swipeItem = new SwipeItem();
				swipeItem.SetValue(MenuItem.IsEnabledProperty, false);
				swipeItem.SetValue(MenuItem.TextProperty, Strings.Delete);
				swipeItem.SetBinding(MenuItem.CommandProperty, CreateDeleteCommandBinding());
				// Binding "." passes the row's whole binding context, the event item itself, so
				// the command knows which entry to delete.
				swipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				swipeItem.SetValue(SwipeItem.BackgroundColorProperty, FindStaticResource("Red"));

				FontImageSource swipeIcon = new FontImageSource();
				swipeIcon.SetValue(FontImageSource.FontFamilyProperty, FindStaticResource("MaterialDesignIcons"));
				swipeIcon.SetValue(FontImageSource.GlyphProperty, MaterialIcons.DeleteOutline);
				swipeIcon.SetValue(FontImageSource.ColorProperty, FindStaticResource("White"));
				// The cast throws InvalidCastException unless the resource holds a boxed double.
				swipeIcon.SetValue(FontImageSource.SizeProperty, (double)FindStaticResource("DefaultIconSize"));
				swipeItem.SetValue(MenuItem.IconImageSourceProperty, swipeIcon);
				swipeView.LeftItems.Add(swipeItem);

				// Content
				Grid grid = new Grid();
				((Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("grid", grid);
				// StyleId is only filled when nothing else has already set it.
				if (grid.StyleId == null)
					grid.StyleId = "grid";
				grid.SetValue(Layout.PaddingProperty, new Thickness(16, 12));
				grid.SetValue(Grid.ColumnSpacingProperty, 16d);
				grid.SetValue(Grid.RowSpacingProperty, 2d);
				// One auto-height row, with a fixed 48-unit column for the icon and a star column
				// that takes the remaining width for the text.
				grid.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollection(new RowDefinition(GridLength.Auto)));
				grid.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollection(
					new ColumnDefinition(new GridLength(48)),
					new ColumnDefinition(GridLength.Star)));

				// Context menu
				MenuFlyoutItem menuItem = new MenuFlyoutItem();
				menuItem.SetValue(MenuItem.IsEnabledProperty, false);
				menuItem.SetValue(MenuItem.TextProperty, Strings.Delete);
				menuItem.SetBinding(MenuItem.CommandProperty, CreateDeleteCommandBinding());
				menuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

				FontImageSource menuIcon = new FontImageSource();
				menuIcon.SetValue(FontImageSource.FontFamilyProperty, FindStaticResource("MaterialDesignIcons"));
				menuIcon.SetValue(FontImageSource.GlyphProperty, MaterialIcons.DeleteOutline);
				// A dynamic resource lets the menu icon follow later changes to PrimaryColor,
				// unlike the swipe icon's fixed White.
				menuIcon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
				menuIcon.SetValue(FontImageSource.SizeProperty, (double)FindStaticResource("DefaultIconSize"));
				menuItem.SetValue(MenuItem.IconImageSourceProperty, menuIcon);

				MenuFlyout menuFlyout = new MenuFlyout();
				menuFlyout.Add(menuItem);
				// The flyout is attached to the grid, so the menu opens over the row content
				// rather than the swipe area.
				grid.SetValue(FlyoutBase.ContextFlyoutProperty, menuFlyout);

				// Level icon
				Label levelLabel = new Label();
				levelLabel.SetValue(View.MarginProperty, new Thickness(3.5, 0, 0, 0));
				levelLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
				levelLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);

				Style levelStyle = new Style(typeof(Label));
				levelStyle.BasedOn = (Style)FindStaticResource("Style.Core.Label.Icon.MaterialDesign");
				levelStyle.Triggers.Add(CreateLevelTrigger("Info", MaterialIcons.InformationOutline, "Blue"));
				levelStyle.Triggers.Add(CreateLevelTrigger("Warning", MaterialIcons.AlertCircleOutline, "Yellow"));
				levelStyle.Triggers.Add(CreateLevelTrigger("Critical", MaterialIcons.CloseCircleOutline, "Red"));
				levelStyle.Triggers.Add(CreateLevelTrigger("Performance", MaterialIcons.Speedometer, "LightGreen"));
				// This fallback glyph shows when Level matches none of the four triggers; a level
				// such as "Debug" gets the alert glyph with the base style's text color.
				levelStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = MaterialIcons.AlertCircleOutline });
				levelLabel.SetValue(VisualElement.StyleProperty, levelStyle);
				grid.Children.Add(levelLabel);

				// Message and details
				StackLayout stackLayout = new StackLayout();
				// Column 1 is the star column, beside the icon column.
				stackLayout.SetValue(Grid.ColumnProperty, 1);
				stackLayout.SetValue(StackBase.SpacingProperty, 1d);

				Label messageLabel = new Label();
				messageLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
				messageLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("Style.Core.Label.Small"));
				messageLabel.SetBinding(Label.TextProperty, new Binding("Message"));
				messageLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
				messageLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
				stackLayout.Children.Add(messageLabel);

				Label argsLabel = new Label();
				argsLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
				argsLabel.SetBinding(Label.TextProperty, new Binding("Args"));
				argsLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);

				Style argsStyle = new Style(typeof(Label));
				argsStyle.BasedOn = (Style)FindStaticResource("Style.Core.Label.Small");
				// The label is visible by default and is hidden only when Args is exactly null; an
				// empty string still leaves an empty, visible line.
				DataTrigger argsTrigger = new DataTrigger(typeof(Label));
				argsTrigger.Binding = new Binding("Args");
				argsTrigger.Value = null;
				argsTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
				argsStyle.Triggers.Add(argsTrigger);
				argsStyle.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
				argsLabel.SetValue(VisualElement.StyleProperty, argsStyle);
				stackLayout.Children.Add(argsLabel);

				grid.Children.Add(stackLayout);
				swipeView.SetValue(ContentView.ContentProperty, grid);
				return swipeView;
			}

			/// <summary>
			/// FindAncestor walks up from the row to the nearest CollectionView, so the command
			/// comes from the list's view model, not from the item.
			/// </summary>
			static Binding CreateDeleteCommandBinding() {
				return new Binding(
					"BindingContext.DeleteItemFromCalculationCommand",
					source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)));
			}

			/// <summary>
			/// Each trigger compares Level with the given text and swaps in that level's glyph and
			/// color; the color is looked up once, when the trigger is built.
			/// </summary>
			DataTrigger CreateLevelTrigger(string level, string glyph, string colorKey) {
				DataTrigger trigger = new DataTrigger(typeof(Label));
				trigger.Binding = new Binding("Level");
				trigger.Value = level;
				trigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = glyph });
				trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindStaticResource(colorKey) });
				return trigger;
			}

			/// <summary>
			/// The root dictionary is searched before the application resources, so a key defined
			/// in both resolves to the root's value. A key found in neither throws a
			/// XamlParseException while the template is being built.
			/// </summary>
			object FindStaticResource(string key) {
				if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object value))
					return value;
				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
					return value;
				throw new XamlParseException($"StaticResource not found for key {key}");
			}
		}
	}
}
