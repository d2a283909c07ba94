/*
 * Binds the page to its injected view model and forwards the page's Loaded, appearing and
 * disappearing events to it.
 */
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaintenanceAndRepairPage : ContentPage
    {
        public MaintenanceAndRepairPage(MaintenanceAndRepairPageViewModel viewModel)
        {
            InitializeComponent();

            this.BindingContext = viewModel;
            // The cast succeeds because BindingContext was just set to this view model.
            this.Loaded += ((MaintenanceAndRepairPageViewModel)BindingContext).Pages_Loaded;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Any exception from the view model's OnAppearing is discarded, so it never reaches
            // the caller.
            try
            {
                ((MaintenanceAndRepairPageViewModel)BindingContext).OnAppearing();
            }
            catch (Exception) { }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The base handler runs first, and errors from the view model are swallowed here too.
            try
            {
                ((MaintenanceAndRepairPageViewModel)BindingContext).OnDisappearing();
            }
            catch (Exception) { }
        }
    }
}
