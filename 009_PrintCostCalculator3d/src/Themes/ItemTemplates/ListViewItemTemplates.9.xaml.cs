/*
 * Builds one list row as a four-column Grid: a file icon, the item's Name, its volume or weight,
 * and its print time. The row's labels take their styles and converter from FindTemplateResource,
 * which checks this dictionary first and then the application's resources. The third label's text
 * is chosen by a style trigger rather than by a direct binding, so the trigger decides between
 * volume and weight.
 */
#pragma warning disable
namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Themes\\ItemTemplates\\ListViewItemTemplates.xaml")]
    public partial class ListViewItemTemplates : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        
        /// <summary>
        /// Builds a new row tree each time it is called, so every row gets its own Grid, labels and
        /// trigger style. It returns the root Grid typed as object.
        /// </summary>
        private object LoadDataTemplate()
        {
            global::Microsoft.Maui.Controls.Grid __that = new global::Microsoft.Maui.Controls.Grid();
            global::Microsoft.Maui.Controls.Internals.NameScope __nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
            // Registers the Grid under the name "Grid" in its own name scope, so name lookups
            // inside the row resolve against this row and not a sibling row.
            global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(__that, __nameScope);
            ((global::Microsoft.Maui.Controls.Internals.INameScope)__nameScope).RegisterName("Grid", __that);
            // Sets StyleId only when it is still null, leaving any value already assigned in
            // place.
            if (__that.StyleId is null)
                __that.StyleId = "Grid";
            // Two-value Thickness means 8 units left and right and 6 units top and bottom.
            __that.SetValue(global::Microsoft.Maui.Controls.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(8, 6));
            __that.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnSpacingProperty, 8d);
            // Only the second column is Star, so the name column takes the width left after the
            // icon, size and time columns are measured.
            __that.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty, new global::Microsoft.Maui.Controls.ColumnDefinitionCollection(new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto), new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Star), new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto), new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto)));
            {
                global::Microsoft.Maui.Controls.Label __that2 = new global::Microsoft.Maui.Controls.Label();
                // Grid.Column is never set here, so the icon sits in column 0. The FontSize of 12
                // set below is a local value and overrides any size in the icon style.
                __that2.SetValue(global::Microsoft.Maui.Controls.Label.TextProperty, global::TelmeNia.Shared.FontIcons.MaterialIcons.FileOutline);
                __that2.SetValue(global::Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
                __that2.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Start);
                var __styleValue = FindTemplateResource("Style.Core.Label.Icon.MaterialDesign");
                __that2.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, __styleValue);
                __that2.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 12d);
                __that.Children.Add(__that2);
            }
            {
                global::Microsoft.Maui.Controls.Label __that3 = new global::Microsoft.Maui.Controls.Label();
                __that3.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
                __that3.SetValue(global::Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
                var __styleValue1 = FindTemplateResource("Style.Core.Label.Default");
                __that3.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, __styleValue1);
                // Binds to the row item's Name, which is the item the list assigns as the
                // BindingContext.
                __that3.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Name"));
                __that.Children.Add(__that3);
            }
            {
                global::Microsoft.Maui.Controls.Label __that4 = new global::Microsoft.Maui.Controls.Label();
                __that4.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 2);
                __that4.SetValue(global::Microsoft.Maui.Controls.Label.LineBreakModeProperty, global::Microsoft.Maui.LineBreakMode.NoWrap);
                __that4.SetValue(global::Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
                {
                    // Uses a local style because the text depends on a trigger. It is BasedOn the
                    // small label style, so the other properties still come from that shared
                    // resource.
                    var __styleValue2 = new global::Microsoft.Maui.Controls.Style(typeof(global::Microsoft.Maui.Controls.Label));
                    __styleValue2.BasedOn = (global::Microsoft.Maui.Controls.Style)FindTemplateResource("Style.Core.Label.Small");
                    // When the bound Volume matches "0", the trigger replaces the Text setter with
                    // a binding to Weight. For example, Volume 0 with Weight 12 shows the Weight
                    // value, while Volume 3.5 shows "3.50 cm3".
                    var __volumeTrigger = new global::Microsoft.Maui.Controls.DataTrigger(typeof(global::Microsoft.Maui.Controls.Label))
                    {
                        Binding = new global::Microsoft.Maui.Controls.Binding("Volume"),
                        Value = "0",
                    };
                    __volumeTrigger.Setters.Add(new global::Microsoft.Maui.Controls.Setter
                    {
                        Property = global::Microsoft.Maui.Controls.Label.TextProperty,
                        Value = new global::Microsoft.Maui.Controls.Binding("Weight"),
                    });
                    __styleValue2.Triggers.Add(__volumeTrigger);
                    // Default text when the trigger is inactive. Volume 1234.5 formats with N2 as
                    // "1,234.50 cm3" under a culture that uses a comma as the group separator.
                    __styleValue2.Setters.Add(new global::Microsoft.Maui.Controls.Setter
                    {
                        Property = global::Microsoft.Maui.Controls.Label.TextProperty,
                        Value = new global::Microsoft.Maui.Controls.Binding("Volume", stringFormat: "{0:N2} cm3"),
                    });
                    __that4.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, __styleValue2);
                }
                __that.Children.Add(__that4);
            }
            {
                global::Microsoft.Maui.Controls.Label __that5 = new global::Microsoft.Maui.Controls.Label();
                __that5.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 3);
                var __styleValue4 = FindTemplateResource("Style.Core.Label.Small");
                __that5.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, __styleValue4);
                __that5.SetValue(global::Microsoft.Maui.Controls.Label.LineBreakModeProperty, global::Microsoft.Maui.LineBreakMode.NoWrap);
                // PrintTime is passed through the converter found under
                // "DoubleHoursToTimeSpanConverter". If that key is missing, the cast of null
                // yields a binding with no converter.
                __that5.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding(
                    "PrintTime",
                    converter: (global::Microsoft.Maui.Controls.IValueConverter)FindTemplateResource("DoubleHoursToTimeSpanConverter")));
                __that5.SetValue(global::Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
                __that.Children.Add(__that5);
            }
            return __that;
        }

        /// <summary>
        /// Returns the value for key, or null if neither dictionary has it. Callers that cast the
        /// result throw if the stored object has a different type.
        /// </summary>
        private object FindTemplateResource(string key)
        {
            if (TryGetValue(key, out object value))
                return value;
            // Application.Current may be null, and in that case the pattern fails and the lookup
            // falls through to null.
            if (global::Microsoft.Maui.Controls.Application.Current?.Resources is global::Microsoft.Maui.Controls.ResourceDictionary appResources
                && appResources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
