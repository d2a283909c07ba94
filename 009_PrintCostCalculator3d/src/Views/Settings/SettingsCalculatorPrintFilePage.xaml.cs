/*
 * A MAUI page that gets its view model from the constructor as its binding context, and tells that
 * view model when the page leaves the screen.
 */
namespace PrintCostCalculator3d.Views.Settings;

using PrintCostCalculator3d.ViewModels.Settings;

public partial class SettingsCalculatorPrintFilePage : ContentPage
{
    #region Constructor
    public SettingsCalculatorPrintFilePage(SettingsCalculatorPrintFilePageViewModel viewModel)
    {
        this.InitializeComponent();
        this.BindingContext = viewModel;
    }
    #endregion

    #region Methods
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // If the binding context is not this view model type, the call is skipped. Any exception
        // it throws is discarded, so navigating away never fails here.
        try
        {
            (this.BindingContext as SettingsCalculatorPrintFilePageViewModel)?.OnDisappearing();
        }
        catch (Exception) { }
    }
    #endregion
}
