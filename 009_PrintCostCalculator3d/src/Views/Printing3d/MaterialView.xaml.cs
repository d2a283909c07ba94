/*
 * Code-behind that creates a material view model with the shared MahApps dialog coordinator, makes
 * it the data context and relays hide and show calls.
 */
using System.Threading.Tasks;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels.Printing3d;

namespace PrintCostCalculator3d.Views.Printing3d;

/// <summary>
/// Interaktionslogik für MaterialView.xaml
/// </summary>
public partial class MaterialView : UserControl
{
    #region Private Fields

    /// <summary>
    /// Field initializers run before the constructor body, so the view model already exists when
    /// InitializeComponent builds the XAML.
    /// </summary>
    private readonly MaterialViewModel _viewModel = new(DialogCoordinator.Instance);

    #endregion

    #region Constructors

    /// <summary>
    /// ctor
    /// </summary>
    public MaterialView()
    {
        InitializeComponent();
        DataContext = _viewModel;
    }

    #endregion

    #region Public Methods

    public void OnViewHide()
    {
        _viewModel.OnViewHide();
    }

    public async Task OnViewVisibleAsync()
    {
        await _viewModel.OnViewVisibleAsync();
    }

    #endregion
}
