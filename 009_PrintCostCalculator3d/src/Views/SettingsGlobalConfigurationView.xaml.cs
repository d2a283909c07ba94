/*
 * WPF code-behind that creates its view model once, makes it the DataContext for XAML bindings and
 * forwards hide and show notifications to it.
 */
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels;
using System.Threading.Tasks;
using System.Windows.Controls;
namespace PrintCostCalculator3d.Views
{
    public partial class SettingsGlobalConfigurationView : UserControl
    {
        /// <summary>
        /// Because the field is readonly and set at construction, the DataContext always points at
        /// this one view model instance.
        /// </summary>
        private readonly SettingsGlobalConfigurationViewModel _viewModel = new(DialogCoordinator.Instance);

        public SettingsGlobalConfigurationView()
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
                // Awaiting means the view model's visible handling runs to completion before the
                // returned task finishes.
                await _viewModel.OnViewVisibleAsync();
            }
        }
    }
}
