/*
 * Shows a modal page whose bindings and lifecycle handling come from the view model passed to the
 * constructor. The page forwards its Loaded, appearing and disappearing events to that view model,
 * and any exception from appearing or disappearing is written to debug output rather than
 * rethrown.
 */
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels.Modals;
using System.Diagnostics;

namespace PrintCostCalculator3d.Views.Modals;

public partial class NewManufacturerModalPage : ContentPage
{
    #region Constructor
    public NewManufacturerModalPage(NewManufacturerModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        Loaded += ((NewManufacturerModalPageViewModel)BindingContext).Pages_Loaded;
    }

    ~NewManufacturerModalPage()
    {
        // The finalizer unsubscribes by casting BindingContext again, so BindingContext must still
        // hold the same view model by then.
        Loaded -= ((NewManufacturerModalPageViewModel)BindingContext).Pages_Loaded;
    }
    #endregion

    #region Overrides
    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            ((NewManufacturerModalPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception exc)
        {
            Debug.WriteLine("Error in NewManufacturerModalPage");
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((NewManufacturerModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception exc)
        {
            Debug.WriteLine("Error in NewManufacturerModalPage");
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false lets the platform's usual back-button handling run.
        return false;
    }
    #endregion
}
