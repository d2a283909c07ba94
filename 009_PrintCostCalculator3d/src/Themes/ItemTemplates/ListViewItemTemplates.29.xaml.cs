/*
 * Code-behind for a XAML resource dictionary compiled ahead of time, whose constructor fills it
 * from its markup.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Print3d.Core.Enums;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        public ListViewItemTemplates()
        {
            // Generated from the paired XAML; without this call, the dictionary holds none of its
            // declared resources.
            InitializeComponent();
        }
    }
}
