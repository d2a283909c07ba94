/*
 * WPF code-behind for a control that constructs its own view model, binds it and relays visibility
 * changes to it.
 */
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views
{
    public partial class SettingsLicenseView : UserControl
    {
        /// <summary>
        /// One view model is created for each control instance and kept for its whole lifetime, so
        /// state survives being hidden and shown again.
        /// </summary>
        private readonly SettingsLicenseViewModel _viewModel = new(DialogCoordinator.Instance);

        public SettingsLicenseView()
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
                // The caller's awaited task completes only after the view model's own visible
                // handling has completed.
                await _viewModel.OnViewVisibleAsync();
            }
        }
    }
}
