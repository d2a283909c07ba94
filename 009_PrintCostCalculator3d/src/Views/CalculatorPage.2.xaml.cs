using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

public partial class CalculatorPage : ContentPage
{
	public CalculatorPage(CalculatorPageViewModel viewModel)
	{
		InitializeComponent();

		// The view model hands this chart to the PDF export; CalculatorPage.xaml declares none
		// (no x:Name="chart"), so the lookup gives null and the export leaves the chart out.
		viewModel.chart = this.FindByName<Syncfusion.Maui.Charts.SfCircularChart>("chart");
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
