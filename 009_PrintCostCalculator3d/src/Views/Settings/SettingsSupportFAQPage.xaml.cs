/*
 * Page that binds to the view model passed to its constructor and forwards its disappearing event
 * to that view model.
 */
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsSupportFAQPage : ContentPage
{
    public SettingsSupportFAQPage(SettingsSupportFAQPageViewModel viewModel)
    {
        this.InitializeComponent();
        this.BindingContext = viewModel;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        // A binding context of another type gives null, so the call is skipped; any exception from
        // the view model is discarded.
        try
        {
            (this.BindingContext as SettingsSupportFAQPageViewModel)?.OnDisappearing();
        }
        catch (Exception)
        {
        }
    }
}
