/*
 * Shows the modal page for calculating printing time. It takes its view model through the
 * constructor, binds to it, and forwards the page's Loaded, appearing and disappearing events to
 * that view model.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class CalculatePrintingTimeModalPage : ContentPage
{
    public CalculatePrintingTimeModalPage(CalculatePrintingTimeModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // The finalizer removes this same handler.
        Loaded += viewModel.Pages_Loaded;
    }

    ~CalculatePrintingTimeModalPage()
    {
        Loaded -= (BindingContext as CalculatePrintingTimeModalPageViewModel).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            (BindingContext as CalculatePrintingTimeModalPageViewModel).OnAppearing();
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
            (BindingContext as CalculatePrintingTimeModalPageViewModel).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false lets the default back navigation go ahead instead of cancelling it.
        return false;
    }
}
