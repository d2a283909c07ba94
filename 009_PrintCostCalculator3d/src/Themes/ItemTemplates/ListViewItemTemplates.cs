/*
 * A MAUI resource dictionary whose constructor loads the resources declared in its XAML markup.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : global::Microsoft.Maui.Controls.ResourceDictionary {
    public ListViewItemTemplates(){
        InitializeComponent();
    }
}
