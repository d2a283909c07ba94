/*
 * Resource dictionary whose group header templates come from its XAML.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewGroupHeaderTemplates : ResourceDictionary
{
	/// <summary>
	/// Loads the XAML resources; without it the dictionary stays empty.
	/// </summary>
	public ListViewGroupHeaderTemplates() => InitializeComponent();
}
