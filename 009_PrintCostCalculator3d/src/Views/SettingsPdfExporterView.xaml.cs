using System.Threading.Tasks;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

/// <summary>
/// Interaktionslogik für SettingsPdfExporterView.xaml
/// </summary>
public partial class SettingsPdfExporterView : UserControl
{
    #region Private Fields

    /// <summary>
    /// Each page instance creates and owns its own view model. Its dialogs go through the shared
    /// MahApps dialog coordinator.
    /// </summary>
    private readonly SettingsPdfExporterViewModel _viewModel = new(DialogCoordinator.Instance);

    #endregion

    #region Constructors

    /// <summary>
    /// ctor
    /// </summary>
    public SettingsPdfExporterView()
    {
        InitializeComponent();
        // This is set after InitializeComponent, so the XAML bindings resolve against this view
        // model.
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
