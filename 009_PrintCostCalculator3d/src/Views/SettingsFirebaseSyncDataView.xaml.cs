/*
 * A WPF user control that creates its view model, binds it as the data context and forwards hide
 * and show notifications.
 */
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views
{
    public partial class SettingsFirebaseSyncDataView : UserControl
    {
        /// <summary>
        /// The MahApps dialog coordinator is passed in so the view model can present dialogs
        /// itself.
        /// </summary>
        private readonly SettingsFirebaseSyncDataViewModel _viewModel = new(DialogCoordinator.Instance);

        public SettingsFirebaseSyncDataView()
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
                // The returned task completes only once the view model's own task for becoming
                // visible has completed.
                await _viewModel.OnViewVisibleAsync();
            }
        }
    }
}
