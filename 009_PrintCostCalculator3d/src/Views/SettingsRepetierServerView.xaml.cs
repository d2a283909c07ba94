using System.Threading.Tasks;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

/// <summary>
/// Interaction logic for SettingsRepetierServerView.xaml
/// </summary>
public partial class SettingsRepetierServerView : UserControl
{
    #region Private Fields

    /// <summary>
    /// Each page instance creates and owns its own view model, using the shared MahApps dialog
    /// coordinator for its dialogs.
    /// </summary>
    private readonly SettingsRepetierServerViewModel _viewModel = new(DialogCoordinator.Instance);

    #endregion

    #region Constructors

    /// <summary>
    /// ctor
    /// </summary>
    public SettingsRepetierServerView()
    {
        InitializeComponent();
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
        // This call is awaited, so the caller sees when it completes and gets any exception from
        // the view model.
        await _viewModel?.OnViewVisibleAsync();
    }

    #endregion
}
