/*
 * Builds a view model for this control, sets it as the binding source and relays visibility
 * changes from its caller to it.
 */
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views
{
    public partial class SettingsGcodeParserView : UserControl
    {
        /// <summary>
        /// This is the same object the XAML bindings use, because the constructor assigns it as the
        /// DataContext.
        /// </summary>
        private readonly SettingsGcodeParserViewModel _viewModel = new(DialogCoordinator.Instance);

        public SettingsGcodeParserView()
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
                // Awaiting lets the caller wait until the view model has finished reacting to the
                // view becoming visible.
                await _viewModel.OnViewVisibleAsync();
            }
        }
    }
}
