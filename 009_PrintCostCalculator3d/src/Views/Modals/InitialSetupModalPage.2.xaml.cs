/*
 * Code-behind for a modal page; construction only builds its XAML-declared layout.
 */
namespace PrintCostCalculator3d.Views.Modals;

public partial class InitialSetupModalPage : ContentPage
{
    public InitialSetupModalPage()
    {
        // Must run before any XAML-named element is accessed.
        InitializeComponent();
    }
}
