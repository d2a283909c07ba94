/*
 * Binds a settings page to its injected view model and notifies that view model whenever the page
 * disappears.
 */
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsAndroidSpecificPage : ContentPage
{
    public SettingsAndroidSpecificPage(SettingsAndroidSpecificPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Exceptions from the cast or the view model's handler are swallowed, so leaving the page
        // still completes.
        try
        {
            ((SettingsAndroidSpecificPageViewModel)this.BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }
}
