/*
 * WPF code-behind pairing the control with a single view model instance, set as its data context,
 * and passing hide and show notifications through to it.
 */
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views
{
    public partial class SettingsEventLoggerView : UserControl
    {
        /// <summary>
        /// Built by a field initializer, which runs before the constructor, so it already exists
        /// when the data context is assigned.
        /// </summary>
        private readonly SettingsEventLoggerViewModel _viewModel = new(DialogCoordinator.Instance);

        public SettingsEventLoggerView()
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
                // Because this is awaited, an exception from the view model's task surfaces in the
                // task returned to the caller.
                await _viewModel.OnViewVisibleAsync();
            }
        }
    }
}
