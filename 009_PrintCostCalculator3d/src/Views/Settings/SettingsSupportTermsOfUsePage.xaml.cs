using PrintCostCalculator3d.ViewModels.Settings;
namespace PrintCostCalculator3d.Views.Settings;

/// <summary>
/// Settings page with the terms of use; its view class was absent, this is the plainest form.
/// </summary>
public partial class SettingsSupportTermsOfUsePage : ContentPage
{
    public SettingsSupportTermsOfUsePage(SettingsSupportTermsOfUsePageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
