/*
 * Hosts the calculation filter view model: the constructor binds it and hooks its Pages_Loaded
 * handler to Loaded, and the appearing and disappearing overrides pass through to it with any
 * exceptions discarded.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class FilterCalculationsModalPage : ContentPage
{
	
	public FilterCalculationsModalPage(FilterCalculationsModalPageViewModel viewModel)
	{
		InitializeComponent();
		this.BindingContext = viewModel;
		// The cast reads BindingContext back, so this must follow the assignment above.
		this.Loaded += ((FilterCalculationsModalPageViewModel)this.BindingContext).Pages_Loaded;
	}
    ~FilterCalculationsModalPage()
    {
        this.Loaded -= ((FilterCalculationsModalPageViewModel)this.BindingContext).Pages_Loaded;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Exceptions from the view model are swallowed so the page still appears.
        try
        {
            ((FilterCalculationsModalPageViewModel)this.BindingContext).OnAppearing();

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
            ((FilterCalculationsModalPageViewModel)this.BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false keeps the default back navigation.
        return false;
    }
}
