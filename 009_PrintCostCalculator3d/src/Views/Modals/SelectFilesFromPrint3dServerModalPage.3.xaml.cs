/*
 * Builds the compiled bindings that connect the page's controls to the file-selection view model,
 * covering the current folder path, the refresh, online and extended-view states, and its
 * commands.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class SelectFilesFromPrint3dServerModalPage : ContentPage
{
#region Binding

    /// <summary>
    /// Static fields are created once and shared by every page instance, and each lambda yields a
    /// typed binding checked at compile time rather than a string path resolved by reflection.
    /// </summary>
    static readonly BindingBase CurrentPathBinding =
        BindingBase.Create((SelectFilesFromPrint3dServerModalPageViewModel viewModel) => viewModel.CurrentPath, BindingMode.TwoWay);

    /// <summary>
    /// With no mode given, the target property's own default binding mode applies.
    /// </summary>
    static readonly BindingBase GoBackFolderCommandBinding =
        BindingBase.Create((SelectFilesFromPrint3dServerModalPageViewModel viewModel) => viewModel.GoBackFolderCommand);

    /// <summary>
    /// Targets the same CurrentPath as CurrentPathBinding, so two controls can each hold their own
    /// binding object.
    /// </summary>
    static readonly BindingBase CurrentPathInputBinding =
        BindingBase.Create((SelectFilesFromPrint3dServerModalPageViewModel viewModel) => viewModel.CurrentPath, BindingMode.TwoWay);

    static readonly BindingBase ToggleExtendedViewCommandBinding =
        BindingBase.Create((SelectFilesFromPrint3dServerModalPageViewModel viewModel) => viewModel.ToggleExtendedViewCommand);

    static readonly BindingBase ExpandExtendedViewBinding =
        BindingBase.Create((SelectFilesFromPrint3dServerModalPageViewModel viewModel) => viewModel.ExpandExtendedView, BindingMode.TwoWay);

    static readonly BindingBase UseSelectedItemCommandBinding =
        BindingBase.Create((SelectFilesFromPrint3dServerModalPageViewModel viewModel) => viewModel.UseSelectedItemCommand);

    /// <summary>
    /// TwoWay lets a change made on the control be written back to the view model, not only read
    /// from it.
    /// </summary>
    static readonly BindingBase IsRefreshingBinding =
        BindingBase.Create((SelectFilesFromPrint3dServerModalPageViewModel viewModel) => viewModel.IsRefreshing, BindingMode.TwoWay);

    static readonly BindingBase IsOnlineBinding =
        BindingBase.Create((SelectFilesFromPrint3dServerModalPageViewModel viewModel) => viewModel.IsOnline, BindingMode.TwoWay);

#endregion
}
