/*
 * Receives its view model through the constructor, makes it the binding context, and forwards the
 * load, appear and disappear lifecycle events to it, discarding any exception those calls throw.
 */
using PrintCostCalculator3d.ViewModels.Modals;

#pragma warning disable CA1416

namespace PrintCostCalculator3d.Views.Modals;

public partial class FilterWorkstepsModalPage : ContentPage
{
    #region Constructor
    public FilterWorkstepsModalPage(FilterWorkstepsModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // The finalizer detaches this same handler again.
        Loaded += ((FilterWorkstepsModalPageViewModel)BindingContext).Pages_Loaded;
    }
    ~FilterWorkstepsModalPage()
    {
        Loaded -= ((FilterWorkstepsModalPageViewModel)BindingContext).Pages_Loaded;
    }
    #endregion

    #region Overrides
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Swallowing exceptions keeps a failing view model from stopping the page from appearing.
        try
        {
            ((FilterWorkstepsModalPageViewModel)BindingContext).OnAppearing();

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
            ((FilterWorkstepsModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception) 
        {
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the default back-button handling in place.
        return false;
    }
    #endregion
}
#pragma warning restore CA1416
