/*
 * Code-behind for a resource dictionary whose entries are declared in XAML.
 */
using TelmeNia.Shared.Core.Converters;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewSwipeTemplates : ResourceDictionary
{
    #region Constructor
    public ListViewSwipeTemplates()
    {
        // Without this call, the resources in the markup are never loaded.
        InitializeComponent();
    }
    #endregion
}
