using TelmeNia.Maui;
using TelmeNia.Print3d.Interfaces;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Print3d.SQLite.Enums;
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
using PrintCostCalculator3d.Translations;
using PrintCostCalculator3d.Views.PopUp;
using Syncfusion.Maui.ProgressBar;
using System.Collections.ObjectModel;
using Windows.Web;
using Path = System.IO.Path;
using Timer = System.Timers.Timer;

namespace PrintCostCalculator3d.ViewModels;

public partial class CalculatorPageViewModel : AppViewModel, IQueryAttributable
{
    #region Properties

    #region Resin

    [ObservableProperty]
    double filtersInPackage = SettingsApp.Calculation_Resin_FiltersInPackage;
    partial void OnFiltersInPackageChanged(double value)
    {
        // IsLoading suppresses persisting while values are pushed in from a profile or settings
        // load; the equality check avoids rewriting an unchanged setting.
        if (!IsLoading && SettingsApp.Calculation_Resin_FiltersInPackage != value)
        {
            SettingsApp.Calculation_Resin_FiltersInPackage = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_FiltersInPackage);
        }
        // The quotient reads both backing values, so either input can trigger it; a zero filter
        // count with a positive price gives infinity, not a guard-caught zero.
        if(FiltersPackagePrice > 0)
            CostPerFilter = FiltersPackagePrice / FiltersInPackage;
        else
            CostPerFilter = 0;
    }

    [ObservableProperty]
    double filtersPackagePrice = SettingsApp.Calculation_Resin_FiltersPackagePrice;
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
    /// The initial value comes from the stored setting, but it is never written back here; it is
    /// only recomputed when price or count changes.
    /// </summary>
    [ObservableProperty]
    double costPerFilter = SettingsApp.Calculation_Resin_CostPerFilter;
    /// <summary>
    /// Recomputes whenever CostPerFilter changes, so FiltersPerPrintJob changes alone do not update
    /// the per-job cost here.
    /// </summary>
    partial void OnCostPerFilterChanged(double value)
    {
        FilterCostsPerPrintJob = FiltersPerPrintJob * value;
    }

    /// <summary>
    /// Only persists the flag; no derived cost is recomputed when washing costs are toggled.
    /// </summary>
    [ObservableProperty]
    bool applyResinWashingCosts = SettingsApp.Calculation_Resin_ApplyWashingCosts;
    partial void OnApplyResinWashingCostsChanged(bool value)
    {
        if(!IsLoading && SettingsApp.Calculation_Resin_ApplyWashingCosts != value)
        {
            SettingsApp.Calculation_Resin_ApplyWashingCosts = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_ApplyWashingCosts);
        }
    }

    [ObservableProperty]
    double isopropanolContainerContent = SettingsApp.Calculation_Resin_IsopropanolContainerContent;
    partial void OnIsopropanolContainerContentChanged(double value)
    {
        if(!IsLoading && SettingsApp.Calculation_Resin_IsopropanolContainerContent != value)
        {
            SettingsApp.Calculation_Resin_IsopropanolContainerContent = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_IsopropanolContainerContent);
        }
        // The guard is on content, the divisor, so a zero or negative container size yields 0
        // instead of infinity; 10 for 5 litres gives 2 per litre.
        if (IsopropanolContainerContent > 0)
            CostPerLiterIsopropanol = IsopropanolContainerPrice / IsopropanolContainerContent;
        else
            CostPerLiterIsopropanol = 0;
    }

    [ObservableProperty]
    double isopropanolContainerPrice = SettingsApp.Calculation_Resin_IsopropanolContainerPrice;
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

    [ObservableProperty]
    double costPerLiterIsopropanol = SettingsApp.Calculation_Resin_CostPerLiterIsopropanol;
    /// <summary>
    /// Chains from the per-litre cost to the per-job washing cost; 2 per litre times 0.5 litres per
    /// job gives 1.
    /// </summary>
    partial void OnCostPerLiterIsopropanolChanged(double value)
    {
        WashingCostsPerPrintJob = IsopropanolPerPrintJob * value;
    }

    [ObservableProperty]
    double isopropanolPerPrintJob = SettingsApp.Calculation_Resin_IsopropanolPerPrintJob;
    partial void OnIsopropanolPerPrintJobChanged(double value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_IsopropanolPerPrintJob != value)
        {
            SettingsApp.Calculation_Resin_IsopropanolPerPrintJob = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_IsopropanolPerPrintJob);
        }
        // Multiplies by the new value directly instead of the property, giving the same result as
        // the chained handler above.
        WashingCostsPerPrintJob = CostPerLiterIsopropanol * value;
    }

    [ObservableProperty]
    bool applyResinCuringCosts = SettingsApp.Calculation_Resin_ApplyCuringCosts;
    partial void OnApplyResinCuringCostsChanged(bool value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_ApplyCuringCosts != value)
        {
            SettingsApp.Calculation_Resin_ApplyCuringCosts = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_ApplyCuringCosts);
        }
    }

    /// <summary>
    /// Curing settings are only persisted here; no per-job curing cost is derived in these
    /// handlers.
    /// </summary>
    [ObservableProperty]
    double curingCostsPerHour = SettingsApp.Calculation_Resin_CuringCostsPerHour;
    partial void OnCuringCostsPerHourChanged(double value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_CuringCostsPerHour != value)
        {
            SettingsApp.Calculation_Resin_CuringCostsPerHour = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_CuringCostsPerHour);
        }
    }

    [ObservableProperty]
    double curingDurationInMintues = SettingsApp.Calculation_Resin_CuringDurationInMinutes;
    partial void OnCuringDurationInMintuesChanged(double value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_CuringDurationInMinutes != value)
        {
            SettingsApp.Calculation_Resin_CuringDurationInMinutes = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_CuringDurationInMinutes);
        }
    }

    // Resin tank wear and tear
    [ObservableProperty]
    bool applyResinTankWearCosts = SettingsApp.Calculation_Resin_ApplyResinTankWearCosts;
    partial void OnApplyResinTankWearCostsChanged(bool value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_ApplyResinTankWearCosts != value)
        {
            SettingsApp.Calculation_Resin_ApplyResinTankWearCosts = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_ApplyResinTankWearCosts);
        }
    }

    [ObservableProperty]
    double resinTankReplacementCosts = SettingsApp.Calculation_Resin_ResinTankReplacementCosts;
    partial void OnResinTankReplacementCostsChanged(double value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_ResinTankReplacementCosts != value)
        {
            SettingsApp.Calculation_Resin_ResinTankReplacementCosts = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_ResinTankReplacementCosts);
        }
        // The wear factor is a percentage of the tank price: 40 with a factor of 2.5 gives 40 *
        // 0.025 = 1 per job.
        if (ResinTankReplacementCosts > 0)
            ResinTankWearCostsPerPrintJob = ResinTankReplacementCosts * (ResinTankWearFactorPerPrintJob / 100);
        else
            ResinTankWearCostsPerPrintJob = 0;
    }

    [ObservableProperty]
    double resinTankWearFactorPerPrintJob = SettingsApp.Calculation_Resin_ResinTankWearFactorPerPrintJob;
    partial void OnResinTankWearFactorPerPrintJobChanged(double value)
    {
        if (!IsLoading && SettingsApp.Calculation_Resin_ResinTankWearFactorPerPrintJob != value)
        {
            SettingsApp.Calculation_Resin_ResinTankWearFactorPerPrintJob = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculation_Resin_ResinTankWearFactorPerPrintJob);
        }
        // Same formula as the replacement-cost handler so either input keeps the per-job wear cost
        // current.
        if (ResinTankReplacementCosts > 0)
            ResinTankWearCostsPerPrintJob = ResinTankReplacementCosts * (ResinTankWearFactorPerPrintJob / 100);
        else
            ResinTankWearCostsPerPrintJob = 0;
    }

    #endregion

    #region Powder

    [ObservableProperty]
    bool applyPowderRefreshing = SettingsApp.Calculation_Powder_ApplyRefreshing;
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

    [ObservableProperty]
    Calculation3dProfile calculationProfile = default;
    partial void OnCalculationProfileChanged(Calculation3dProfile value)
    {
        // Clearing the profile outside loading resets the remembered profile id, so a null set
        // during loading leaves the stored id intact.
        if (!IsLoading && value is null)
        {
            LastCalculationProfileId = Guid.Empty;
        }
    }

    #endregion

    #region Filter

    [ObservableProperty]
    FilterMaterial3d filterMaterial = default;
    /// <summary>
    /// Each filter change re-filters the list view with a key naming which filter changed.
    /// </summary>
    partial void OnFilterMaterialChanged(FilterMaterial3d value) => FilterListView("material");

    [ObservableProperty]
    FilterPrinter3d filterPrinter = default;
    partial void OnFilterPrinterChanged(FilterPrinter3d value) => FilterListView("printer");

    [ObservableProperty]
    FilterWorkstep filterWorkstep = default;
    partial void OnFilterWorkstepChanged(FilterWorkstep value) => FilterListView("workstep");

    #endregion

    [ObservableProperty]
    ObservableCollection<Print3dInfo> selectedPrintInfos = default;
    /// <summary>
    /// Handles only replacement of the whole collection; items added to the same collection later
    /// do not reach this handler.
    /// </summary>
    partial void OnSelectedPrintInfosChanged(ObservableCollection<Print3dInfo> value)
    {
        // A null collection is not guarded and would throw on Count.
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
