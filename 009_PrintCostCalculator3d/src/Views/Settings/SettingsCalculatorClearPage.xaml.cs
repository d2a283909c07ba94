/*
 * Shows a settings page bound to the view model passed to its constructor, and tells that view
 * model when the page disappears.
 */
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsCalculatorClearPage : ContentPage
{
    public SettingsCalculatorClearPage(SettingsCalculatorClearPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // The cast needs BindingContext to still hold that view model; any exception from the cast
        // or the handler is caught and dropped.
        try
        {
            ((SettingsCalculatorClearPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }
}
