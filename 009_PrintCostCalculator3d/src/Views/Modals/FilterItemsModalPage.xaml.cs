/*
 * Uses the injected view model as binding context and forwards the page's load, appearing and
 * disappearing events to it.
 */
using PrintCostCalculator3d.ViewModels.Modals;


namespace PrintCostCalculator3d.Views.Modals;

public partial class FilterItemsModalPage : ContentPage
{

    public FilterItemsModalPage(FilterItemsModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // The cast relies on BindingContext still holding the injected view model; the finalizer
        // detaches this handler.
        Loaded += ((FilterItemsModalPageViewModel)BindingContext).Pages_Loaded;
    }

    ~FilterItemsModalPage()
    {
        Loaded -= ((FilterItemsModalPageViewModel)BindingContext).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model is swallowed after the base call has already run.
        try
        {
            ((FilterItemsModalPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception) { }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((FilterItemsModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception) { }
    }
    /// <summary>
    /// Returning false marks the press as unhandled, so default back navigation proceeds.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        // Always enable the back button.
        return false;
    }
}
