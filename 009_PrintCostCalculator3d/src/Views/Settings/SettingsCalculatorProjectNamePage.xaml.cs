/*
 * Settings page code-behind that receives its view model through the constructor, binds to it, and
 * passes the page's disappearing event on to it.
 */
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsCalculatorProjectNamePage
{
    #region Constructor
    public SettingsCalculatorProjectNamePage(SettingsCalculatorProjectNamePageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
    #endregion

    #region Methods

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // If the binding context is not this view model type, the call is skipped; any exception
        // it throws is swallowed so leaving the page goes ahead.
        try
        {
            (BindingContext as SettingsCalculatorProjectNamePageViewModel)?.OnDisappearing();
        }
        catch (Exception) { }
    }
    #endregion
}
