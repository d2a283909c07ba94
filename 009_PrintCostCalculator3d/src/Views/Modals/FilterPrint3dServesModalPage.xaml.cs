/*
 * A modal page that takes its view model by injection, binds to it and passes its Loaded,
 * appearing and disappearing events on to that view model, which does the page's work.
 */
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.Shared.Syncfusion.FontIcons;
using PrintCostCalculator3d.Models.Filtering;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class FilterPrint3dServesModalPage : ContentPage
{
    #region Constructor
    public FilterPrint3dServesModalPage(FilterPrint3dServesModalPageViewModel viewModel)
    {
        InitializeComponent();       
        BindingContext = viewModel;
        Loaded += (BindingContext as FilterPrint3dServesModalPageViewModel).Pages_Loaded;
    }

    ~FilterPrint3dServesModalPage()
    {
        // Unsubscribing depends on BindingContext still holding the same view model that was
        // subscribed in the constructor.
        Loaded -= (BindingContext as FilterPrint3dServesModalPageViewModel).Pages_Loaded;
    }
    #endregion

    #region Methods

    #region Common
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model is swallowed, so appearing goes on.
        try
        {
            (BindingContext as FilterPrint3dServesModalPageViewModel).OnAppearing();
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
            (BindingContext as FilterPrint3dServesModalPageViewModel).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }
    #endregion

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back press unhandled, so the platform's default back
        // navigation runs.
        return false;
    }

    #endregion
}
