/*
 * Code-behind for a XAML resource dictionary, matching the swipe-template dictionary's setup.
 */
using TelmeNia.Shared.Core.Converters;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class SfChartTooltipTemplates : ResourceDictionary
{
    #region Constructor
    public SfChartTooltipTemplates()
    {
        // Loads the resources declared in the paired markup into this dictionary.
        InitializeComponent();
    }
    #endregion
}
