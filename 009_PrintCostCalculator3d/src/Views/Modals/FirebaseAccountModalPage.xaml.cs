/*
 * Hosts a modal page whose binding context is the injected view model, and forwards the page's
 * appearing and disappearing events to that view model's matching methods.
 */
using PrintCostCalculator3d.ViewModels.Modals;
using Microsoft.Maui.Controls.Xaml;
using PrintCostCalculator3d.ViewModels.Pages;

namespace PrintCostCalculator3d.Views.Modals;

public partial class FirebaseAccountModalPage : ContentPage
{
	public FirebaseAccountModalPage(FirebaseAccountModalPageViewModel viewModel)
	{
		InitializeComponent();
		// The lifecycle handlers below cast BindingContext back to this view model type.
		BindingContext = viewModel;
	}

    protected override void OnAppearing()
    {
        base.OnAppearing();

        try
        {
            ((FirebaseAccountModalPageViewModel)BindingContext).OnAppearing();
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
            ((FirebaseAccountModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false keeps the platform's default back-button handling.
        return false;
    }
}
