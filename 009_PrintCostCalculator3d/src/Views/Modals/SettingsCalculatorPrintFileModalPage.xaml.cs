/*
 * Hosts the print-file calculator settings modal: the injected view model becomes the binding
 * context, and page appear/disappear events are forwarded to it.
 */
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class SettingsCalculatorPrintFileModalPage : ContentPage
{

    public SettingsCalculatorPrintFileModalPage(SettingsCalculatorPrintFileModalPageViewModel viewModel)
    {
        InitializeComponent();
        // OnAppearing and OnDisappearing cast BindingContext back to this view model type.
        BindingContext = viewModel;
    }    
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model's handler is swallowed, so the page still appears.
        try
        {
            ((SettingsCalculatorPrintFileModalPageViewModel)BindingContext).OnAppearing();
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
            ((SettingsCalculatorPrintFileModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // False leaves the back press unhandled, so the platform's default back navigation runs.
        return false;
    }
}
