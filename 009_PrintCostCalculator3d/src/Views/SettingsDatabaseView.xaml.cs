/*
 * Creates a view model, makes it the data source for the control's bindings and relays hide and
 * show events to it.
 */
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views
{
    public partial class SettingsDatabaseView : UserControl
    {
        /// <summary>
        /// Created once for each control instance and kept for its lifetime, so settings state
        /// survives hide and show cycles.
        /// </summary>
        private readonly SettingsDatabaseViewModel _viewModel = new(DialogCoordinator.Instance);

        public SettingsDatabaseView()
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
                // The returned task finishes only after the view model's visible handling has
                // finished.
                await _viewModel.OnViewVisibleAsync();
            }
        }
    }
}
