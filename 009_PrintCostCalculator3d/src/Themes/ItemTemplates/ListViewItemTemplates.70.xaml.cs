/*
 * Code-behind for a MAUI resource dictionary defined in XAML.
 */
using Microsoft.Maui.Controls;

namespace PrintCostCalculator3d.Themes.ItemTemplates;
public partial class ListViewItemTemplates : Microsoft.Maui.Controls.ResourceDictionary
{
	public ListViewItemTemplates()
	{
		// Loads the XAML-declared resources; without this the dictionary stays empty.
		InitializeComponent();
	}
}
