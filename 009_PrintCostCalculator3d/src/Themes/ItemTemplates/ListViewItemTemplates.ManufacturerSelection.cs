/*
 * Builds, in code, the row layout for a list of manufacturers. Each row is a three-column grid: a
 * fixed building icon, a label bound to the name and debitor number, and a status icon whose style
 * switches on IsActive. Styles and colours come from FindResource, which searches root first and
 * then the application resources.
 */
using System.Collections.Generic;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
	public partial class ListViewItemTemplates : ResourceDictionary
	{
		private sealed partial class ManufacturerSelectionRowTemplate
		{
			/// <summary>
			/// Creates new controls on every call. Their bindings resolve against the grid's
			/// binding context, so every manufacturer row shares this layout.
			/// </summary>
			internal object LoadDataTemplate()
			{
				Grid grid = new()
				{
					Padding = new Thickness(8, 6),
					ColumnSpacing = 8,
					ColumnDefinitions = new ColumnDefinitionCollection(
						new ColumnDefinition(GridLength.Auto),
						new ColumnDefinition(GridLength.Star),
						new ColumnDefinition(GridLength.Auto)),
				};
				// The name scope registers the grid under "Grid" so that it can be looked up by
				// name within this template.
				NameScope nameScope = new();
				NameScope.SetNameScope(grid, nameScope);
				((INameScope)nameScope).RegisterName("Grid", grid);
				if (grid.StyleId == null)
				{
					grid.StyleId = "Grid";
				}

				Label iconLabel = new()
				{
					Text = MaterialIcons.Domain,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Start,
					Style = (Style)FindResource("Style.Core.Label.Icon.MaterialDesign"),
					FontSize = 12,
				};
				grid.Children.Add(iconLabel);

				FormattedString formattedName = new();
				Span nameSpan = new();
				// Name "Alpha" with DebitorNumber 1001 renders as "Alpha (1001)".
				nameSpan.SetBinding(Span.TextProperty, new Binding(nameof(Manufacturer.Name)));
				formattedName.Spans.Add(nameSpan);
				formattedName.Spans.Add(new Span { Text = " (" });
				Span debitorSpan = new();
				debitorSpan.SetBinding(Span.TextProperty, new Binding(nameof(Manufacturer.DebitorNumber)));
				formattedName.Spans.Add(debitorSpan);
				formattedName.Spans.Add(new Span { Text = ")" });

				Label nameLabel = new()
				{
					VerticalTextAlignment = TextAlignment.Center,
					Style = (Style)FindResource("Style.Core.Label.Default"),
					FormattedText = formattedName,
				};
				Grid.SetColumn(nameLabel, 1);
				grid.Children.Add(nameLabel);

				Style statusStyle = new(typeof(Label))
				{
					BasedOn = (Style)FindResource("Style.Core.Label.Icon.MaterialDesign"),
				};
				// The trigger compares the bound IsActive with the string "False". When they
				// match, its setters override the style's default green check with a red cross.
				DataTrigger inactiveTrigger = new(typeof(Label))
				{
					Binding = new Binding(nameof(Manufacturer.IsActive)),
					Value = "False",
				};
				inactiveTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = MaterialIcons.Cross });
				inactiveTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("Red") });
				statusStyle.Triggers.Add(inactiveTrigger);
				// These default setters apply whenever the trigger does not match, including when
				// IsActive is true.
				statusStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = MaterialIcons.Check });
				statusStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("Green") });

				Label statusLabel = new()
				{
					VerticalTextAlignment = TextAlignment.Center,
					Style = statusStyle,
				};
				Grid.SetColumn(statusLabel, 2);
				grid.Children.Add(statusLabel);

				return grid;
			}

			/// <summary>
			/// The first match wins, so an entry in root shadows an application resource with the
			/// same key. A key missing from both throws, which stops the template from being built.
			/// </summary>
			private object FindResource(string key)
			{
				if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object localValue))
				{
					return localValue;
				}
				if (Application.Current?.Resources is ResourceDictionary appResources && appResources.TryGetValue(key, out object appValue))
				{
					return appValue;
				}
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}
