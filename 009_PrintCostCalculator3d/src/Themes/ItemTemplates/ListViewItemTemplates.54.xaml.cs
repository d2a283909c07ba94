/*
 * Code-behind that makes a XAML-defined resource dictionary constructible from code.
 */
using Microsoft.Maui.Controls;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        public ListViewItemTemplates()
        {
            // Loads the paired XAML resources; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
