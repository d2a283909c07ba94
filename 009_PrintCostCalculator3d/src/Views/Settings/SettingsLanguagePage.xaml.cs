/*
 * Binds the injected view model as the page's binding context and notifies it whenever the page
 * leaves the screen.
 */
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsLanguagePage : ContentPage
{
    public SettingsLanguagePage(SettingsLanguagePageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Any exception from the cast or the view model's handler is discarded, so leaving the
        // page continues regardless.
        try { ((SettingsLanguagePageViewModel)BindingContext).OnDisappearing(); } catch (Exception) { }
    }
}
