/*
 * Code-behind that lets the XAML resource dictionary be instantiated, loading its markup on
 * construction.
 */
namespace PrintCostCalculator3d.Themes.Controls.Core;

public partial class SearchableListView : ResourceDictionary
{
	public SearchableListView()
	{
		InitializeComponent();
    }
}
