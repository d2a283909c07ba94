/*
 * Ties this WPF control to a view model it creates itself, exposing it to bindings and forwarding
 * hide and show calls.
 */
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views
{
    public partial class SettingsEULAView : UserControl
    {
        /// <summary>
        /// The view model gets the MahApps dialog coordinator so it can open dialogs from outside
        /// the view.
        /// </summary>
        private readonly SettingsEULAViewModel _viewModel = new(DialogCoordinator.Instance);

        public SettingsEULAView()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }

        public void OnViewHide()
        {
            _viewModel?.OnViewHide();
        }

        public async Task OnViewVisibleAsync()
        {
            if (_viewModel != null)
            {
                // The caller can await this to know when the view model's work on becoming visible
                // is done.
                await _viewModel.OnViewVisibleAsync();
            }
        }
    }
}
