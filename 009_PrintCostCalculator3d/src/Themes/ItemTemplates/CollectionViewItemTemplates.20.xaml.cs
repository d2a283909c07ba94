using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;


namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class CollectionViewItemTemplates : ResourceDictionary
    {

    }
}
