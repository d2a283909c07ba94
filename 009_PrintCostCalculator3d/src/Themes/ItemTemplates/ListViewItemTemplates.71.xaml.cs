/*
 * Resource dictionary filled at construction from its paired XAML markup.
 */
using Microsoft.Maui.Controls;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
    public ListViewItemTemplates()
    {
        // Without this call the dictionary stays empty.
        InitializeComponent();
    }
}
