/*
 * Hosts the customer filter modal: the injected view model becomes the binding context and
 * receives the page's Loaded, appearing and disappearing events.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class FilterCustomersModalPage : ContentPage
{
    public FilterCustomersModalPage(FilterCustomersModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // Reads the view model back from BindingContext, just assigned above, to subscribe its
        // load handler.
        Loaded += (BindingContext as FilterCustomersModalPageViewModel)!.Pages_Loaded;
    }

    ~FilterCustomersModalPage()
    {
        Loaded -= (BindingContext as FilterCustomersModalPageViewModel)!.Pages_Loaded;
    }

    #region Overrides
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Exceptions from the view model hook are discarded, so they never escape this lifecycle
        // callback.
        try
        {
            (BindingContext as FilterCustomersModalPageViewModel)?.OnAppearing();
        }
        catch (Exception)
        { }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            (BindingContext as FilterCustomersModalPageViewModel)?.OnDisappearing();
        }
        catch (Exception)
        { }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back press unhandled, so the default back navigation
        // proceeds.
        return false;
    }
    #endregion Overrides
}
