/*
 * Creates a view model, uses it as the DataContext for the control's bindings and forwards hide
 * and show calls to it.
 */
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
namespace PrintCostCalculator3d.Views
{
    public partial class SettingsOctoPrintView : UserControl
    {
        /// <summary>
        /// It is given the shared MahApps dialog coordinator so it can show dialogs without holding
        /// a reference to the view.
        /// </summary>
        private readonly SettingsOctoPrintViewModel _viewModel = new(DialogCoordinator.Instance);

        public SettingsOctoPrintView()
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
                // Awaiting here lets the caller wait until the view model has finished its work on
                // becoming visible.
                await _viewModel.OnViewVisibleAsync();
            }
        }
    }
}
