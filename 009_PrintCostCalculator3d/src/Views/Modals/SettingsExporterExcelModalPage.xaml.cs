/*
 * Modal page that takes its view model as binding context and forwards appear and disappear events
 * to it, ignoring any exception those calls throw.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class SettingsExporterExcelModalPage : ContentPage
{
    public SettingsExporterExcelModalPage(SettingsExporterExcelModalPageViewModel viewModel)
    {
        InitializeComponent();
        // The lifecycle handlers cast this back to the view model; if another object replaces it,
        // their calls are skipped.
        this.BindingContext = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        try
        {
            (this.BindingContext as SettingsExporterExcelModalPageViewModel)?.OnAppearing();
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
            (this.BindingContext as SettingsExporterExcelModalPageViewModel)?.OnDisappearing();
        }
        catch (Exception)
        {

        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back press unhandled, so default back navigation proceeds.
        return false;
    }
}
