/*
 * Shows the weight calculation modal: the injected view model becomes the binding context,
 * receives the page's Loaded event, and is told when the page appears or disappears, with any
 * exception it throws discarded.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class CalculateWeightModalPage : ContentPage
{
    public CalculateWeightModalPage(CalculateWeightModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        Loaded += (BindingContext as CalculateWeightModalPageViewModel).Pages_Loaded;
    }

    ~CalculateWeightModalPage()
    {
        Loaded -= (BindingContext as CalculateWeightModalPageViewModel).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        try
        {
            (BindingContext as CalculateWeightModalPageViewModel).OnAppearing();
        }
        catch (Exception ex)
        {
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        try
        {
            (BindingContext as CalculateWeightModalPageViewModel).OnDisappearing();
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// Returning false does not cancel the back press, so the platform's default back navigation
    /// still runs.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        return false;
    }
}
