/*
 * Code-behind that creates a printer view model with the shared MahApps dialog coordinator, makes
 * it the data context and relays hide and show notifications to it.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.ViewModels.Printing3d;

namespace PrintCostCalculator3d.Views.Printing3d;

/// <summary>
/// Interaktionslogik für PrinterView.xaml
/// </summary>
public partial class PrinterView : UserControl
{
    #region Private Fields

    private readonly PrinterViewModel _viewModel = new(DialogCoordinator.Instance);

    #endregion

    #region Constructors

    /// <summary>
    /// ctor
    /// </summary>
    public PrinterView()
    {
        InitializeComponent();
        DataContext = _viewModel;
    }

    #endregion

    #region Private Methods

    private void ContextMenu_Opened(object sender, RoutedEventArgs e)
    {
        if (sender is ContextMenu contextMenu)
        {
            // The context menu's popup sits outside this control's visual tree and inherits no
            // DataContext, so menu bindings are pointed at the same view model here.
            contextMenu.DataContext = _viewModel;
        }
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
