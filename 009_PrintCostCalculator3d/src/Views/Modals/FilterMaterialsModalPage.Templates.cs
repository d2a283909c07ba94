namespace PrintCostCalculator3d.Views.Modals;

public partial class FilterMaterialsModalPage
{
    private sealed partial class ColorChipTemplate
    {
        /// <summary>
        /// Elements whose resources the colour-chip template searches first; none when it is built from
        /// InitializeComponent (FilterMaterialsModalPage.Layout.cs), so lookups go to the application resources.
        /// </summary>
        readonly object[]? parentValues = null;
    }
}
