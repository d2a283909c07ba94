/*
 * Code-behind for a modal page that sets the supplied view model as its binding context and passes
 * page events to it: Loaded goes to Pages_Loaded, and appearing and disappearing go to the
 * matching view model methods.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals
{
    public partial class SelectHourlyMachineRateModalPage
    {
        #region Constructor
        public SelectHourlyMachineRateModalPage(SelectHourlyMachineRateModalPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            // The handler is taken from BindingContext, so it belongs to the view model passed to
            // the constructor.
            Loaded += ((SelectHourlyMachineRateModalPageViewModel)BindingContext).Pages_Loaded;
        }
        ~SelectHourlyMachineRateModalPage()
        {
            Loaded -= ((SelectHourlyMachineRateModalPageViewModel)BindingContext).Pages_Loaded;
        }
        #endregion

        #region Overrides
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Any exception from the view model is caught and discarded, so the page still
            // appears.
            try
            {
                ((SelectHourlyMachineRateModalPageViewModel)BindingContext).OnAppearing();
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
                ((SelectHourlyMachineRateModalPageViewModel)BindingContext).OnDisappearing();
            }
            catch (Exception)
            {
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning false marks the press as unhandled, so the default back navigation goes
            // ahead.
            return false;
        }
        #endregion
    }
}
