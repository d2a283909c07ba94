/*
 * Modal content page whose constructor only builds the layout declared in its XAML.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class FirebaseAccountModalPage : ContentPage
{
    #region Constructors
    public FirebaseAccountModalPage()
    {
        // Without this call, the page shows none of its XAML-declared controls.
        InitializeComponent();
    }
    #endregion
}
