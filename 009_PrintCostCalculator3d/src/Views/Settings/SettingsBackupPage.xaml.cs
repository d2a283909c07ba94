using PrintCostCalculator3d.ViewModels.Settings;
namespace PrintCostCalculator3d.Views.Settings;

/// <summary>
/// Settings page to back up settings and data; its view class was absent, this is the plainest form, made like its
/// neighbour SettingsRestorePage.
/// </summary>
public partial class SettingsBackupPage : ContentPage
{
    public SettingsBackupPage(SettingsBackupPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            (BindingContext as SettingsBackupPageViewModel)?.OnAppearing();
        }
        catch (Exception) { }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            (BindingContext as SettingsBackupPageViewModel)?.OnDisappearing();
        }
        catch (Exception) { }
    }
}
