/*
 * Shows the quick-start modal, binding it to an injected view model and passing appear and
 * disappear events on to it.
 */
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class QuickStartModalPage : ContentPage
{
    public QuickStartModalPage(QuickStartModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
    ~QuickStartModalPage()
    {
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            (BindingContext as QuickStartModalPageViewModel)?.OnAppearing();
        }
        catch (Exception)
        { }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            (BindingContext as QuickStartModalPageViewModel)?.OnDisappearing();
        }
        catch (Exception)
        { }
    }
    protected override bool OnBackButtonPressed()
    {
        // Returning false lets the default back navigation go ahead.
        return false;
    }


}
