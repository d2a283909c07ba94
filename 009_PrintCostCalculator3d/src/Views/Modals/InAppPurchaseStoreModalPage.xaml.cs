/*
 * A modal page that takes its view model as binding context and passes its appearing and
 * disappearing events on to that view model.
 */
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class InAppPurchaseStoreModalPage : ContentPage
{
    public InAppPurchaseStoreModalPage(InAppPurchaseStoreModalPageViewModel? viewModel) : base()
    {
        InitializeComponent();
        // A null view model makes the later forwarding calls throw, which their empty catch blocks
        // absorb.
        BindingContext = viewModel;
    }

    protected async override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            await (this.BindingContext as InAppPurchaseStoreModalPageViewModel)!.OnAppearing();
        }
        catch (Exception)
        {
        }
    }
    
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            (this.BindingContext as InAppPurchaseStoreModalPageViewModel)!.OnDisappearing();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Returning false leaves the back press unhandled, so the default back navigation still runs.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        return false;   
    }
}
