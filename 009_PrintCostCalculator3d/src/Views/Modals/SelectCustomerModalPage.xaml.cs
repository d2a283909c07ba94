/*
 * Modal page that binds to the injected SelectCustomerModalPageViewModel and forwards its Loaded,
 * appearing and disappearing events to it.
 */
using Microsoft.Maui.Devices;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class SelectCustomerModalPage : ContentPage
{
	public SelectCustomerModalPage(SelectCustomerModalPageViewModel viewModel)
	{
		InitializeComponent();
        BindingContext = viewModel;
        // BindingContext must be set first, or the as-cast yields null and the subscription
        // throws.
        Loaded += (this.BindingContext as SelectCustomerModalPageViewModel).Pages_Loaded;
	}

	~SelectCustomerModalPage()
	{
		Loaded -= (this.BindingContext as SelectCustomerModalPageViewModel).Pages_Loaded;
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();
		// Exceptions from the view model's appearing logic are swallowed, so the page still shows.
		try
		{
			(this.BindingContext as SelectCustomerModalPageViewModel).OnAppearing();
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
			(this.BindingContext as SelectCustomerModalPageViewModel).OnDisappearing();
		}
		catch (Exception) 
		{ 
		}
	}

    protected override bool OnBackButtonPressed()
    {
		// Returning false keeps the default back handling, so the back button can dismiss the
		// modal.
		return false;
    }
}
