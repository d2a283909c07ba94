/*
 * Shows the initial setup modal with its view model as binding context, and forwards the page's
 * Loaded, appearing and disappearing events to that view model.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class InitialSetupModalPage : ContentPage
{
    private readonly InitialSetupModalPageViewModel _viewModel;

    public InitialSetupModalPage(InitialSetupModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        _viewModel = viewModel;
        // The field keeps the same view model so the finalizer can detach this handler.
        this.Loaded += ((InitialSetupModalPageViewModel)BindingContext).Pages_Loaded;
    }

    ~InitialSetupModalPage()
    {
        if (_viewModel != null)
            this.Loaded -= _viewModel.Pages_Loaded;
    }
    
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model's handler is swallowed here, so it cannot escape this
        // override.
        try {
            ((InitialSetupModalPageViewModel)BindingContext).OnAppearing();
        } catch (Exception) {}
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try {
            ((InitialSetupModalPageViewModel)BindingContext).OnDisappearing();
        } catch (Exception) {}
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back button to its default handling.
        return false;
    }
}
