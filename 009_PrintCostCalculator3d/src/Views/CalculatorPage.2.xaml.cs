using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

public partial class CalculatorPage : ContentPage
{
	public CalculatorPage(CalculatorPageViewModel viewModel)
	{
		InitializeComponent();

		// The view model draws into this chart, so it is handed over after InitializeComponent
		// creates the chart and before any lifecycle call.
		viewModel.chart = chart;
		BindingContext = viewModel;
        Loaded += ((CalculatorPageViewModel)BindingContext).Pages_Loaded;
    }

	~CalculatorPage()
	{
        // Finalizer; it only runs once nothing references the page anymore.
        Loaded -= ((CalculatorPageViewModel)BindingContext).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            // can throw exception. (OnAppearing can be called twice realy strange ???)
            ((CalculatorPageViewModel)BindingContext).OnAppearing();
        }
        catch (System.Exception) { }
    }

    /// <summary>
    /// Errors from the view model are swallowed, so leaving the page never fails.
    /// </summary>
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((CalculatorPageViewModel)BindingContext).OnDisappearing();
        }
        catch (System.Exception) { }
    }
}
