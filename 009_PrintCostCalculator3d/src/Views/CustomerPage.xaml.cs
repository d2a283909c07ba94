/*
 * Hosts a page that receives its customer view model through the constructor, binds to it, and
 * passes the page's Loaded, appearing and disappearing events on to it.
 */
using System;
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

public partial class CustomerPage : ContentPage
{
    #region Constructors
    public CustomerPage(CustomerPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        Loaded += (BindingContext as CustomerPageViewModel).Pages_Loaded;
    }

    ~CustomerPage()
    {
        Loaded -= (BindingContext as CustomerPageViewModel).Pages_Loaded;
    }

    #endregion

    #region Methods
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model's appearing step is discarded, so showing the page
        // continues regardless.
        try
        {
            (BindingContext as CustomerPageViewModel).OnAppearing();
        }
        catch (Exception) { }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            (BindingContext as CustomerPageViewModel).OnDisappearing();
        }
        catch (Exception) { }
    }
    #endregion
}
