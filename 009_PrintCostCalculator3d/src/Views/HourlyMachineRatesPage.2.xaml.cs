/*
 * Connects a MAUI page to its injected view model and passes the page's load, appearing and
 * disappearing events on to it.
 */
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

public partial class HourlyMachineRatesPage : ContentPage
{
    #region Constructors
    public HourlyMachineRatesPage(
        MachineHourRatesPageViewModel viewModel
        )
    {
        InitializeComponent();
        BindingContext = viewModel;
        // The cast works because BindingContext was just set to the view model on the line above.
        Loaded += ((MachineHourRatesPageViewModel)BindingContext).Pages_Loaded;
    }
    #endregion

    #region Methods
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model's OnAppearing is caught and discarded, so the page
        // still appears.
        try
        {
            ((MachineHourRatesPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception) { }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((MachineHourRatesPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception) { }
    }

    #endregion
}
