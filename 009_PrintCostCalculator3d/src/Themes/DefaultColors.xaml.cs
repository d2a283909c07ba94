/*
 * Backs a compiled XAML resource dictionary, loading its markup-defined entries on construction.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace PrintCostCalculator3d.Themes;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DefaultColors : ResourceDictionary
{
    public DefaultColors()
    {
        // Without this call the dictionary stays empty.
        InitializeComponent();
    }
}
