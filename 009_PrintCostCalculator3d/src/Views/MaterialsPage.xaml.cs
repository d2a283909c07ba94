/*
 * Shows the materials screen, binding it to the injected view model and passing load, appear and
 * disappear events on to it.
 */
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

public partial class MaterialsPage : ContentPage
{
	public MaterialsPage(MaterialsPageViewModel viewModel)
	{
		InitializeComponent();
        this.BindingContext = viewModel;
        // The cast assumes BindingContext still holds the injected view model.
        Loaded += ((MaterialsPageViewModel)BindingContext).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model is caught and discarded, so the page still appears.
        try
        {
            ((MaterialsPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception) { }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((MaterialsPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception) { }
    }

}
