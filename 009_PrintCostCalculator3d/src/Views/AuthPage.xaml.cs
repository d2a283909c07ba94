using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
using PrintCostCalculator3d.ViewModels;
using System;

namespace PrintCostCalculator3d.Views;

public partial class AuthPage : ContentPage
{
    /// <summary>
    /// Sign-in page whose view model is injected; the view model also handles Loaded and receives
    /// appearing and disappearing calls from this page.
    /// </summary>
    public AuthPage(AuthPageViewModel viewModel)
	{
		InitializeComponent();

		this.BindingContext = viewModel;
        // The cast requires BindingContext to be an AuthPageViewModel; it holds here because it
        // was just assigned.
        this.Loaded += ((AuthPageViewModel)this.BindingContext).Pages_Loaded;
    }

    ~AuthPage()
    {
        this.Loaded -= ((AuthPageViewModel)this.BindingContext).Pages_Loaded;
    }


    /// <summary>
    /// Errors from the view model hook are swallowed so the page keeps working.
    /// </summary>
    protected override void OnAppearing()
    {
        // Always call base to preserve MAUI page lifecycle correctness
        base.OnAppearing();

        // Hook called when the page is about to appear
        try
        {
            ((AuthPageViewModel)this.BindingContext).OnAppearing(); // Call BindingContext OnAppearing
        }
        catch (Exception)
        {
        }
    }

    protected override void OnDisappearing()
    {
        // Always call base to preserve MAUI page lifecycle correctness
        base.OnDisappearing();

        // Hook called when the page is about to disappear
        try
        {
            ((AuthPageViewModel)this.BindingContext).OnDisappearing(); // Call BindingContext OnDisappearing
        }
        catch (Exception)
        {
        }
    }

}
