/*
 * Edits the per-procedure cost additions (filament nozzle and print sheet wear, resin gloves,
 * filters, washing, curing and tank wear, powder refreshing) by mirroring each value from
 * Models.Settings.SettingsApp into an observable property. Each property's change handler writes
 * the new value back and saves it at once, unless IsLoading is set. LoadSettings sets IsLoading
 * while it copies the stored values in, so that loading does not write them straight back. The
 * derived per-job and per-unit costs are recomputed outside that guard, so they are filled in
 * during loading too. Refresh and OnAppearing reload the settings and show the busy state around
 * the reload.
 */
using TelmeNia.Shared.Core.Dispatch;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Views.Pages;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class EditProcedureSpecificAdditionslModalPageViewModel : BaseViewModel
    {
        #region Properties
        #region Settings

        /// <summary>
        /// Has no change handler and is not loaded in LoadSettings, so it keeps its initial true
        /// and nothing saves it.
        /// </summary>
        [ObservableProperty]
        bool askOnLeaving = true;

        #region Procedure Specific Additions
        /// <summary>
        /// NotifyCanExecuteChangedFor makes every change re-evaluate RefreshCommand_CanExcecute, so
        /// Refresh is disabled while this is true. Refresh sets it back to false when it finishes.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        bool isRefreshing;

        [ObservableProperty]
        bool isEdit;
        
        [ObservableProperty]
        bool applyProcedureSpecificAdditions;
        /// <summary>
        /// All change handlers follow this pattern: return while LoadSettings is copying values in,
        /// otherwise copy the value into SettingsApp and pass SaveSetting an expression naming that
        /// setting so only it is persisted.
        /// </summary>
        partial void OnApplyProcedureSpecificAdditionsChanged(bool value)
        {
            if (IsLoading) return;
            Models.Settings.SettingsApp.Calculator_ApplyProcedureSpecificAdditions = value;
            Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_ApplyProcedureSpecificAdditions);
        }
        #endregion

        #region Filament
        #region Nozzle
        [ObservableProperty]
        bool applyNozzleWearCosts;
        partial void OnApplyNozzleWearCostsChanged(bool value)
        {
            if (IsLoading) return;
            Models.Settings.SettingsApp.Calculation_Filament_ApplyNozzleWearCosts = value;
            Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Filament_ApplyNozzleWearCosts);
        }

        [ObservableProperty]
        double nozzleReplacementCosts;
        /// <summary>
        /// Sits outside the IsLoading check so the derived cost is also produced during
        /// LoadSettings. The wear factor is a percentage of the replacement cost: a replacement
        /// cost of 20 and a factor of 5 give 20 * (5 / 100) = 1.0 per print job. A replacement cost
        /// of zero or below gives 0, whatever the factor.
        /// </summary>
        partial void OnNozzleReplacementCostsChanged(double value)
        {
            if (!IsLoading)
            {
                Models.Settings.SettingsApp.Calculation_Filament_NozzleReplacementCosts = value;
                Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Filament_NozzleReplacementCosts);
            }
            NozzleWearCostsPerPrintJob = NozzleReplacementCosts > 0
                ? (NozzleReplacementCosts * (NozzleWearFactorPerPrintJob / 100))
                : 0;
        }

        [ObservableProperty]
        double nozzleWearFactorPerPrintJob;
        /// <summary>
        /// Uses the same formula as the replacement-cost handler, so either input refreshes the
        /// result. LoadSettings assigns the replacement cost before the factor, so the first
        /// recompute may still use the old factor, and the second one leaves the final value.
        /// </summary>
        partial void OnNozzleWearFactorPerPrintJobChanged(double value)
        {
            if (!IsLoading)
            {
                Models.Settings.SettingsApp.Calculation_Filament_NozzleWearFactorPerPrintJob = value;
                Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Filament_NozzleWearFactorPerPrintJob);
            }
            if (NozzleReplacementCosts > 0)
            {
                NozzleWearCostsPerPrintJob = NozzleReplacementCosts * (NozzleWearFactorPerPrintJob / 100);
            }
            else
            {
                NozzleWearCostsPerPrintJob = 0;
            }
        }

        /// <summary>
        /// Derived only. It has no handler and is never written to SettingsApp, and it is
        /// recomputed whenever the replacement cost or wear factor changes.
        /// </summary>
        [ObservableProperty]
        double nozzleWearCostsPerPrintJob;
        #endregion

        #region Printsheet
        [ObservableProperty]
        bool applyPrintSheetWearCosts;
        partial void OnApplyPrintSheetWearCostsChanged(bool value)
        {
            if (IsLoading) return;
            Models.Settings.SettingsApp.Calculation_Filament_ApplyPrintSheetWearCosts = value;
            Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Filament_ApplyPrintSheetWearCosts);
        }

        [ObservableProperty]
        double printSheetReplacementCosts;
        /// <summary>
        /// Same scheme as the nozzle: a replacement cost of 40 with a factor of 2 gives 40 * (2 /
        /// 100) = 0.8 per print job, and a cost of zero or below gives 0.
        /// </summary>
        partial void OnPrintSheetReplacementCostsChanged(double value)
        {
            if (!IsLoading)
            {
                Models.Settings.SettingsApp.Calculation_Filament_PrintSheetReplacementCosts = value;
                Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Filament_PrintSheetReplacementCosts);
            }
            PrintSheetWearCostsPerPrintJob = PrintSheetReplacementCosts > 0
                ? (PrintSheetReplacementCosts * (PrintSheetWearFactorPerPrintJob / 100))
                : 0;
        }

        [ObservableProperty]
        double printSheetWearFactorPerPrintJob;
        /// <summary>
        /// Kept in step with the replacement-cost handler so that either input refreshes
        /// PrintSheetWearCostsPerPrintJob.
        /// </summary>
        partial void OnPrintSheetWearFactorPerPrintJobChanged(double value)
        {
            if (!IsLoading)
            {
                Models.Settings.SettingsApp.Calculation_Filament_PrintSheetWearFactorPerPrintJob = value;
                Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Filament_PrintSheetWearFactorPerPrintJob);
            }

            if(PrintSheetReplacementCosts > 0)
            {
                PrintSheetWearCostsPerPrintJob = PrintSheetReplacementCosts * (PrintSheetWearFactorPerPrintJob/100);
            }
            else
            {
                PrintSheetWearCostsPerPrintJob = 0;
            }
        }

        [ObservableProperty]
        double printSheetWearCostsPerPrintJob;
        #endregion
        #endregion

        #region Resin
        #region Gloves
        [ObservableProperty]
        bool applyResinGlovesCosts;
        partial void OnApplyResinGlovesCostsChanged(bool value)
        {
            if (IsLoading) return;
            Models.Settings.SettingsApp.Calculation_Resin_ApplyGlovesCosts = value;
            Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_ApplyGlovesCosts);
        }

        /// <summary>
        /// These initial values only last until the constructor's LoadSettings call replaces them
        /// with the stored settings.
        /// </summary>
        [ObservableProperty]
        double glovesPerPrintJob = 2;
        /// <summary>
        /// Only persists the value. Nothing in this class derives a glove cost per job from it.
        /// </summary>
        partial void OnGlovesPerPrintJobChanged(double value)
        {
            if (IsLoading) return;
            Models.Settings.SettingsApp.Calculation_Resin_GlovesPerPrintJob = value;
            Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_GlovesPerPrintJob);
        }

        [ObservableProperty]
        double glovesInPackage = 100;
        partial void OnGlovesInPackageChanged(double value)
        {
            if (!IsLoading)
            {
                Models.Settings.SettingsApp.Calculation_Resin_GlovesInPackage = value;
                Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_GlovesInPackage);
            }
            // Cost per glove is package price divided by package size, for example 10 / 100 = 0.1.
            // The guard checks only the price, so a positive price with a package size of 0 gives
            // double infinity rather than an exception. A price of zero or below gives 0.
            CostPerGlove = GlovesPackagePrice > 0 ? GlovesPackagePrice / GlovesInPackage : 0;
        }

        [ObservableProperty]
        double glovesPackagePrice;
        partial void OnGlovesPackagePriceChanged(double value)
        {
            if (!IsLoading)
            {
                Models.Settings.SettingsApp.Calculation_Resin_GlovesPackagePrice = value;
                Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_GlovesPackagePrice);
            }
            // Same formula as the package-size handler, so changing either input updates
            // CostPerGlove.
            CostPerGlove = GlovesPackagePrice > 0 ? GlovesPackagePrice / GlovesInPackage : 0;
        }

        [ObservableProperty]
        double costPerGlove;
        #endregion

        #region Filters
        [ObservableProperty]
        bool applyResinFilterCosts;
        partial void OnApplyResinFilterCostsChanged(bool value)
        {
            if (IsLoading) return;
            Models.Settings.SettingsApp.Calculation_Resin_ApplyFilterCosts = value;
            Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_ApplyFilterCosts);
        }

        [ObservableProperty]
        double filtersPerPrintJob = 0.25;
        /// <summary>
        /// Persisted as a fraction of a filter per job. The default 0.25 spreads one filter over
        /// four print jobs.
        /// </summary>
        partial void OnFiltersPerPrintJobChanged(double value)
        {
            if (IsLoading) return;
            Models.Settings.SettingsApp.Calculation_Resin_FiltersPerPrintJob = value;
            Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_FiltersPerPrintJob);
        }

        [ObservableProperty]
        double filtersInPackage = 150;
        partial void OnFiltersInPackageChanged(double value)
        {
            if (!IsLoading)
            {
                Models.Settings.SettingsApp.Calculation_Resin_FiltersInPackage = value;
                Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_FiltersInPackage);
            }
            // With the initial values this yields 25 / 150 ≈ 0.1667 per filter. As with gloves,
            // only the price is checked, so a package size of 0 with a positive price gives
            // infinity.
            CostPerFilter = FiltersPackagePrice > 0 ? FiltersPackagePrice / FiltersInPackage : 0;
        }

        [ObservableProperty]
        double filtersPackagePrice = 25;
        partial void OnFiltersPackagePriceChanged(double value)
        {
            if (!IsLoading)
            {
                Models.Settings.SettingsApp.Calculation_Resin_FiltersPackagePrice = value;
                Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_FiltersPackagePrice);
            }
            // Mirrors the package-size handler so that either input refreshes CostPerFilter.
            CostPerFilter = FiltersPackagePrice > 0 ? FiltersPackagePrice / FiltersInPackage : 0;
        }

        [ObservableProperty]
        double costPerFilter;
        #endregion

        #region Washing
        [ObservableProperty]
        bool applyResinWashingCosts;
        partial void OnApplyResinWashingCostsChanged(bool value)
        {
            if (IsLoading) return;
            Models.Settings.SettingsApp.Calculation_Resin_ApplyWashingCosts = value;
            Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_ApplyWashingCosts);
        }

        [ObservableProperty]
        double isopropanolContainerContent = 5;
        partial void OnIsopropanolContainerContentChanged(double value)
        {
            if (!IsLoading)
            {
                Models.Settings.SettingsApp.Calculation_Resin_IsopropanolContainerContent = value;
                Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_IsopropanolContainerContent);
            }
            // This guard checks the divisor, not the price, so a container content of 0 yields 0
            // instead of infinity. With the initial values, 35 / 5 = 7 per liter.
            CostPerLiterIsopropanol = IsopropanolContainerContent > 0 ? IsopropanolContainerPrice / IsopropanolContainerContent : 0;
        }

        [ObservableProperty]
        double isopropanolContainerPrice = 35;
        partial void OnIsopropanolContainerPriceChanged(double value)
        {
            if (!IsLoading)
            {
                Models.Settings.SettingsApp.Calculation_Resin_IsopropanolContainerPrice = value;
                Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_IsopropanolContainerPrice);
            }
            // The same guard on the content as in the content handler keeps both paths from
            // dividing by zero.
            if (IsopropanolContainerContent > 0)
            {
                CostPerLiterIsopropanol = IsopropanolContainerPrice / IsopropanolContainerContent;
            }
            else
            {
                CostPerLiterIsopropanol = 0;
            }
        }

        [ObservableProperty]
        double costPerLiterIsopropanol;

        /// <summary>
        /// Only persisted. No cost for it is computed here from CostPerLiterIsopropanol.
        /// </summary>
        [ObservableProperty]
        double isopropanolPerPrintJob = 0.25;
        partial void OnIsopropanolPerPrintJobChanged(double value)
        {
            if (IsLoading) return;
            Models.Settings.SettingsApp.Calculation_Resin_IsopropanolPerPrintJob = value;
            Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_IsopropanolPerPrintJob);
        }
        #endregion

        #region Curing
        [ObservableProperty]
        bool applyResinCuringCosts;
        partial void OnApplyResinCuringCostsChanged(bool value)
        {
            if (IsLoading) return;
            Models.Settings.SettingsApp.Calculation_Resin_ApplyCuringCosts = value;
            Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_ApplyCuringCosts);
        }

        [ObservableProperty]
        double curingCostsPerHour = 1;
        /// <summary>
        /// The curing handlers only persist their values. None of them recomputes a derived figure
        /// in this class.
        /// </summary>
        partial void OnCuringCostsPerHourChanged(double value)
        {
            if (IsLoading) return;
            Models.Settings.SettingsApp.Calculation_Resin_CuringCostsPerHour = value;
            Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_CuringCostsPerHour);
        }

        [ObservableProperty]
        double curingDurationInMintues = 5;
        partial void OnCuringDurationInMintuesChanged(double value)
        {
            if (IsLoading) return;
            Models.Settings.SettingsApp.Calculation_Resin_CuringDurationInMinutes = value;
            Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_CuringDurationInMinutes);
        }

        [ObservableProperty]
        double costsForCuring;
        #endregion

        #region Resin Tank
        [ObservableProperty]
        bool applyResinTankWearCosts;
        partial void OnApplyResinTankWearCostsChanged(bool value)
        {
            if (IsLoading) return;
            Models.Settings.SettingsApp.Calculation_Resin_ApplyResinTankWearCosts = value;
            Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_ApplyResinTankWearCosts);
        }

        [ObservableProperty]
        double resinTankReplacementCosts;
        partial void OnResinTankReplacementCostsChanged(double value)
        {
            if (!IsLoading)
            {
                Models.Settings.SettingsApp.Calculation_Resin_ResinTankReplacementCosts = value;
                Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_ResinTankReplacementCosts);
            }

            // Wear cost per job is the replacement cost times the factor taken as a percent: 60
            // with 1.5 gives 60 * 0.015 = 0.9. A cost of zero or below gives 0.
            ResinTankWearCostsPerPrintJob = ResinTankReplacementCosts > 0
                ? (ResinTankReplacementCosts * (ResinTankWearFactorPerPrintJob / 100))
                : 0;
        }

        [ObservableProperty]
        double resinTankWearFactorPerPrintJob;
        partial void OnResinTankWearFactorPerPrintJobChanged(double value)
        {
            if (!IsLoading)
            {
                Models.Settings.SettingsApp.Calculation_Resin_ResinTankWearFactorPerPrintJob = value;
                Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Resin_ResinTankWearFactorPerPrintJob);
            }

            // Duplicates the replacement-cost handler's formula so that editing the factor alone
            // also refreshes ResinTankWearCostsPerPrintJob.
            if(ResinTankReplacementCosts > 0)
            {
                ResinTankWearCostsPerPrintJob = ResinTankReplacementCosts * (ResinTankWearFactorPerPrintJob / 100);
            }
            else
            {
                ResinTankWearCostsPerPrintJob = 0;
            }
        }

        [ObservableProperty]
        double resinTankWearCostsPerPrintJob;
        #endregion
        #endregion

        #region Powder
        [ObservableProperty]
        bool applyPowderRefreshing;
        partial void OnApplyPowderRefreshingChanged(bool value)
        {
            if (IsLoading) return;
            Models.Settings.SettingsApp.Calculation_Powder_ApplyRefreshing = value;
            Models.Settings.SettingsApp.SaveSetting(setting => Models.Settings.SettingsApp.Calculation_Powder_ApplyRefreshing);
        }

        [ObservableProperty]
        double powderInBuildArea;
        #endregion
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Loads the settings here so the properties already hold the stored values before the page
        /// binds. This is also why OnAppearing skips the reload on startup.
        /// </summary>
        public EditProcedureSpecificAdditionslModalPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider)
            : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            LoadSettings();
        }
        #endregion

        #region Methodes
        /// <summary>
        /// The generated setters call a change handler only when the new value differs from the
        /// current one. So a stored value equal to the current one neither saves nor triggers a
        /// recompute of the derived cost that depends on it.
        /// </summary>
        void LoadSettings()
        {
            // Runs the base class's settings load first, before this class copies its own values.
            base.LoadSettings();
            // Must be set before the assignments below. Otherwise every handler would write the
            // value it was just given back to SettingsApp and call SaveSetting once per property.
            IsLoading = true;


            #region ProcedureSpecificAdditions
            ApplyProcedureSpecificAdditions = Models.Settings.SettingsApp.Calculator_ApplyProcedureSpecificAdditions;

            #region Powder
            ApplyPowderRefreshing = Models.Settings.SettingsApp.Calculation_Powder_ApplyRefreshing;

            #endregion

            #region Resin
            #region Gloves
            ApplyResinGlovesCosts = Models.Settings.SettingsApp.Calculation_Resin_ApplyGlovesCosts;
            GlovesPerPrintJob = Models.Settings.SettingsApp.Calculation_Resin_GlovesPerPrintJob;
            GlovesInPackage = Models.Settings.SettingsApp.Calculation_Resin_GlovesInPackage;
            GlovesPackagePrice = Models.Settings.SettingsApp.Calculation_Resin_GlovesPackagePrice;
            #endregion

            #region Filters
            ApplyResinFilterCosts = Models.Settings.SettingsApp.Calculation_Resin_ApplyFilterCosts;
            FiltersPerPrintJob = Models.Settings.SettingsApp.Calculation_Resin_FiltersPerPrintJob;
            FiltersInPackage = Models.Settings.SettingsApp.Calculation_Resin_FiltersInPackage;
            FiltersPackagePrice = Models.Settings.SettingsApp.Calculation_Resin_FiltersPackagePrice;
            #endregion

            #region Washing
            ApplyResinWashingCosts = Models.Settings.SettingsApp.Calculation_Resin_ApplyWashingCosts;
            IsopropanolContainerContent = Models.Settings.SettingsApp.Calculation_Resin_IsopropanolContainerContent;
            IsopropanolContainerPrice = Models.Settings.SettingsApp.Calculation_Resin_IsopropanolContainerPrice;
            IsopropanolPerPrintJob = Models.Settings.SettingsApp.Calculation_Resin_IsopropanolPerPrintJob;
            #endregion

            #region Curing
            ApplyResinCuringCosts = Models.Settings.SettingsApp.Calculation_Resin_ApplyCuringCosts;
            CuringCostsPerHour = Models.Settings.SettingsApp.Calculation_Resin_CuringCostsPerHour;
            CuringDurationInMintues = Models.Settings.SettingsApp.Calculation_Resin_CuringDurationInMinutes;
            #endregion

            #region ResinTank
            ApplyResinTankWearCosts = Models.Settings.SettingsApp.Calculation_Resin_ApplyResinTankWearCosts;
            // Replacement cost is assigned before the wear factor. Both handlers recompute the
            // per-job cost, so the order only changes the intermediate value, not the final one.
            ResinTankReplacementCosts = Models.Settings.SettingsApp.Calculation_Resin_ResinTankReplacementCosts;
            ResinTankWearFactorPerPrintJob = Models.Settings.SettingsApp.Calculation_Resin_ResinTankWearFactorPerPrintJob;
            #endregion
            #endregion

            #region Filament
            #region Nozzle
            ApplyNozzleWearCosts = Models.Settings.SettingsApp.Calculation_Filament_ApplyNozzleWearCosts;
            // The same cost-then-factor order as the resin tank. The nozzle and print sheet
            // derived costs end up right after their second input is assigned.
            NozzleReplacementCosts = Models.Settings.SettingsApp.Calculation_Filament_NozzleReplacementCosts;
            NozzleWearFactorPerPrintJob = Models.Settings.SettingsApp.Calculation_Filament_NozzleWearFactorPerPrintJob;
            #endregion

            #region Printsheet
            ApplyPrintSheetWearCosts = Models.Settings.SettingsApp.Calculation_Filament_ApplyPrintSheetWearCosts;
            PrintSheetReplacementCosts = Models.Settings.SettingsApp.Calculation_Filament_PrintSheetReplacementCosts;
            PrintSheetWearFactorPerPrintJob = Models.Settings.SettingsApp.Calculation_Filament_PrintSheetWearFactorPerPrintJob;
            #endregion
            #endregion
            #endregion

            // Cleared only at the end, so edits made after loading are saved again.
            IsLoading = false;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Only navigates back. Nothing needs to be saved on leaving, because each change was
        /// already saved in its handler.
        /// </summary>
        [RelayCommand]
        Task GoBack() => Back();

        /// <summary>
        /// Refresh can run only while no refresh is in progress, which prevents overlapping
        /// reloads.
        /// </summary>
        bool RefreshCommand_CanExcecute() => !IsRefreshing;
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        void Refresh()
        {
            try
            {
                // Busy is shown first so the UI reflects the reload even though LoadSettings runs
                // synchronously on the calling thread.
                SetBusy(true, Dispatcher);

                LoadSettings();
            }
            catch (Exception exc)
            {
                // Errors are logged and not rethrown, so control still reaches the dispatched
                // finish below.
                EventManager.Instance.LogError(exc);
            }
            // Finish (UI)
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        /// <summary>
        /// Does the same as GoBack. There is no selection to apply, since the settings are saved as
        /// each property changes.
        /// </summary>
        [RelayCommand]
        Task UseSelectedItem() => Back();
        #endregion

        #region PageActions
        /// <summary>
        /// Called when the page is shown. It shows the busy state, reloads the settings, and then
        /// clears the busy state.
        /// </summary>
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);

                // Skips the reload while IsStartUp is set, because the constructor has just loaded
                // everything. Later appearances reload so the page shows the current SettingsApp
                // values.
                if (!IsStartUp)
                {
                    LoadSettings();
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Like Refresh, this runs even after a logged exception. It clears IsStartUp here, so
            // only the first appearance skips the reload.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion
    }
}
