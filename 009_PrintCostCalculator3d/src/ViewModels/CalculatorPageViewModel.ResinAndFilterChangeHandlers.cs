/*
 * Reacts to changes of the calculator's resin, powder, profile, filter and selection properties.
 * Each settings-backed handler writes the new value into SettingsApp and saves that one setting,
 * but only when not loading and only when the value differs. Several handlers also recompute
 * derived costs, which then trigger further handlers in a chain. Package price and count give
 * CostPerFilter, then FilterCostsPerPrintJob. Container price and content give
 * CostPerLiterIsopropanol, then WashingCostsPerPrintJob. Tank replacement cost and wear factor
 * give ResinTankWearCostsPerPrintJob. Filter changes re-run list filtering, and selected print
 * infos are merged into CalculationFiles.
 */
using TelmeNia.Maui;
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using PrintCostCalculator3d.Models.Filtering;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Services;
using Syncfusion.Maui.ProgressBar;
using System.Collections.ObjectModel;
using Path = System.IO.Path;
using Timer = System.Timers.Timer;

namespace PrintCostCalculator3d.ViewModels;

public partial class CalculatorPageViewModel : AppViewModel, IQueryAttributable
{
    #region Properties

    #region Resin

    partial void OnFiltersInPackageChanged(double value)
    {
        // While IsLoading is true the values are being filled from settings, so writing them back
        // is skipped. The inequality check avoids a save when the stored value already matches.
        if (!IsLoading && SettingsApp.Calculation_Resin_FiltersInPackage != value)
        {
            SettingsApp.Calculation_Resin_FiltersInPackage = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_FiltersInPackage);
        }
        // The derived cost is recomputed even during loading, so loaded values still produce a
        // consistent CostPerFilter. For example, a price of 20 for 10 filters gives 2 per filter,
        // and a price of 0 or less gives 0.
        if(FiltersPackagePrice > 0)
            CostPerFilter = FiltersPackagePrice / FiltersInPackage;
        else
            CostPerFilter = 0;
    }

    /// <summary>
    /// Runs the same persist-then-recompute steps as the package count handler, so either input
    /// updates CostPerFilter.
    /// </summary>
    partial void OnFiltersPackagePriceChanged(double value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_FiltersPackagePrice != value)
        {
            SettingsApp.Calculation_Resin_FiltersPackagePrice = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_FiltersPackagePrice);
        }
        if (FiltersPackagePrice > 0)
            CostPerFilter = FiltersPackagePrice / FiltersInPackage;
        else
            CostPerFilter = 0; 
    }

    /// <summary>
    /// Setting CostPerFilter above lands here and carries the change on to the per-job filter cost.
    /// For example, 2 filters per job at 2 each gives 4.
    /// </summary>
    partial void OnCostPerFilterChanged(double value)
    {
        FilterCostsPerPrintJob = FiltersPerPrintJob * value;
    }

    /// <summary>
    /// Only stores the toggle; no cost is recomputed in this handler.
    /// </summary>
    partial void OnApplyResinWashingCostsChanged(bool value)
    {
        if(!IsLoading && SettingsApp.Calculation_Resin_ApplyWashingCosts != value)
        {
            SettingsApp.Calculation_Resin_ApplyWashingCosts = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_ApplyWashingCosts);
        }
    }

    partial void OnIsopropanolContainerContentChanged(double value)
    {
        if(!IsLoading && SettingsApp.Calculation_Resin_IsopropanolContainerContent != value)
        {
            SettingsApp.Calculation_Resin_IsopropanolContainerContent = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_IsopropanolContainerContent);
        }
        // The content must be above 0 before dividing, otherwise the per-liter cost is forced to
        // 0. For example, a price of 30 for 5 liters gives 6 per liter.
        if (IsopropanolContainerContent > 0)
            CostPerLiterIsopropanol = IsopropanolContainerPrice / IsopropanolContainerContent;
        else
            CostPerLiterIsopropanol = 0;
    }

    partial void OnIsopropanolContainerPriceChanged(double value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_IsopropanolContainerPrice != value)
        {
            SettingsApp.Calculation_Resin_IsopropanolContainerPrice = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_IsopropanolContainerPrice);
        }
        if (IsopropanolContainerContent > 0)
            CostPerLiterIsopropanol = IsopropanolContainerPrice / IsopropanolContainerContent;
        else
            CostPerLiterIsopropanol = 0;
    }

    /// <summary>
    /// Continues the isopropanol chain. For example, 0.5 liters per job at 6 per liter gives a
    /// washing cost of 3 per job.
    /// </summary>
    partial void OnCostPerLiterIsopropanolChanged(double value)
    {
        WashingCostsPerPrintJob = IsopropanolPerPrintJob * value;
    }

    /// <summary>
    /// Unlike the chained handler above, this one multiplies with the incoming value, because the
    /// amount per job itself changed.
    /// </summary>
    partial void OnIsopropanolPerPrintJobChanged(double value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_IsopropanolPerPrintJob != value)
        {
            SettingsApp.Calculation_Resin_IsopropanolPerPrintJob = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_IsopropanolPerPrintJob);
        }
        WashingCostsPerPrintJob = CostPerLiterIsopropanol * value;
    }

    partial void OnApplyResinCuringCostsChanged(bool value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_ApplyCuringCosts != value)
        {
            SettingsApp.Calculation_Resin_ApplyCuringCosts = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_ApplyCuringCosts);
        }
    }

    /// <summary>
    /// Curing rate and duration are only persisted here; no curing cost is derived in these
    /// handlers.
    /// </summary>
    partial void OnCuringCostsPerHourChanged(double value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_CuringCostsPerHour != value)
        {
            SettingsApp.Calculation_Resin_CuringCostsPerHour = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_CuringCostsPerHour);
        }
    }

    partial void OnCuringDurationInMintuesChanged(double value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_CuringDurationInMinutes != value)
        {
            SettingsApp.Calculation_Resin_CuringDurationInMinutes = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_CuringDurationInMinutes);
        }
    }

    // Resin tank wear and tear
    partial void OnApplyResinTankWearCostsChanged(bool value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_ApplyResinTankWearCosts != value)
        {
            SettingsApp.Calculation_Resin_ApplyResinTankWearCosts = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_ApplyResinTankWearCosts);
        }
    }

    /// <summary>
    /// The wear factor is a percentage of the replacement cost. For example, 40 replacement cost
    /// with a factor of 2 gives 40 × 0.02 = 0.8 per job. A replacement cost of 0 or less yields 0.
    /// </summary>
    partial void OnResinTankReplacementCostsChanged(double value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_ResinTankReplacementCosts != value)
        {
            SettingsApp.Calculation_Resin_ResinTankReplacementCosts = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_ResinTankReplacementCosts);
        }
        if (ResinTankReplacementCosts > 0)
            ResinTankWearCostsPerPrintJob = ResinTankReplacementCosts * (ResinTankWearFactorPerPrintJob / 100);
        else
            ResinTankWearCostsPerPrintJob = 0;
    }

    /// <summary>
    /// Shares the formula with the replacement cost handler, so a change to either input refreshes
    /// the per-job wear cost.
    /// </summary>
    partial void OnResinTankWearFactorPerPrintJobChanged(double value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_ResinTankWearFactorPerPrintJob != value)
        {
            SettingsApp.Calculation_Resin_ResinTankWearFactorPerPrintJob = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_ResinTankWearFactorPerPrintJob);
        }
        if (ResinTankReplacementCosts > 0)
            ResinTankWearCostsPerPrintJob = ResinTankReplacementCosts * (ResinTankWearFactorPerPrintJob / 100);
        else
            ResinTankWearCostsPerPrintJob = 0;
    }

    #endregion

    #region Powder

    /// <summary>
    /// Only the powder refreshing toggle is persisted; nothing is recomputed.
    /// </summary>
    partial void OnApplyPowderRefreshingChanged(bool value)
    {
        if (!IsLoading && SettingsApp.Calculation_Powder_ApplyRefreshing != value)
        {
            SettingsApp.Calculation_Powder_ApplyRefreshing = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Powder_ApplyRefreshing);
        }
    }

    #endregion

    #region Profiles

    /// <summary>
    /// Clearing the profile outside of loading resets LastCalculationProfileId to Guid.Empty.
    /// Selecting a non-null profile does nothing here.
    /// </summary>
    partial void OnCalculationProfileChanged(Calculation3dProfile value)
    {
        if (!IsLoading && value is null)
        {
            LastCalculationProfileId = Guid.Empty;
        }
    }

    #endregion

    #region Filter

    /// <summary>
    /// Each filter change re-runs FilterListView with a key naming which filter changed.
    /// </summary>
    partial void OnFilterMaterialChanged(FilterMaterial3d value) => FilterListView("material");

    partial void OnFilterPrinterChanged(FilterPrinter3d value) => FilterListView("printer");

    partial void OnFilterWorkstepChanged(FilterWorkstep value) => FilterListView("workstep");

    #endregion

    /// <summary>
    /// Adds each non-null selected item whose Id is not yet in CalculationFiles, so repeated
    /// selections do not create duplicates. Deselected items are not removed. If CalculationFiles
    /// is null, nothing is added.
    /// </summary>
    partial void OnSelectedPrintInfosChanged(ObservableCollection<Print3dInfo> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            Print3dInfo file = value[i];
            if(file is not null)
            {
                // Because the selection is not set correctly when loading a profile, clicking on the files reloads files
                if(CalculationFiles?.FirstOrDefault(f => f?.Id == file?.Id) is null)
                    CalculationFiles?.Add(file);
            }
        }
    }

    #endregion
}
