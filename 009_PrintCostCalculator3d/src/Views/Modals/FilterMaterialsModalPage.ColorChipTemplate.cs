/*
 * Builds the visual for one color entry in the material filter: a selectable chip whose background
 * is the bound color and whose text color and label come from converters. A style based on a
 * shared chip style adds a selection indicator colored like the chip text, a gray outline that
 * follows the light or dark app theme, and a thickness of 2. Every resource key is resolved
 * through the lookup method, so a missing key makes template creation throw.
 */
namespace PrintCostCalculator3d.Views.Modals {

    /// <summary>
    /// Den Partial-Teil (Code-Behind) der XAML-Seite <see cref="FilterMaterialsModalPage"/>.
    /// </summary>
    public partial class FilterMaterialsModalPage : global::Microsoft.Maui.Controls.ContentPage {
        private sealed partial class ColorChipTemplate
        {
            internal global::System.Object LoadDataTemplate()
            {
                global::Syncfusion.Maui.Core.SfChip chip = new global::Syncfusion.Maui.Core.SfChip();

                // Binding "." uses the whole data item as the value, so the item itself must work
                // as a background; the same item feeds both converters below.
                chip.SetBinding(global::Syncfusion.Maui.Core.ButtonBase.BackgroundProperty,
                    new global::Microsoft.Maui.Controls.Binding("."));
                chip.SetBinding(global::Syncfusion.Maui.Core.ButtonBase.TextColorProperty,
                    new global::Microsoft.Maui.Controls.Binding(".",
                        converter: (global::Microsoft.Maui.Controls.IValueConverter)FindStaticResource("ColorToBlackWhiteConverter")));
                chip.SetBinding(global::Syncfusion.Maui.Core.ButtonBase.TextProperty,
                    new global::Microsoft.Maui.Controls.Binding(".",
                        converter: (global::Microsoft.Maui.Controls.IValueConverter)FindStaticResource("ColorToStringConverter")));
                chip.SetValue(global::Syncfusion.Maui.Core.SfChip.ShowSelectionIndicatorProperty, true);

                // A fresh chip and style are built on every call, so no chip or style instance is
                // shared between items.
                global::Microsoft.Maui.Controls.Style style = new global::Microsoft.Maui.Controls.Style(typeof(global::Syncfusion.Maui.Core.SfChip))
                {
                    BasedOn = (global::Microsoft.Maui.Controls.Style)FindStaticResource("Style.Syncfusion.SfChip.ColorSelection"),
                };

                // The indicator color follows the TextColor of the templated parent, so it changes
                // whenever the converter's result does.
                style.Setters.Add(new global::Microsoft.Maui.Controls.Setter
                {
                    Property = global::Syncfusion.Maui.Core.SfChip.SelectionIndicatorColorProperty,
                    Value = new global::Microsoft.Maui.Controls.Binding("TextColor",
                        source: global::Microsoft.Maui.Controls.RelativeBindingSource.TemplatedParent),
                });

                global::Microsoft.Maui.Controls.Setter strokeSetter = new global::Microsoft.Maui.Controls.Setter
                {
                    Property = global::Syncfusion.Maui.Core.ButtonBase.StrokeProperty,
                };
                // Both gray resources are looked up now, so both keys must exist even if one theme
                // is never used.
                global::Microsoft.Maui.Controls.Xaml.AppThemeBindingExtension stroke = new global::Microsoft.Maui.Controls.Xaml.AppThemeBindingExtension
                {
                    Light = FindStaticResource("Gray900"),
                    Dark = FindStaticResource("Gray100"),
                };
                // ProvideValue needs a target. The provider names the setter and its Value
                // property, and the extension turns the two grays into a binding that switches
                // when the app theme changes.
                global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider strokeProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider();
                strokeProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IProvideValueTarget),
                    new global::Microsoft.Maui.Controls.Xaml.Internals.ValueTargetProvider(strokeSetter,
                        global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Microsoft.Maui.Controls.Setter), "Value")));
                strokeSetter.Value = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::Microsoft.Maui.Controls.BindingBase>)stroke).ProvideValue(strokeProvider);
                style.Setters.Add(strokeSetter);

                // This setter is added after the stroke setter and fixes the outline thickness for
                // this style.
                style.Setters.Add(new global::Microsoft.Maui.Controls.Setter
                {
                    Property = global::Syncfusion.Maui.Core.ButtonBase.StrokeThicknessProperty,
                    Value = 2d,
                });

                chip.Style = style;
                return chip;
            }

            /// <summary>
            /// Searches parentValues in enumeration order and returns the first match. For each
            /// entry it checks an element's own Resources, then the entry as a dictionary. If
            /// nothing is found it tries the application resources.
            /// </summary>
            private global::System.Object FindStaticResource(global::System.String key)
            {
                if (parentValues != null)
                {
                    foreach (global::System.Object parent in parentValues)
                    {
                        if (parent is global::Microsoft.Maui.Controls.VisualElement element
                            && element.Resources != null
                            && element.Resources.TryGetValue(key, out global::System.Object resource))
                        {
                            return resource;
                        }
                        if (parent is global::Microsoft.Maui.Controls.ResourceDictionary dictionary
                            && dictionary.TryGetValue(key, out global::System.Object dictionaryResource))
                        {
                            return dictionaryResource;
                        }
                    }
                }
                // If Application.Current is null, this check fails and the key counts as not
                // found.
                if (global::Microsoft.Maui.Controls.Application.Current?.Resources != null
                    && global::Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue(key, out global::System.Object appResource))
                {
                    return appResource;
                }
                // A key found nowhere, for example "Gray100", stops the template from loading
                // here.
                throw new global::System.Collections.Generic.KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
