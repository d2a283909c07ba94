using TelmeNia.Shared.Core.Documentation;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class CollectionViewItemTemplates : global::Microsoft.Maui.Controls.ResourceDictionary
    {
    }
}
