/*
 * A MAUI settings page that receives its view model through the constructor, binds to it and tells
 * it when the page leaves the screen.
 */
using Microsoft.Maui.Controls;

namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsDebuggerPage : ContentPage
{
    
    public SettingsDebuggerPage(ViewModels.Settings.SettingsDebuggerPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Exceptions from the cast or the view model's handler are swallowed, so leaving the page
        // never throws.
        try
        {
            ((ViewModels.Settings.SettingsDebuggerPageViewModel)BindingContext).OnDisappearing();
        }
        catch { /* Bypass */ }
    }
}
