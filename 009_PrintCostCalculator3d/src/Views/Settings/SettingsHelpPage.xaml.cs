/*
 * Loads the settings help page's markup, then binds the page to the view model passed in.
 */
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsHelpPage : ContentPage
{
    public SettingsHelpPage(SettingsHelpPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
