/*
 * Binds the cloud sync settings page to an injected view model and forwards page appear and
 * disappear events to it, discarding any exception those handlers throw.
 */
namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsCloudSyncPage : ContentPage
{
    #region Constructor
    public SettingsCloudSyncPage(ViewModels.Settings.SettingsCloudSyncPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
    #endregion

    #region Lifecycle events
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            // Awaiting inside the try catches view model failures here, since exceptions escaping
            // an async void method would surface on the UI thread.
            await (this.BindingContext as ViewModels.Settings.SettingsCloudSyncPageViewModel)!.OnAppearing();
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
            (this.BindingContext as ViewModels.Settings.SettingsCloudSyncPageViewModel)!.OnDisappearing();
        }
        catch (Exception)
        {
        }
    }
    #endregion
}
