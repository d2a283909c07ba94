/*
 * Binds the calculator export settings page to its view model and forwards the page's
 * disappearance to it, swallowing any exception.
 */
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsCalculatorExportPage : ContentPage
{
    public SettingsCalculatorExportPage(SettingsCalculatorExportPageViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // If the binding context isn't this view model type, the cast gives null and the call is
        // skipped.
        try
        {
            (BindingContext as SettingsCalculatorExportPageViewModel)?.OnDisappearing();
        }
        catch (Exception) { }
    }
}
