
/*
 * MAUI modal page that binds to an injected view model and forwards its appearing and disappearing
 * events to it.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class SettingsCalculatorProjectNameModalPage : ContentPage
{
    public SettingsCalculatorProjectNameModalPage(SettingsCalculatorProjectNameModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the cast or the view model hook is swallowed, so the page still shows
        // or closes.
        try
        {
            ((SettingsCalculatorProjectNameModalPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception) { }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((SettingsCalculatorProjectNameModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Returning false keeps MAUI's default back handling, so the modal closes.
    /// </summary>
    protected override bool OnBackButtonPressed() => false;
}
