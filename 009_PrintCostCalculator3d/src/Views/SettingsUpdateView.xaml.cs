using System.Threading.Tasks;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

/// <summary>
/// Interaction logic for SettingsUpdateView.xaml
/// </summary>
public partial class SettingsUpdateView : UserControl
{
    #region Private Fields

    /// <summary>
    /// Each page instance owns a separate view model. Dialogs are shown through the shared MahApps
    /// dialog coordinator.
    /// </summary>
    private readonly SettingsUpdateViewModel _viewModel = new(DialogCoordinator.Instance);

    #endregion

    #region Constructors

    /// <summary>
    /// ctor
    /// </summary>
    public SettingsUpdateView()
    {
        InitializeComponent();
        // The elements built by InitializeComponent inherit this data context for their bindings.
        DataContext = _viewModel;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Called when [view hide].
    /// </summary>
    public void OnViewHide()
    {
        _viewModel?.OnViewHide();
    }

    /// <summary>
    /// Called when [view visible asynchronous].
    /// </summary>
    /// <returns></returns>
    public async Task OnViewVisibleAsync()
    {
        await _viewModel?.OnViewVisibleAsync();
    }

    #endregion
}
