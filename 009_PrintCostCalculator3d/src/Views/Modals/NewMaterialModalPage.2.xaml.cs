/*
 * Constructs a modal content page whose controls come from its markup.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class NewMaterialModalPage : ContentPage
{
    public NewMaterialModalPage()
    {
        // Builds the markup-defined controls, so it must run first in the constructor.
        InitializeComponent();
    }
}
