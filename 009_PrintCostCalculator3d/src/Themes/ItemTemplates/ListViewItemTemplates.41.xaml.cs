/*
 * Builds, in code, the visual tree for one customer row in a list: a three-column Grid holding an
 * account icon, a name label bound to FullName, and a green tag label. The tag's text comes from
 * its own style, whose default setter gives the person tag and whose data trigger swaps in the
 * company tag when IsCompany matches "True". Shared styles and colors are read from the current
 * application's resources each time a row is built.
 */
#pragma warning disable

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : Microsoft.Maui.Controls.ResourceDictionary
	{
		private sealed class CustomerItemTemplate
		{
		internal object LoadDataTemplate()
        {
            // Columns are Auto, Star, Auto, so the icon and the tag take only the width they need
            // and the name column gets whatever width remains.
            var Grid = new global::Microsoft.Maui.Controls.Grid
            {
				ColumnSpacing = 8,
				ColumnDefinitions =
				{
				new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto), new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Star), new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto), 
				},
            };
            var Icon = new global::Microsoft.Maui.Controls.Label
            {
				Text = global::TelmeNia.Shared.FontIcons.MaterialIcons.AccountOutline,
				Style = (global::Microsoft.Maui.Controls.Style)(global::Microsoft.Maui.Controls.Application.Current.Resources["Style.Core.Label.Icon.MaterialDesign"]),
				FontSize = 12,
				VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center,
				HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start,
            };
            var NamePart = new global::Microsoft.Maui.Controls.Label
            {
				Style = (global::Microsoft.Maui.Controls.Style)(global::Microsoft.Maui.Controls.Application.Current.Resources["Style.Core.Label.Default"]),
				VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center,
            };
            var CustomerId = new global::Microsoft.Maui.Controls.Label
            {
				// The style is built for this label alone: its base setter shows the person tag,
				// and the trigger overrides that text only while its condition holds.
				Style = new global::Microsoft.Maui.Controls.Style(typeof(global::Microsoft.Maui.Controls.Label))
				{
					BasedOn = (global::Microsoft.Maui.Controls.Style)(global::Microsoft.Maui.Controls.Application.Current.Resources["Style.Core.Label.Primary"]),
					Triggers =
					{
						new global::Microsoft.Maui.Controls.DataTrigger(typeof(global::Microsoft.Maui.Controls.Label))
						{
							Binding = new global::Microsoft.Maui.Controls.Binding()
			{
				// When IsCompany matches the "True" value below, the trigger's setter replaces the
				// person text with the company tag.
				Path = "IsCompany",
			},
							Value = "True",
							Setters =
							{
								new global::Microsoft.Maui.Controls.Setter
					{
						Property = global::Microsoft.Maui.Controls.Label.TextProperty,
						Value = global::PrintCostCalculator3d.Resources.Localization.Strings.TagCompany,
					}
							},
						},
					},
					Setters =
					{
						new global::Microsoft.Maui.Controls.Setter
			{
				Property = global::Microsoft.Maui.Controls.Label.TextProperty,
				Value = global::PrintCostCalculator3d.Resources.Localization.Strings.TagPerson,
			}
					},
				},
				Margin = new global::Microsoft.Maui.Thickness(12, 8),
				TextColor = (global::Microsoft.Maui.Graphics.Color)(global::Microsoft.Maui.Controls.Application.Current.Resources["Green"]),
				VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center,
				HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center,
            };
            {
                Grid.Padding = new global::Microsoft.Maui.Thickness(8, 6);
                // The icon gets no SetColumn call, so it stays in column 0, the default.
                Grid.Children.Add(Icon);
                global::Microsoft.Maui.Controls.Grid.SetColumn(NamePart, 1);
                // The binding names no source, so it resolves against the BindingContext the list
                // assigns to each row.
                NamePart.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("FullName"));
                Grid.Children.Add(NamePart);
                global::Microsoft.Maui.Controls.Grid.SetColumn(CustomerId, 2);
                Grid.Children.Add(CustomerId);
            }
			// Wrapping the grid in a one-element array and taking index 0 returns the same grid
			// instance.
			return new global::Microsoft.Maui.Controls.Grid [] {Grid}[0];
        }
		}
	}
}
