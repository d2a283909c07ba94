/*
 * Page that binds the view model it is given and forwards the page's disappearing event to it.
 */
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings
{
    public partial class SettingsCalculatorExportCompanyInfoPage : ContentPage
    {
        public SettingsCalculatorExportCompanyInfoPage(SettingsCalculatorExportCompanyInfoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Any exception from the view model's handler, including a failed cast if
            // BindingContext holds another type, is caught here and does not leave this override.
            try
            {
                ((SettingsCalculatorExportCompanyInfoPageViewModel)BindingContext).OnDisappearing();
            }
            catch (Exception)
            {
                // ignore
            }
        }
    }
}
