/*
 * WPF code-behind that builds its own view model, binds it as the data context and passes hide and
 * show notifications on to it.
 */
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels;
using System.Threading.Tasks;
using System.Windows.Controls;
namespace PrintCostCalculator3d.Views
{
    public partial class SettingsCompanyInfoView : UserControl
    {
        /// <summary>
        /// The dialog coordinator lets the view model show MahApps dialogs, and the field is set
        /// before the constructor body runs.
        /// </summary>
        private readonly SettingsCompanyInfoViewModel _viewModel = new(DialogCoordinator.Instance);

        public SettingsCompanyInfoView()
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
                // Awaiting here means the returned task completes only when the view model's own
                // task does.
                await _viewModel.OnViewVisibleAsync();
            }
        }
    }
}
