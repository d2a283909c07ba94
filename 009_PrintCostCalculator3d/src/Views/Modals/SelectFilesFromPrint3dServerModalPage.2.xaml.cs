/*
 * Keeps the page's designer manager, which is either assigned from outside or built on demand from
 * the view model read through the binding context.
 */
using CommunityToolkit.Maui.Core.Extensions;

using PrintCostCalculator3d.Builders;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Events.Arguments;
using PrintCostCalculator3d.Models.Designer;
using PrintCostCalculator3d.Models.GlobalSettings;
using PrintCostCalculator3d.Resources.Languages;
using PrintCostCalculator3d.ViewModels.Modals;
using PrintCostCalculator3d.Views.Modals.DependencyServices;

using Syncfusion.Maui.Charts;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Data;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.DataSource.Extensions;

namespace PrintCostCalculator3d.Views.Modals;

public partial class SelectFilesFromPrint3dServerModalPage : ContentPage {
    #region Private
    DesignerManager? mDesignerManager = null;
    #endregion

    #region Properties
    public DesignerManager? DesignerManager {
        // While no manager is set, each read builds a new one from the current view model without
        // storing it, so separate reads get separate instances.
        get => this.mDesignerManager ?? new(this.viewModel);
        set => this.mDesignerManager = value;
    }
    /// <summary>
    /// The as-cast gives null when the binding context is another type.
    /// </summary>
    private new SelectFilesFromPrint3dServerModalPageViewModel viewModel => (this.BindingContext as SelectFilesFromPrint3dServerModalPageViewModel)!;
    #endregion
}
