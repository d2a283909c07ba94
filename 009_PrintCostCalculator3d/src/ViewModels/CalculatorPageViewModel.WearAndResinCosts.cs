/*
 * Holds the inputs and per-job results for nozzle wear, print-sheet wear, multi-material changes,
 * and resin gloves, filters, isopropanol washing and curing, as one part of the calculator page
 * view model. The CommunityToolkit source generator completes each partial property with a backing
 * field and change notification, so bound controls see every new value. IQueryAttributable lets
 * .NET MAUI Shell navigation pass query values to the view model.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;

namespace PrintCostCalculator3d.ViewModels;

public partial class CalculatorPageViewModel : AppViewModel, IQueryAttributable
{
    /// <summary>
    /// The generated setter compares the new value with the current one and raises PropertyChanging
    /// and PropertyChanged only when they differ.
    /// </summary>
    [ObservableProperty]
    public partial double NozzleWearCostsPerPrintJob { get; set; }

    /// <summary>
    /// No property here has an initializer, so every bool flag starts false and every double starts
    /// at 0 until it is set.
    /// </summary>
    [ObservableProperty]
    public partial bool ApplyPrintSheetWearCosts { get; set; }

    [ObservableProperty]
    public partial double PrintSheetReplacementCosts { get; set; }

    [ObservableProperty]
    public partial double PrintSheetWearFactorPerPrintJob { get; set; }

    [ObservableProperty]
    public partial double PrintSheetWearCostsPerPrintJob { get; set; }

    [ObservableProperty]
    public partial bool ApplyMultiMaterialCosts { get; set; }

    [ObservableProperty]
    public partial double MultiMaterialChangeCosts { get; set; }

    [ObservableProperty]
    public partial double MultiMaterialChangesPerPrint { get; set; }

    /// <summary>
    /// The generated property keeps this exact spelling, so any binding path or code reference must
    /// use it as written.
    /// </summary>
    [ObservableProperty]
    public partial bool MultiMaterialAllSelectetMaterialsAreUsed { get; set; }

    [ObservableProperty]
    public partial double MultiMaterialChangeCostsPerPrintJob { get; set; }

    [ObservableProperty]
    public partial bool ApplyResinGlovesCosts { get; set; }

    [ObservableProperty]
    public partial double GlovesPerPrintJob { get; set; }

    [ObservableProperty]
    public partial double GlovesInPackage { get; set; }

    [ObservableProperty]
    public partial double GlovesPackagePrice { get; set; }

    [ObservableProperty]
    public partial double CostPerGlove { get; set; }

    [ObservableProperty]
    public partial double GloveCostsPerPrintJob { get; set; }

    [ObservableProperty]
    public partial bool ApplyResinFilterCosts { get; set; }

    [ObservableProperty]
    public partial double FiltersPerPrintJob { get; set; }

    [ObservableProperty]
    public partial double FiltersInPackage { get; set; }

    [ObservableProperty]
    public partial double FiltersPackagePrice { get; set; }

    [ObservableProperty]
    public partial double CostPerFilter { get; set; }

    [ObservableProperty]
    public partial double FilterCostsPerPrintJob { get; set; }

    [ObservableProperty]
    public partial bool ApplyResinWashingCosts { get; set; }

    [ObservableProperty]
    public partial double IsopropanolContainerContent { get; set; }

    [ObservableProperty]
    public partial double IsopropanolContainerPrice { get; set; }

    [ObservableProperty]
    public partial double CostPerLiterIsopropanol { get; set; }

    [ObservableProperty]
    public partial double IsopropanolPerPrintJob { get; set; }

    [ObservableProperty]
    public partial double WashingCostsPerPrintJob { get; set; }

    [ObservableProperty]
    public partial bool ApplyResinCuringCosts { get; set; }

    [ObservableProperty]
    public partial double CuringCostsPerHour { get; set; }

    /// <summary>
    /// Here too, bindings must use the declared spelling, or they will not find the property.
    /// </summary>
    [ObservableProperty]
    public partial double CuringDurationInMintues { get; set; }

    [ObservableProperty]
    public partial double CostsForCuring { get; set; }
}
