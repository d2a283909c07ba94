/*
 * Handles the calculator page's user commands and page lifecycle: it toggles settings panels,
 * loads calculation profiles, removes items from the calculation, resets filters and flips list
 * sort order. The commands and most methods wrap their work in SetBusy or SetBusyAsync calls and
 * log exceptions through EventManager instead of letting them escape, and the busy reset comes
 * after the try/catch so it runs even after an error. UI-bound properties are assigned inside
 * DispatchManager callbacks, while heavier work such as cost calculation and Refresh runs through
 * Task.Run. The partial property-changed handlers write user toggles back to SettingsApp unless
 * IsLoading is set.
 */
using TelmeNia.Maui;
using TelmeNia.Print3d.Core.Utilities;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Dispatch;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class CalculatorPageViewModel : AppViewModel, IQueryAttributable
    {
        #region RelayCommands
        /// <summary>
        /// Each "procedure|option" key flips one panel's visibility, so the same command both opens
        /// and closes that panel; an unknown key or a non-string parameter falls through the switch
        /// and changes nothing.
        /// </summary>
        [RelayCommand]
        void ShowProcedureSettings(object parameter)
        {
            SetBusy(true, Dispatcher);
            switch (parameter as string)
            {
                case "fdm|nozzlewear":
                    ShowNozzleSettings = !ShowNozzleSettings;
                    break;
                case "fdm|printsheetwear":
                    ShowPrintSheetSettings = !ShowPrintSheetSettings;
                    break;
                case "fdm|multimaterialcosts":
                    ShowMultiMaterialSettings = !ShowMultiMaterialSettings;
                    break;
                case "sla|gloves":
                    ShowGlovesSettings = !ShowGlovesSettings;
                    break;
                case "sla|isopropanol":
                    ShowIsopropanolSettings = !ShowIsopropanolSettings;
                    break;
                case "sla|filter":
                    ShowFilterSettings = !ShowFilterSettings;
                    break;
                case "sls|powderrefreshing":
                    ShowPowderRefreshingSettings = !ShowPowderRefreshingSettings;
                    break;
                case "sla|resintankwear":
                    ShowResinTankWearSettings = !ShowResinTankWearSettings;
                    break;
                case "enhanced|energycosts":
                    ShowEnergyCostSettings = !ShowEnergyCostSettings;
                    break;
                case "enhanced|tax":
                    ShowTaxSettings = !ShowTaxSettings;
                    break;
                case "enhanced|margin":
                    ShowEnhancedMarginSettings = !ShowEnhancedMarginSettings;
                    break;
                case "margin":
                    ShowMarginSettings = !ShowMarginSettings;
                    break;
                case "enhanced|handlingfee":
                    ShowHandlingFeeSettings = !ShowHandlingFeeSettings;
                    break;
                case "enhanced|failrate":
                    ShowFailRateSettings = !ShowFailRateSettings;
                    break;
            }
            SetBusy(false, Dispatcher);
        }

        /// <summary>
        /// Shows the profile names as an action sheet and loads the chosen one. A null result or a
        /// name matching no profile leaves the current calculation as it is.
        /// </summary>
        [RelayCommand]
        async Task SelectAndLoadProfile(object parameter)
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // The sheet lists names only, so the choice has to be mapped back to a profile by
                // name in the lookup below.
                List<string> profileNames = [.. CalculationProfiles.Select(p => p.Name)];
                string determined = await NavigationManager.ShellNavigator.Instance.DisplayActionSheetAsync(Strings.SelectProfile, Strings.Cancel, null, [.. profileNames]);
                if (determined is not null)
                {
                    // Matching is by name and FirstOrDefault takes the first hit, so when two
                    // profiles share a name the earlier one in CalculationProfiles is always
                    // loaded.
                    Calculation3dProfile? profile = CalculationProfiles.FirstOrDefault(cp => cp.Name == determined);
                    if (profile is not null)
                        await LoadFromCalculationProfile(profile);
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Removes a printer, material, workstep usage, file or item from the calculation after the
        /// user confirms. When demo mode is on, or no parameter is given, only the demo-mode alert
        /// is shown.
        /// </summary>
        [RelayCommand]
        async Task DeleteItemFromCalculation(object parameter)
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (!IsDemoModeOn && parameter is not null)
                {
                    // The name is captured for the dialog text, and the removal is wrapped in an
                    // action so it can be handed to the confirmation helper instead of running
                    // right away.
                    string name = string.Empty;
                    Action? actionToDelete = null;
                    if (parameter is Printer3d printer)
                    {
                        name = printer.Name;
                        // The null-conditional removal means a collection that is still null is
                        // simply left alone rather than throwing.
                        actionToDelete = new(() => CalculationPrinters?.Remove(printer));
                    }
                    else if (parameter is Material3d material)
                    {
                        name = material.Name;
                        actionToDelete = new(() => CalculationMaterials?.Remove(material));
                    }
                    else if (parameter is WorkstepUsage workstep)
                    {
                        // Worksteps and items are wrapped in usage objects, so the display name
                        // comes from the wrapped entity and may be null when none is set.
                        name = workstep.Workstep?.Name;
                        actionToDelete = new(() => CalculationWorksteps?.Remove(workstep));
                    }
                    else if (parameter is Print3dInfo file)
                    {
                        name = file.Name;
                        actionToDelete = new(() => CalculationFiles?.Remove(file));
                    }
                    else if (parameter is Item3dUsage item)
                    {
                        name = item.Item?.Name;
                        actionToDelete = new(() => CalculationItems?.Remove(item));
                    }
                    else
                        throw new NotImplementedException($"The parameter type '{parameter?.GetType()}'  hasn't been setup yet!");

                    // The helper receives the removal action, a follow-up that reloads the page
                    // data and raises OnDataChanged so listeners see the shortened lists, the
                    // dialog texts and the confirm and cancel labels.
                    await Utilities.ConfirmTaskHelper.ConfirmTaskAsync(
                        Dispatcher,
                        actionToDelete,
                        new(async () =>
                        {
                            await OnLoadDataAsync();
                            OnDataChanged?.Invoke();
                        }),
                        null,
                        Strings.DialogDeleteItemFromCalculationHeadline,
                        string.Format(Strings.DialogDeleteItemsFromCalculationFormatedContent, name),
                        Strings.Remove,
                        Strings.Cancel);
                }
                else
                {
                    await NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(
                        Strings.DialogActionNotAvailableInDemoModeHeadline,
                        Strings.DialogActionNotAvailableInDemoModeContent,
                        Strings.Close);
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Replaces the filter named by the parameter with a new inactive one of the matching
        /// identifier, which discards any criteria the old filter held. The assignment runs on the
        /// dispatcher because the filters are bound to the UI.
        /// </summary>
        [RelayCommand]
        void ClearFilter(object parameter)
        {
            try
            {
                SetBusy(true, Dispatcher);
                if(parameter is string target)
                {
                    DispatchManager.Instance.Dispatch(() =>
                    {
                        switch (target)
                        {
                            case "material":
                                FilterMaterial = new()
                                {
                                    Identifier = Enums.FilterIdentifier.Material,
                                    IsActive = false
                                };
                                break;
                            case "printer":
                                FilterPrinter = new()
                                {
                                    Identifier = Enums.FilterIdentifier.Printer,
                                    IsActive = false
                                };
                                break;
                            case "workstep":
                                FilterWorkstep = new()
                                {
                                    Identifier = Enums.FilterIdentifier.Workstep,
                                    IsActive = false
                                };
                                break;
                            case "workstepusage":
                                throw new NotImplementedException();
                        }
                    }, false);
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            SetBusy(false, Dispatcher);
        }

        /// <summary>
        /// Flips the name sort of the targeted list. The new direction is the opposite of the
        /// current one: Ascending becomes Descending, while Descending or no descriptor at all
        /// becomes Ascending, so the first tap on a fresh list sorts A to Z.
        /// </summary>
        [RelayCommand]
        void ExecuteSort(object parameter)
        {
            try
            {
                SetBusy(true, Dispatcher);
                if (parameter is string target)
                {
                    // The current direction is read before dispatching so that the lambda only has
                    // to build the new descriptor from this captured flag.
                    bool IsAcending = false;
                    switch (target)
                    {
                        case "material":
                            if (DefaultMaterialSortDescriptor != null)
                                IsAcending = DefaultMaterialSortDescriptor.Direction == Syncfusion.Maui.DataSource.ListSortDirection.Ascending;
                            DispatchManager.Instance.Dispatch(() =>
                            {
                                // A new descriptor object is assigned instead of changing
                                // Direction on the existing one, so the property setter runs and
                                // the bound list sees the change.
                                DefaultMaterialSortDescriptor = new()
                                {
                                    PropertyName = "Name",
                                    Direction = IsAcending ? Syncfusion.Maui.DataSource.ListSortDirection.Descending : Syncfusion.Maui.DataSource.ListSortDirection.Ascending,
                                };
                            }, false);
                            break;
                        case "printer":
                            if (DefaultPrinterSortDescriptor != null)
                                IsAcending = DefaultPrinterSortDescriptor.Direction == Syncfusion.Maui.DataSource.ListSortDirection.Ascending;
                            DispatchManager.Instance.Dispatch(() =>
                            {
                                DefaultPrinterSortDescriptor = new()
                                {
                                    PropertyName = "Name",
                                    Direction = IsAcending ? Syncfusion.Maui.DataSource.ListSortDirection.Descending : Syncfusion.Maui.DataSource.ListSortDirection.Ascending,
                                };
                            },false);

                            break;
                        case "workstep":
                            if (DefaultWorkstepSortDescriptor != null)
                                IsAcending = DefaultWorkstepSortDescriptor.Direction == Syncfusion.Maui.DataSource.ListSortDirection.Ascending;
                            DispatchManager.Instance.Dispatch(() =>
                            {
                                DefaultWorkstepSortDescriptor = new()
                                {
                                    PropertyName = "Name",
                                    Direction = IsAcending ? Syncfusion.Maui.DataSource.ListSortDirection.Descending : Syncfusion.Maui.DataSource.ListSortDirection.Ascending,
                                };
                            }, false);

                            break;
                        case "workstepusage":
                            if (DefaultWorkstepUsageSortDescriptor != null)
                                IsAcending = DefaultWorkstepUsageSortDescriptor.Direction == Syncfusion.Maui.DataSource.ListSortDirection.Ascending;
                            DispatchManager.Instance.Dispatch(() =>
                            {
                                DefaultWorkstepUsageSortDescriptor = new()
                                {
                                    PropertyName = nameof(WorkstepUsage.Workstep),
                                    Direction = IsAcending ? Syncfusion.Maui.DataSource.ListSortDirection.Descending : Syncfusion.Maui.DataSource.ListSortDirection.Ascending,
                                };
                            }, false);

                            break;
                        // Unknown targets leave every sort descriptor untouched.
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            SetBusy(false, Dispatcher);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Makes sure a filter object exists for the target, creating an inactive one if needed and
        /// leaving an existing one as it is, then starts Refresh in the background without awaiting
        /// it. So the method returns before the list has been refreshed.
        /// </summary>
        private void FilterListView(string target)
        {
            switch (target)
            {
                case "material":
                    if (FilterMaterial == null)
                    {
                        FilterMaterial3d filter = new()
                        {
                            Identifier = Enums.FilterIdentifier.Material,
                            IsActive = false
                        };
                        FilterMaterial = filter;
                    }
                    break;
                case "printer":
                    if (FilterPrinter == null)
                    {
                        FilterPrinter3d filter = new()
                        {
                            Identifier = Enums.FilterIdentifier.Printer,
                            IsActive = false
                        };
                        FilterPrinter = filter;
                    }
                    break;
                case "workstep":
                    if (FilterWorkstep == null)
                    {
                        FilterWorkstep filter = new()
                        {
                            Identifier = Enums.FilterIdentifier.Workstep,
                            IsActive = false
                        };
                        FilterWorkstep = filter;
                    }
                    break;
                case "workstepusage":
                    throw new NotImplementedException();
            }
            Task.Run(Refresh);
        }

        /// <summary>
        /// Computes and fills the cost chart. Calculation and the translation of cost names run on
        /// a worker thread; the chart collection and its total are then set on the dispatcher. A
        /// null calculation, or one yielding no cost entries, leaves an empty chart with a total of
        /// 0.
        /// </summary>
        async Task BuildChartAsync(Calculation3dEnhanced? calculation = null)
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                List<Calculation3dChartItem> costs = new();
                await Task.Run(() =>
                {
                    if (calculation is not null)
                    {
                        // Costs are computed only if the calculation has not been computed yet, so
                        // a calculation that is already done is not computed a second time.
                        if (!calculation.IsCalculated)
                            calculation.CalculateCosts();
                        costs = Utilities.ChartElementTranslator.TranslateCostElementNames(calculation.GetAllCosts());
                    }
                });
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    if(costs?.Count > 0)
                    {
                        // A new collection is built and assigned in a single step, so bindings see
                        // one property change rather than one update per added item.
                        ObservableCollection<Calculation3dChartItem> items = new();
                        foreach (Calculation3dChartItem item in costs)
                        {
                            items.Add(item);
                        }
                        OverallCosts = items;
                        // The total is the plain sum of the entries, e.g. entries of 2.5 and 1.5
                        // give a TotalOverallCosts of 4.0.
                        TotalOverallCosts = OverallCosts?.Sum(i => i.Value) ?? 0;
                    }
                    else
                    {
                        OverallCosts = new();
                        TotalOverallCosts = 0;
                    }                    
                }, false);
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            await SetBusyAsync(false, Dispatcher);
        }
        /// <summary>
        /// Copies every setting of the profile into the page's properties, overwriting whatever the
        /// user had entered. The four lists are new collection objects filled from the profile, so
        /// removing entries from the calculator's lists does not touch the profile's own list
        /// objects.
        /// </summary>
        void LoadCalculationProfile(Calculation3dProfile profile)
        {
            CalculationPrinters = new(profile.Printers);
            CalculationMaterials = new(profile.Materials);
            CalculationWorksteps = new(profile.Worksteps);
            CalculationItems = new(profile.Items);
            ApplyEnergyCosts = profile.ApplyEnergyCost;
            EnergyPrice = profile.EnergyCostsPerkWh;
            PowerLevel = profile.PowerLevel;
            ApplyTaxes = profile.ApplyTaxRate;
            TaxRate = profile.TaxRate;
            FailRate = profile.FailRate;
            Margin = profile.MarginRate;
            HandlingFee = profile.HandlingsFee;
            ApplyNozzleWearCosts = profile.ApplyNozzleWearCosts;
            NozzleReplacementCosts = profile.NozzleReplacementCosts;
            NozzleWearFactorPerPrintJob = profile.NozzleWearFactorPerPrintJob;
            NozzleWearCostsPerPrintJob = profile.NozzleWearCostsPerPrintJob;
            ApplyPrintSheetWearCosts = profile.ApplyPrintSheetWearCosts;
            PrintSheetReplacementCosts = profile.PrintSheetReplacementCosts;
            PrintSheetWearFactorPerPrintJob = profile.PrintSheetWearFactorPerPrintJob;
            PrintSheetWearCostsPerPrintJob = profile.PrintSheetWearCostsPerPrintJob;
            ApplyMultiMaterialCosts = profile.ApplyMultiMaterialCosts;
            MultiMaterialChangeCosts = profile.MultiMaterialChangeCosts;
            MultiMaterialAllSelectetMaterialsAreUsed = profile.MultiMaterialAllSelectetMaterialsAreUsed;
            MultiMaterialChangesPerPrint = profile.MultiMaterialChangesPerPrint;
            ApplyResinGlovesCosts = profile.ApplyResinGlovesCosts;
            GlovesPerPrintJob = profile.GlovesPerPrintJob;
            GlovesInPackage = profile.GlovesInPackage;
            GlovesPackagePrice = profile.GlovesPackagePrice;
            ApplyResinFilterCosts = profile.ApplyResinFilterCosts;
            FiltersPerPrintJob = profile.FiltersPerPrintJob;
            FiltersInPackage = profile.FiltersInPackage;
            FiltersPackagePrice = profile.FiltersPackagePrice;
            ApplyResinWashingCosts = profile.ApplyResinWashingCosts;
            IsopropanolContainerContent = profile.IsopropanolContainerContent;
            IsopropanolContainerPrice = profile.IsopropanolContainerPrice;
            IsopropanolPerPrintJob = profile.IsopropanolPerPrintJob;
            ApplyResinCuringCosts = profile.ApplyResinCuringCosts;
            CuringCostsPerHour = profile.CuringCostsPerHour;
            CuringDurationInMintues = profile.CuringDurationInMintues;
            ApplyResinTankWearCosts = profile.ApplyResinTankWearCosts;
            ResinTankReplacementCosts = profile.ResinTankReplacementCosts;
            ResinTankWearFactorPerPrintJob = profile.ResinTankWearFactorPerPrintJob;
            ResinTankWearCostsPerPrintJob = profile.ResinTankWearCostsPerPrintJob;
            ApplyPowderRefreshing = profile.ApplySLSRefreshing;
            PowderInBuildArea = profile.PowderInBuildArea;
        }
        /// <summary>
        /// Builds the project name from the default name, an optional counter and an optional
        /// timestamp, but only when auto-naming is enabled or the page is still starting up;
        /// otherwise a name the user typed is kept.
        /// </summary>
        void UpdateProjectName()
        {
            try
            {
                SetBusy(true, Dispatcher);
                if(AutosetProjectNameToDefault || IsStartUp)
                {
                    // For example, a default name of "Print" with counter 7 and no timestamp gives
                    // "Print 7". The timestamp format is month.day.year followed by a 12-hour hour
                    // and the minutes.
                    ProjectName = $"{DefaultProjectName}" +
                        $"{(AddIncrementalNumber ? $" {IncrementalNumber.ToString()}" : " ")}" +
                        $"{(AddTimeStamp ? $" - {DateTime.Now.ToString("MM.dd.yyyy - hh\\:mm")}" : "")}";
                }
            }
            catch (Exception ex)
            {
                // If building the name throws, the plain default name is used so the project is
                // never left unnamed by this method.
                ProjectName = DefaultProjectName;
                EventManager.Instance.LogError(ex);
            }
            SetBusy(false, Dispatcher);
        }
        /// <summary>
        /// Parses the quantity text and assigns it only if parsing produced a value other than the
        /// -1 sentinel. A failed TryParse writes 0, not -1, so unparsable text would set the
        /// quantity to 0.
        /// </summary>
        void UpdateQuantity()
        {
            try
            {
                string txt = "1";
                if (!string.IsNullOrEmpty(txt))
                {
                    int value = -1;
                    int.TryParse(txt, out value);
                    if(value != -1)
                    {
                        Quantity = value;
                    }
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
        }
        /// <summary>
        /// Handler for the page's Loaded event; the load work is started without being awaited so
        /// the event returns at once.
        /// </summary>
        public void Pages_Loaded(object sender, EventArgs e)
        {
            _ = Task.Run(OnLoadedAsync);
        }
        /// <summary>
        /// Runs the page load sequence: refresh the data if it was changed elsewhere, run the base
        /// load and the license check, restore the last used profile, and open a queued modal page.
        /// </summary>
        async Task OnLoadedAsync()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    // The flag is cleared only after Refresh finishes, so a failing refresh leaves
                    // it set and the next load tries again.
                    AppData.DataChanged = false;
                    AppData.LastRefresh = DateTime.Now;
                }
                await base.OnLoadedAsync();
                await CheckLicense();
                if (LastCalculationProfileId != Guid.Empty)
                {
                    // The profile is reloaded only if it differs from the current one. A null
                    // current profile counts as different because the null result falls back to
                    // true.
                    if (!CalculationProfile?.Id.Equals(LastCalculationProfileId) ?? true)
                    {
                        Calculation3dProfile? profile = CalculationProfiles?.FirstOrDefault(p => p.Id == LastCalculationProfileId);
                        if(profile is not null)
                        {
                            // Loading the profile sets many bound properties, so it runs on the
                            // dispatcher; if the saved id matches no profile, nothing is loaded.
                            await DispatchManager.Instance.DispatchAsync(() =>
                            {
                                CalculationProfile = profile;
                                LoadCalculationProfile(profile);
                            }, false);
                        }
                    }
                }
                // Only the most recently pushed popup is taken from the stack and opened by
                // navigating to its type name; any others stay queued for a later load.
                if (AppData.ModalPopups.Count > 0)
                {
                    Type type = AppData.ModalPopups.Pop();
                    await NavigationManager.ShellNavigator.Instance.GoToAsync(type.Name ?? "");
                }
            }
            catch (Exception ex)
            {
                // This handler passes true to LogError, unlike the other handlers in this class,
                // which call it with the exception alone.
                EventManager.Instance.LogError(ex, true);
            }
            await SetBusyAsync(false, Dispatcher);
        }
        /// <summary>
        /// On the first appearance IsStartUp is still true, so settings are not reloaded and no
        /// load is started from here. Every later appearance reloads the settings and starts
        /// OnLoadedAsync in the background.
        /// </summary>
        override public void OnAppearing()
        {

            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                if (!IsStartUp)
                {
                    LoadSettings();
                    _ = Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // IsStartUp is cleared and the busy flag reset on the dispatcher, after any load
            // started above has been queued, so later appearances take the reload path.
            DispatchManager.Instance.Dispatch(() => { IsStartUp = false; SetBusy(false); }, false);
        }
        #endregion
        #region Property Changed
        /// <summary>
        /// These handlers write a changed toggle back to SettingsApp and save that single setting.
        /// The IsLoading guard stops values that are being applied from the settings from being
        /// written straight back, and the inequality check skips saving when nothing changed.
        /// </summary>
        partial void OnUseMultipleFileInputChanged(bool value)
        {
            if (!IsLoading && SettingsApp.Calculator_UseMultipleFileInput != value)
            {
                SettingsApp.Calculator_UseMultipleFileInput = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculator_UseMultipleFileInput);
            }
        }
        /// <summary>
        /// The same guarded write-back, for the choice of volume instead of weight in the
        /// calculation.
        /// </summary>
        partial void OnUseVolumeForCalculationChanged(bool value)
        {
            if (!IsLoading && SettingsApp.General_UseVolumeInsteadOfWeight != value)
            {
                SettingsApp.General_UseVolumeInsteadOfWeight = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.General_UseVolumeInsteadOfWeight);
            }
        }
        /// <summary>
        /// The same guarded write-back, for shrinking the first row while scrolling.
        /// </summary>
        partial void OnReduceHeightOfFirstRowWhileScrollingChanged(bool value)
        {
            if (!IsLoading && SettingsApp.Calculator_ReduceHeightOfFirstRowWhileScrolling != value)
            {
                SettingsApp.Calculator_ReduceHeightOfFirstRowWhileScrolling = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculator_ReduceHeightOfFirstRowWhileScrolling);
            }
        }
        /// <summary>
        /// The same guarded write-back, for the expanded top view.
        /// </summary>
        partial void OnExpandTopViewChanged(bool value)
        {
            if (!IsLoading && SettingsApp.General_ExpandTopView != value)
            {
                SettingsApp.General_ExpandTopView = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.General_ExpandTopView);
            }
        }
        #endregion
    }
}
