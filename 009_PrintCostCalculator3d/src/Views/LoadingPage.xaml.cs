/*
 * Shows a loading screen that forwards its appearing, disappearing and loaded events to the
 * injected view model, and blocks the hardware back button.
 */
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

public partial class LoadingPage : ContentPage
{
    public LoadingPage(LoadingPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        Loaded += (this.BindingContext as LoadingPageViewModel).Pages_Loaded;
    }

    ~LoadingPage()
    {
        Loaded -= (this.BindingContext as LoadingPageViewModel).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Exceptions from the view model are swallowed, so the page still finishes appearing.
        try
        {
            (this.BindingContext as LoadingPageViewModel).OnAppearing();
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
            (this.BindingContext as LoadingPageViewModel).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the back press as handled, so the user cannot navigate away from
        // the loading page.
        return true;
    }
}
