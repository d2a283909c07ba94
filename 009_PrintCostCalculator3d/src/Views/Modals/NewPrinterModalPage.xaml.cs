/*
 * A modal page that binds to the view model it is given in its constructor and passes load,
 * appearing and disappearing events on to it.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class NewPrinterModalPage : ContentPage
{
	public NewPrinterModalPage(NewPrinterModalPageViewModel viewModel)
	{
		InitializeComponent();
		this.BindingContext = viewModel;
		// The cast works because BindingContext was set to the view model on the line above.
		this.Loaded += ((NewPrinterModalPageViewModel)BindingContext).Pages_Loaded;
    }

    ~NewPrinterModalPage()
    {
        Loaded -= ((NewPrinterModalPageViewModel)BindingContext).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model's OnAppearing is swallowed, so the page still shows.
        try
        {
            ((NewPrinterModalPageViewModel)BindingContext).OnAppearing();
        }
        catch(Exception)
        {
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((NewPrinterModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch(Exception)
        {
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false lets the platform handle the hardware back button in its usual way.
        return false;
    }

}
