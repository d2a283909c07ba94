/*
 * Shows the currency settings page, binds it to the view model passed in, and tells that view
 * model when the page leaves the screen.
 */
using System;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsCalculatorCurrencyPage : ContentPage
{
    public SettingsCalculatorCurrencyPage(SettingsCalculatorCurrencyPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // The cast below relies on the binding context still being that view model; any exception
        // from it or from the view model is dropped, so leaving the page carries on.
        try
        {
            ((SettingsCalculatorCurrencyPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }
}
