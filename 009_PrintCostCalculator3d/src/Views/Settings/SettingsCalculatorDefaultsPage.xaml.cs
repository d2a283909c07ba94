/*
 * Binds a calculator-defaults settings page to an injected view model and passes the page's
 * disappearing event on to that view model.
 */
namespace PrintCostCalculator3d.Views.Settings
{
    public partial class SettingsCalculatorDefaultsPage : ContentPage
    {
        #region Constructor
        public SettingsCalculatorDefaultsPage(ViewModels.Settings.SettingsCalculatorDefaultsPageViewModel viewModel)
        {
            InitializeComponent();
            // OnDisappearing later casts this context back to the view model type, so replacing it
            // with another type silently skips the forwarded call.
            BindingContext = viewModel;
        }
        #endregion

        #region Events
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Any exception from the view model's handler is swallowed, so leaving the page cannot
            // fail.
            try
            {
                (BindingContext as ViewModels.Settings.SettingsCalculatorDefaultsPageViewModel)?.OnDisappearing();
            }
            catch (Exception) { }
        }
        #endregion
    }
}
