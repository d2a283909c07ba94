/*
 * Code-behind for a XAML-compiled resource dictionary whose constructor loads the paired markup.
 */
using TelmeNia.Shared.FontIcons;
using PrintCostCalculator3d.Controls;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListViewHeaderTemplates : ResourceDictionary
    {
        public ListViewHeaderTemplates()
        {
            // Without this call, the dictionary's resources are never loaded.
            InitializeComponent();
        }
    }
}
