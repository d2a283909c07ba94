/*
 * Binds the injected view model as the page's context, hands it the page's tabView, and forwards
 * appearing and disappearing events to it, discarding any exceptions they throw.
 */
using System;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class WelcomeModalPage : ContentPage
{
    public WelcomeModalPage(WelcomeModalPageViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;

        // Must follow InitializeComponent, which creates tabView.
        viewModel.tabView = tabView;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        try
        {
            // The cast relies on BindingContext still being the constructor's view model.
            await ((WelcomeModalPageViewModel)BindingContext).OnAppearing();

        }
        catch (Exception){}
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        try
        {
            ((WelcomeModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception){}
    }

    protected override bool OnBackButtonPressed()
    {
        // False leaves the back press unhandled, so default back navigation proceeds.
        return false; 
    }
}
