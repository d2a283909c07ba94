/*
 * Hosts a view model supplied through the constructor as the page's binding context and forwards
 * the page's Loaded, appearing and disappearing events to it.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class FilterPrintersModalPage : ContentPage
{

    #region Constructor

    public FilterPrintersModalPage(FilterPrintersModalPageViewModel viewModel)
    {
        InitializeComponent();
        this.BindingContext = viewModel;
        Loaded += viewModel.Pages_Loaded;
    }

    #endregion

    #region Finalizer

    ~FilterPrintersModalPage()
    {
        // Casts BindingContext back to the view model to detach the handler attached in the
        // constructor.
        Loaded -= ((FilterPrintersModalPageViewModel)BindingContext).Pages_Loaded;
    }

    #endregion


    #region Methods

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model is swallowed, so the page still appears.
        try
        {
            ((FilterPrintersModalPageViewModel)BindingContext).OnAppearing();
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
            ((FilterPrintersModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }

    }


    protected override bool OnBackButtonPressed()
    {
        // Returning false keeps the platform's default back-button handling.
        return false;
    }

    #endregion


}
