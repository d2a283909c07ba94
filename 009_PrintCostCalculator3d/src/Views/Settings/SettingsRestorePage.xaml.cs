/*
 * Page whose constructor sets the supplied view model as binding context, then forwards appearing
 * and disappearing to it.
 */
using PrintCostCalculator3d.ViewModels.Settings;
namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsRestorePage : ContentPage
{
    public SettingsRestorePage(SettingsRestorePageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Exceptions from the view model are swallowed, and a non-matching binding context skips
        // the call.
        try
        {
            (BindingContext as SettingsRestorePageViewModel)?.OnAppearing();
        }
        catch (Exception) { }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Same handling as on appearing.
        try
        {
            (BindingContext as SettingsRestorePageViewModel)?.OnDisappearing();
        }
        catch (Exception) { }
    }
}
