/*
 * Shows a modal page for a new 3D-print server, bound to the view model passed to its constructor,
 * and forwards the page's Loaded, appearing and disappearing events to that view model.
 */
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class SettingsPrint3dNewServerModalPage : ContentPage
{
    #region Constructor
    public SettingsPrint3dNewServerModalPage(SettingsPrint3dNewServerModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        // The view model reacts when the page finishes loading; the finalizer removes this handler
        // again.
        Loaded += viewModel.Pages_Loaded;
    }
    ~SettingsPrint3dNewServerModalPage()
    {
        Loaded -= ((SettingsPrint3dNewServerModalPageViewModel)BindingContext).Pages_Loaded;
    }
    #endregion
    #region Methods
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model is swallowed, so page display carries on regardless.
        try
        {
            ((SettingsPrint3dNewServerModalPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception)
        { }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((SettingsPrint3dNewServerModalPageViewModel)BindingContext).OnDisappearing();
        }
        #region Exceptions
        catch (Exception)
        { }
        #endregion
    }


    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back button unhandled, so the default back navigation runs.
        return false;
    }
    #endregion
}
