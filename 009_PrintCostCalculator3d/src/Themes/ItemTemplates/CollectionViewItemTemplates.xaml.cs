/*
 * Backs a MAUI resource dictionary whose constructor loads its XAML-declared resources.
 */
using Microsoft.Maui.Controls;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class CollectionViewItemTemplates : ResourceDictionary
{
    public CollectionViewItemTemplates()
    {
        InitializeComponent();
    }
}
