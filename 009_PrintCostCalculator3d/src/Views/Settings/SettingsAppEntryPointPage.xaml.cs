/*
 * Settings page that receives its view model through the constructor, binds to it, and passes the
 * page's disappearing event on to that view model.
 */
using PrintCostCalculator3d.ViewModels.Settings;
using Microsoft.Maui.Controls.Xaml;

namespace PrintCostCalculator3d.Views.Settings;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SettingsAppEntryPointPage : ContentPage {
    #region Constructor

    public SettingsAppEntryPointPage(SettingsAppEntryPointPageViewModel viewModel) {
        InitializeComponent();
        BindingContext = viewModel;
    }

    protected override void OnDisappearing() {
        base.OnDisappearing();
        try {
            // The type check skips the call if the binding context was replaced by another type,
            // and the catch keeps view model errors from escaping this event.
            if (BindingContext is SettingsAppEntryPointPageViewModel vm) {
                vm.OnDisappearing();
            }
        } catch (Exception) {
            // Ignore the errors
        }
    }
    #endregion
}
