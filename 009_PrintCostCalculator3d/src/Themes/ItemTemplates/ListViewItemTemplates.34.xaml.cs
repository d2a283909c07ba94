/*
 * Code-behind for a XAML resource dictionary whose constructor loads its markup-defined resources.
 */
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.Themes.ItemTemplates {
    public partial class ListViewItemTemplates : ResourceDictionary {
        public ListViewItemTemplates() {
            InitializeComponent();
        }
    }
}
