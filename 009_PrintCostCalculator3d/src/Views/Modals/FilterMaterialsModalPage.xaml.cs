/*
 * Modal page that uses the view model passed to its constructor as its binding context and
 * forwards its load, appear and disappear events to that view model.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class FilterMaterialsModalPage : ContentPage
{
	public FilterMaterialsModalPage(FilterMaterialsModalPageViewModel viewModel)
	{
		InitializeComponent();
        BindingContext = viewModel;
        // Subscribed after BindingContext is set, so the later casts of BindingContext find this
        // same view model.
        Loaded += viewModel.Pages_Loaded;
	}

    ~FilterMaterialsModalPage()
    {			   
        Loaded -= ((FilterMaterialsModalPageViewModel)BindingContext).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            ((FilterMaterialsModalPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception)
        { }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((FilterMaterialsModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        { }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back button's default handling in place.
        return false;
    }
}
