using Microsoft.Extensions.DependencyInjection;
using PrintCostCalculator3d.ViewModels.Modals;


namespace PrintCostCalculator3d.Views.Modals;

/// <summary>
/// The modal page for creating a new customer.
/// </summary>
public partial class NewCustomerModalPage : ContentPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="NewCustomerModalPage"/> class.
    /// </summary>
    /// <param name="viewModel">The page viewmodel.</param>
    public NewCustomerModalPage(NewCustomerModalPageViewModel viewModel)
    {
        InitializeComponent();
        // Set the BindingContext of the page to the view model.
        BindingContext = viewModel;
        // Triggered when the page view finished displaying.
        Loaded += viewModel.Pages_Loaded;
    }

    ~NewCustomerModalPage()
    {
        // The cast assumes BindingContext still holds the view model set in the constructor.
        Loaded -= ((NewCustomerModalPageViewModel)BindingContext).Pages_Loaded;
    }

    /// <summary>
    /// Triggered after the page was layouted and displayed.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Exceptions from the view model are swallowed here, so a failing OnAppearing never stops
        // the page from showing.
        try
        {
            ((NewCustomerModalPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception)
        {

        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // The base handler runs before the view model, and any exception from the view model is
        // swallowed as in OnAppearing.
        try
        {
            ((NewCustomerModalPageViewModel)BindingContext).OnDisappearing();

        }
        catch (Exception)
        {

        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back button's default handling in place, so it still closes
        // this modal.
        return false;
    }
}
