/*
 * Builds in code the list-item view for one print-server entry, which the containing resource
 * dictionary uses as a data template, and returns the root grid. Text, spinner and command
 * bindings read from the item's binding context. The selection checkbox and the refresh command
 * reach up to the enclosing list item and list view. Style triggers change the status text and
 * icon color from the item's connection flags. Resource lookups go through the application
 * resource dictionary, and the theme-dependent colors come from an app-theme binding built by hand
 * through a small value-target service provider.
 */
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;
using System;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
	public partial class ListViewItemTemplates : ResourceDictionary
	{
		private sealed partial class RepetierClientTemplate
		{
			internal object LoadDataTemplate()
			{
				// Three columns: 32 for the checkbox, the remaining width for the text, and 50 for
				// the refresh button. The second row is fixed at 60 to hold the status strip under
				// the name and path.
				Grid grid = new()
				{
					Padding = new Thickness(16, 12),
					ColumnSpacing = 16,
					RowSpacing = 2,
					ColumnDefinitions =
					{
						new ColumnDefinition(new GridLength(32)),
						new ColumnDefinition(GridLength.Star),
						new ColumnDefinition(new GridLength(50)),
					},
					RowDefinitions =
					{
						new RowDefinition(GridLength.Star),
						new RowDefinition(new GridLength(60)),
					},
				};
				// Gives the template its own name scope so that "Grid" and "MessageIcon" can be
				// looked up inside this item.
				INameScope nameScope = new NameScope();
				NameScope.SetNameScope(grid, nameScope);
				nameScope.RegisterName("Grid", grid);
				if (grid.StyleId == null) grid.StyleId = "Grid";

				SfCheckBox checkBox = new();
				Grid.SetRowSpan(checkBox, 2);
				// The box is disabled so it cannot be toggled by hand. It only mirrors the row's
				// selection through the binding below.
				checkBox.SetValue(ToggleButton.IsEnabledProperty, false);
				// Binds two-way to IsSelected on the nearest ListViewItem ancestor, not on the
				// data item, so the check follows list selection.
				checkBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay,
					source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem), 1)));
				grid.Children.Add(checkBox);

				StackLayout infoLayout = new();
				Grid.SetColumn(infoLayout, 1);

				Label serverNameLabel = new()
				{
					HorizontalTextAlignment = TextAlignment.Start,
					LineBreakMode = LineBreakMode.WordWrap,
					Margin = new Thickness(0),
					Style = (Style)Resource("Style.Core.Label.Medium"),
				};
				serverNameLabel.SetBinding(Label.TextProperty, new Binding("ServerName"));
				infoLayout.Children.Add(serverNameLabel);

				Label apiPathLabel = new()
				{
					HorizontalTextAlignment = TextAlignment.Start,
					LineBreakMode = LineBreakMode.WordWrap,
					Margin = new Thickness(0),
					Style = (Style)Resource("Style.Core.Label.Default"),
				};
				// The path is shown through a single bound span inside formatted text rather than
				// through the label's Text property.
				Span apiPathSpan = new();
				apiPathSpan.SetBinding(Span.TextProperty, new Binding("ApiTargetPath"));
				apiPathLabel.FormattedText = new FormattedString { Spans = { apiPathSpan } };
				infoLayout.Children.Add(apiPathLabel);
				grid.Children.Add(infoLayout);

				StackLayout statusLayout = new() { Orientation = StackOrientation.Horizontal };
				Grid.SetRow(statusLayout, 1);
				Grid.SetColumn(statusLayout, 1);

				ActivityIndicator activityIndicator = new()
				{
					HeightRequest = 42,
					WidthRequest = 42,
					Style = (Style)Resource("Style.Core.ActivityIndicator.Default"),
				};
				activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsConnecting"));
				statusLayout.Children.Add(activityIndicator);

				Label messageIcon = new();
				nameScope.RegisterName("MessageIcon", messageIcon);
				if (messageIcon.StyleId == null) messageIcon.StyleId = "MessageIcon";
				messageIcon.Text = MaterialIcons.ServerNetwork;
				messageIcon.FontSize = 18;
				messageIcon.VerticalTextAlignment = TextAlignment.Center;
				messageIcon.HorizontalTextAlignment = TextAlignment.Start;

				// Trigger setters override the style's own setters while their conditions hold.
				// With IsOnline true, the icon is green when AuthenticationFailed is false and red
				// when it is true. In every other case it falls back to the theme gray set below.
				Style messageIconStyle = new(typeof(Label)) { BasedOn = (Style)Resource("Style.Core.Label.Icon.MaterialDesign") };
				messageIconStyle.Triggers.Add(new MultiTrigger(typeof(Label))
				{
					Conditions =
					{
						new BindingCondition { Binding = new Binding("AuthenticationFailed"), Value = "False" },
						new BindingCondition { Binding = new Binding("IsOnline"), Value = "True" },
					},
					Setters = { new Setter { Property = Label.TextColorProperty, Value = Resource("Green") } },
				});
				messageIconStyle.Triggers.Add(new MultiTrigger(typeof(Label))
				{
					Conditions =
					{
						new BindingCondition { Binding = new Binding("AuthenticationFailed"), Value = "True" },
						new BindingCondition { Binding = new Binding("IsOnline"), Value = "True" },
					},
					Setters = { new Setter { Property = Label.TextColorProperty, Value = Resource("Red") } },
				});
				messageIconStyle.Setters.Add(ThemeSetter(Label.TextColorProperty, "Gray800", "Gray200"));
				messageIcon.Style = messageIconStyle;
				statusLayout.Children.Add(messageIcon);

				Label statusLabel = new()
				{
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Start,
					LineBreakMode = LineBreakMode.CharacterWrap,
				};
				// No base Text is set, so the label shows text only when one trigger matches.
				// Example: IsConnecting false, IsOnline true and AuthenticationFailed true match
				// only the third trigger and show the authentication-failed message. When
				// IsConnecting is true, the data trigger shows the connecting message.
				Style statusStyle = new(typeof(Label)) { BasedOn = (Style)Resource("Style.Core.Label.Small") };
				statusStyle.Triggers.Add(new MultiTrigger(typeof(Label))
				{
					Conditions =
					{
						new BindingCondition { Binding = new Binding("IsConnecting"), Value = "False" },
						new BindingCondition { Binding = new Binding("IsOnline"), Value = "False" },
					},
					Setters = { new Setter { Property = Label.TextProperty, Value = Strings.PrintServerIsOffline } },
				});
				statusStyle.Triggers.Add(new MultiTrigger(typeof(Label))
				{
					Conditions =
					{
						new BindingCondition { Binding = new Binding("IsConnecting"), Value = "False" },
						new BindingCondition { Binding = new Binding("IsOnline"), Value = "True" },
						new BindingCondition { Binding = new Binding("AuthenticationFailed"), Value = "False" },
					},
					Setters = { new Setter { Property = Label.TextProperty, Value = Strings.PrintServerIsOnline } },
				});
				statusStyle.Triggers.Add(new MultiTrigger(typeof(Label))
				{
					Conditions =
					{
						new BindingCondition { Binding = new Binding("IsConnecting"), Value = "False" },
						new BindingCondition { Binding = new Binding("IsOnline"), Value = "True" },
						new BindingCondition { Binding = new Binding("AuthenticationFailed"), Value = "True" },
					},
					Setters = { new Setter { Property = Label.TextProperty, Value = Strings.PrintServerOnlineButAuthenticationFailed } },
				});
				statusStyle.Triggers.Add(new DataTrigger(typeof(Label))
				{
					Binding = new Binding("IsConnecting"),
					Value = "True",
					Setters = { new Setter { Property = Label.TextProperty, Value = Strings.PrintServerIsConnectingDots } },
				});
				statusStyle.Setters.Add(ThemeSetter(Label.TextColorProperty, "Gray800", "Gray200"));
				statusLabel.Style = statusStyle;
				statusLayout.Children.Add(statusLabel);
				grid.Children.Add(statusLayout);

				Button refreshButton = new();
				// Enabled state comes from IsConnecting passed through the converter from the
				// application resources.
				refreshButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsConnecting",
					converter: (IValueConverter)Resource("BooleanReverseVisibilityConverter")));
				Grid.SetColumn(refreshButton, 2);
				Grid.SetRowSpan(refreshButton, 2);
				refreshButton.Style = (Style)Resource("Style.Core.Button.Icon.MaterialDesign");
				// The command lives on the view model of the nearest SfListView ancestor. The
				// parameter "." passes this row's own data item, so the handler knows which server
				// to refresh.
				refreshButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.RefreshItemCommand",
					source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SfListView), 1)));
				refreshButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
				refreshButton.Text = MaterialIcons.Reload;
				refreshButton.Background = Brush.Transparent;
				refreshButton.SetDynamicResource(Button.TextColorProperty, "PrimaryColor");
				grid.Children.Add(refreshButton);

				return grid;
			}

			/// <summary>
			/// Every style, color and converter in this template is resolved from
			/// Application.Current.Resources at the moment the template is built.
			/// </summary>
			private static object Resource(string key) => Application.Current.Resources[key];

			private static Setter ThemeSetter(BindableProperty property, string lightKey, string darkKey)
			{
				// The setter is created before its value because it is itself the target object
				// handed to the theme binding.
				Setter setter = new() { Property = property };
				setter.Value = ThemeBinding(lightKey, darkKey, setter, property);
				return setter;
			}

			private static BindingBase ThemeBinding(string lightKey, string darkKey, object target, BindableProperty property)
			{
				// Light and Dark are resolved once here, and the extension then yields a binding
				// that picks between them by the current app theme.
				IMarkupExtension<BindingBase> extension = new AppThemeBindingExtension
				{
					Light = Resource(lightKey),
					Dark = Resource(darkKey),
				};
				return extension.ProvideValue(new ValueTarget(target, property));
			}

			/// <summary>
			/// Minimal service provider for ProvideValue. It answers only IProvideValueTarget,
			/// returning itself with the given target object and property, and returns null for any
			/// other service type.
			/// </summary>
			private sealed class ValueTarget(object targetObject, object targetProperty) : IServiceProvider, IProvideValueTarget
			{
				public object TargetObject => targetObject;

				public object TargetProperty => targetProperty;

				public object GetService(Type serviceType) => serviceType == typeof(IProvideValueTarget) ? this : null;
			}
		}
	}
}
