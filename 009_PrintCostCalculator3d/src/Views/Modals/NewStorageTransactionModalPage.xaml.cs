/*
 * Hosts a modal page for a new storage transaction, binding it to an injected view model and
 * passing the page's Loaded, appearing and disappearing events to it.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class NewStorageTransactionModalPage : ContentPage
{

    public NewStorageTransactionModalPage(NewStorageTransactionModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        this.Loaded += viewModel.Pages_Loaded;
    }

    ~NewStorageTransactionModalPage()
    {
        // Unhooks Loaded from whichever view model is bound when the finalizer runs.
        this.Loaded -= (BindingContext as NewStorageTransactionModalPageViewModel).Pages_Loaded;
    }

    #region Methods
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Base logic runs first, and any exception from the view model's handler is caught and
        // dropped.
        try
        {
            (BindingContext as NewStorageTransactionModalPageViewModel).OnAppearing();
        }
        catch (Exception exc)
        {

        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            (BindingContext as NewStorageTransactionModalPageViewModel).OnDisappearing();
        }
        catch (Exception exc)
        {

        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false lets default back navigation go ahead instead of cancelling it.
        return false;
    }
    #endregion
}
