/*
 * Backs a MAUI resource dictionary whose entries are declared in paired XAML.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;


public partial class ListViewItemTemplates : ResourceDictionary
{
  public ListViewItemTemplates()
  {
    // Loads the XAML-declared entries; without this call the dictionary stays empty.
    InitializeComponent();
  }
}
