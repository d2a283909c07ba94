/*
 * Binds the printer page to its injected view model and forwards load, appear and disappear events
 * to it.
 */
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

public partial class PrintersPage : ContentPage
{       
    public PrintersPage(PrinterPageViewModel viewModel)
	{
        InitializeComponent();
        // OnAppearing and OnDisappearing cast this back; any other context type makes those calls
        // do nothing.
        BindingContext = viewModel;
        Loaded += viewModel.Pages_Loaded;
	}
    
    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            (BindingContext as PrinterPageViewModel)?.OnAppearing();
        }
        catch (Exception) { }
    }
    protected override void OnDisappearing()
    {            
        base.OnDisappearing();
        try
        {
            (BindingContext as PrinterPageViewModel)?.OnDisappearing();
        }
        catch (Exception) { }
    }
}
