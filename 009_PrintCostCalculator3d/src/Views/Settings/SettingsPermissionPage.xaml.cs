/*
 * Shows a settings page bound to an injected view model and forwards the page's appear and
 * disappear events to it, discarding any exception either call raises.
 */
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

/// <summary>
/// Settings page
/// </summary>
public partial class SettingsPermissionPage : ContentPage
{
    public SettingsPermissionPage(SettingsPermissionPageViewModel viewModel)
    {
        InitializeComponent();
        // The lifecycle overrides cast this back to the view model type, so another BindingContext
        // type makes those calls fail silently.
        BindingContext = viewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            // Awaited inside async void, so errors must be caught here rather than by a caller.
            await ((SettingsPermissionPageViewModel)BindingContext).OnAppearing();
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
            ((SettingsPermissionPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }
}
