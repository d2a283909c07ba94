/*
 * Code-behind for a WPF user control that owns one view model, uses it as the data context and
 * forwards visibility changes to it.
 */
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels;
using System.Threading.Tasks;
using System.Windows.Controls;
namespace PrintCostCalculator3d.Views
{
    public partial class SettingsCustomersView : UserControl
    {
        /// <summary>
        /// MahApps' shared dialog coordinator is handed in so the view model can raise dialogs
        /// without a reference to the window.
        /// </summary>
        private readonly SettingsCustomersViewModel _viewModel = new(DialogCoordinator.Instance);

        public SettingsCustomersView()
        {
            this.InitializeComponent();
            this.DataContext = _viewModel;
        }

        public void OnViewHide()
        {
            _viewModel?.OnViewHide();
        }

        public async Task OnViewVisibleAsync()
        {
            if (_viewModel != null)
            {
                // Any exception from the view model's task surfaces through the task returned
                // here.
                await _viewModel.OnViewVisibleAsync();
            }
        }
    }
}
