/*
 * Hosts the server dashboard modal and hands its lifecycle to the injected view model, which
 * becomes the binding context and receives Loaded, appearing and disappearing events.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class Print3dServerDashboardModalPage : ContentPage
{
    #region Constructor
    public Print3dServerDashboardModalPage(Print3dServerDashboardModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        // The finalizer removes this same handler by casting BindingContext back to the view
        // model.
        Loaded += viewModel.Pages_Loaded;
    }

    ~Print3dServerDashboardModalPage()
    {
        Loaded -= ((Print3dServerDashboardModalPageViewModel)BindingContext).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model is swallowed, so the page still appears.
        try
        {
            ((Print3dServerDashboardModalPageViewModel)BindingContext).OnAppearing();
        }
        catch
        { }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((Print3dServerDashboardModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch
        { }
    }
    #endregion

    #region Methods
    protected override bool OnBackButtonPressed()
    {
        // Returning false lets the default back navigation proceed.
        return false;
    }
    #endregion
}
