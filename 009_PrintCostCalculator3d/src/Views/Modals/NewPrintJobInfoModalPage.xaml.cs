/*
 * Gives this modal page a settable view model reference, which starts out null.
 */
using CommunityToolkit.Maui.Alerts;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class NewPrintJobInfoModalPage : ContentPage
{
    #region Binding
    /// <summary>
    /// Nullable with no constructor assignment, so readers must handle null.
    /// </summary>
    public NewPrintJobInfoModalPageViewModel? NewPrintJobInfoModalPageViewModel { get; set; } = null;
    #endregion
}
