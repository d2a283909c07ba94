/*
 * Code-behind whose constructor loads this resource dictionary's compiled XAML markup.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ListViewItemTemplates : ResourceDictionary
{

	public ListViewItemTemplates()
	{
		// Without this call, none of the XAML-defined resources are added.
		InitializeComponent();
	}
}
