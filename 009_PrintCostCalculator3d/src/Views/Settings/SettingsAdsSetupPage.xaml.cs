using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

/// <summary>
/// A content page for setting up ads in the settings of the application.
/// </summary>
public partial class SettingsAdsSetupPage : ContentPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SettingsAdsSetupPage"/> class.
    /// </summary>
    public SettingsAdsSetupPage(SettingsAdsSetupPageViewModel viewModel)
    {
        InitializeComponent();
        // The switch binding to ShowPersonalizedAds resolves against this view model.
        BindingContext = viewModel;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Runs after the base handler; any exception from the view model's cleanup is caught and
        // ignored, so leaving the page never fails because of it.
        try
        {
            (BindingContext as SettingsAdsSetupPageViewModel)?.OnDisappearing();
        }
        catch(Exception)
        {
        }
    }
}
