/*
 * Code-behind that builds a MAUI resource dictionary from its XAML markup.
 */
using Microsoft.Maui.Controls;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
    public ListViewItemTemplates()
    {
        // Loads the XAML-declared templates; without it the dictionary stays empty.
        InitializeComponent();
    }
}
