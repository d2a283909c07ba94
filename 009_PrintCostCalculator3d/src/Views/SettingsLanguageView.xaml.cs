/*
 * Owns one view model that serves as the control's data context, and hands hide and show
 * notifications on to it.
 */
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PrintCostCalculator3d.Views
{
    public partial class SettingsLanguageView : UserControl
    {
        /// <summary>
        /// The MahApps dialog coordinator lets the view model open dialogs tied to the window
        /// hosting this control.
        /// </summary>
        private readonly SettingsLanguageViewModel _viewModel = new(DialogCoordinator.Instance);

        public SettingsLanguageView()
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
                // Exceptions and completion from the view model's task both flow through the task
                // returned here.
                await _viewModel.OnViewVisibleAsync();
            }
        }
    }
}
