/*
 * Turns the calculator page's inputs into saved, costed calculations and handles loading,
 * resetting and renaming around them. Calculate copies the view model's bound settings, workflow,
 * items, files and enabled procedure costs into a Calculation3dEnhanced. It then computes its
 * costs, stores it through DatabaseHandler, refreshes the calculation list and chart, and opens
 * the result page. LoadCalculation reads an encrypted calculation file, deserializes it and either
 * adds it or resolves a clash with an existing entry by HashCode. The profile commands apply or
 * rename a Calculation3dProfile. Each command raises the busy state first and clears it at the
 * end, and changes to bound properties go through DispatchManager so they run on the UI
 * dispatcher.
 */
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using static TelmeNia.Shared.Core.Utilities.EncryptionManager;
using static PrintCostCalculator3d.Models.Encryption.EncryptionHashManager;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class CalculatorPageViewModel : AppViewModel, IQueryAttributable
    {


        #region Commands
        /// <summary>
        /// The toolkit generates a CalculateCommand from this method, and its enabled state follows
        /// CalculateCommand_CanExcecute.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CalculateCommand_CanExcecute))]
        private async Task Calculate()
        {
            // Busy and IsCalculating are raised on the UI dispatcher before any work starts, so
            // bound indicators show while the calculation runs.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(true);
                IsCalculating = true;
            });
            try
            {
                // Only an empty list triggers the alert. When CalculationFiles is null the lifted
                // comparison yields false, so the calculation goes ahead and the file list is
                // later replaced by an empty one.
                if (CalculationFiles?.Count == 0)
                {
                    await ShellNavigator.Instance.DisplayAlertAsync(
                        Resources.Localization.Strings.DialogCalculationInformationMissingHeadline,
                        Resources.Localization.Strings.DialogCalculationInformationMissingContent,
                        Resources.Localization.Strings.OK);
                    // This return leaves the try block and so skips the reset after the catch.
                    // That is why the flags are cleared here as well, or the page would stay busy.
                    await DispatchManager.Instance.DispatchAsync(async () =>
                    {
                        IsCalculating = false;
                        SetBusy(false);
                    });
                    return;
                }
                // Nothing selected means a new calculation with a fresh Guid, which also becomes
                // SelectedCalculation. Otherwise the selected object is updated in place, so any
                // reference to it sees the new values.
                Calculation3dEnhanced c;
                Calculation3dEnhanced calculation;
                if (SelectedCalculation is null)
                {
                    c = new()
                    {
                        Id = Guid.NewGuid(),
                    };
                    calculation = SelectedCalculation = c;
                }
                else calculation = SelectedCalculation;

                #region Update

                // Basic Settings
                calculation.Name = ProjectName;
                calculation.EnergyCostsPerkWh = EnergyPrice;
                calculation.FailRate = FailRate;
                calculation.ApplyEnergyCost = ApplyEnergyCosts;
                calculation.PowerLevel = PowerLevel;
                calculation.ApplyEnhancedMarginSettings = ApplyEnhancedMarginSettings;
                calculation.ExcludeWorkstepsFromMarginCalculation = ExcludeWorkstepsFromMarginCalculation;
                calculation.ExcludeHandlingFeeFromMarginCalculation = ExcludeHandlingFeeFromMarginCalculation;
                calculation.ExcludeMaterialCostsFromMarginCalculation = ExcludeMaterialCostsFromMarginCalculation;
                calculation.ExcludePrinterCostsFromMarginCalculation = ExcludePrinterCostsFromMarginCalculation;
                calculation.ApplyHandlingFeePerFile = ApplyHandlingFeePerFile;
                // The customer is only overwritten when one is selected. Clearing the selection
                // keeps whatever customer an existing calculation already had.
                if (SelectedCustomer is not null)
                {
                    calculation.Customer = SelectedCustomer;
                }

                // Workflow
                calculation.WorkstepUsages = (CalculationWorksteps ??= []).ToList();

                //Items
                calculation.AdditionalItems = (CalculationItems ??= []).ToList();

                // Attributes
                calculation.Rates = new()
                {
                    new()
                    {
                        // The rate list is rebuilt on every run with three entries: tax and margin
                        // as percentages, and the handling fee as a flat addition. Disabled
                        // entries are kept and flagged SkipForCalculation instead of being
                        // removed. Tax is also skipped in the light version, even when taxes are
                        // switched on.
                        Attribute = "Tax",
                        Type = CalculationAttributeType.AdditionRate,
                        Value = TaxRate,
                        IsPercentageValue = true,
                        SkipForCalculation = !ApplyTaxes || IsLightVersion,
                    },
                    new()
                    {
                        Attribute = nameof(Calculation3dEnhanced.Margin),
                        Type = CalculationAttributeType.RevenueMargin,
                        Value = Margin,
                        IsPercentageValue = true,
                        SkipForCalculation = !ApplyMargin,
                    },
                    new()
                    {
                        Attribute = nameof(Calculation3dEnhanced.HandlingFee),
                        Type = CalculationAttributeType.AdditionFlat,
                        Value = HandlingFee,
                        SkipForCalculation = !ApplyHandlingFee,
                    },
                };

                // Files
                calculation.PrintInfos = (CalculationFiles ??= []).ToList();

                #region New Calculation Presets
                // The list starts empty on each run and entries are only added below. Without this
                // reset, a reused calculation would pile up attributes from earlier runs.
                calculation.ProcedureAttributes = [];
                // The assignment stores the flag on the calculation and branches on it in one
                // step. When the flag is off, the calculation's ProcedureAdditions are left as
                // they were.
                if (calculation.ApplyProcedureSpecificAdditions = ApplyProcedureSpecificAdditions)
                {
                    // This stores a copy of the view model's additions, and the ??= leaves the
                    // view-model property holding an empty list instead of null.
                    calculation.ProcedureAdditions = [.. (ProcedureAdditions ??= [])];
                    // Each block below assigns new lists rather than clearing these. An attribute
                    // added earlier keeps references to its own lists, so clearing them would
                    // empty that attribute too.
                    List<CalculationProcedureParameter> parameters = [];
                    List<CalculationProcedureParameterAddition> additions = [];

                    #region FDM
                    // Nozzle wear is only costed when the toggle is on and both the wear factor
                    // and the replacement cost are above zero. The value comes precomputed from
                    // NozzleWearCostsPerPrintJob, and its two inputs go along as keyed additions.
                    if (ApplyNozzleWearCosts && NozzleWearFactorPerPrintJob > 0 && NozzleReplacementCosts > 0)
                    {
                        additions =
                        [
                            new CalculationProcedureParameterAddition("replacementcosts", NozzleReplacementCosts),
                            new CalculationProcedureParameterAddition("wearfactor", NozzleWearFactorPerPrintJob),
                        ];
                        parameters =
                        [
                            new()
                            {
                                Type = ProcedureParameter.ConsumeNozzle,
                                Value = NozzleWearCostsPerPrintJob,
                                Additions = additions,
                            },
                        ];
                        // FDM attributes are counted per print job, with PerFile and PerPiece both
                        // set, unlike the SLA ones below.
                        calculation.ProcedureAttributes.Add(new()
                        {
                            Attribute = ProcedureAttribute.AttributeOne,
                            Family = Material3dFamily.FDM,
                            Parameters = parameters,
                            Level = CalculationLevel.PerPrintJob,
                            PerFile = true,
                            PerPiece = true,
                        });
                    }

                    // Print sheet wear follows the same pattern as the nozzle, with the same
                    // positivity checks and keys, stored under AttributeTwo.
                    if (ApplyPrintSheetWearCosts && PrintSheetWearFactorPerPrintJob > 0 && PrintSheetReplacementCosts > 0)
                    {
                        additions =
                        [
                            new CalculationProcedureParameterAddition("replacementcosts", PrintSheetReplacementCosts),
                            new CalculationProcedureParameterAddition("wearfactor", PrintSheetWearFactorPerPrintJob),
                        ];
                        parameters =
                        [
                            new()
                            {
                                Type = ProcedureParameter.ConsumeFilmOrSheet,
                                Value = PrintSheetWearCostsPerPrintJob,
                                Additions = additions,
                            },
                        ];
                        calculation.ProcedureAttributes.Add(new()
                        {
                            Attribute = ProcedureAttribute.AttributeTwo,
                            Family = Material3dFamily.FDM,
                            Parameters = parameters,
                            Level = CalculationLevel.PerPrintJob,
                            PerFile = true,
                            PerPiece = true,
                        });
                    }
                    #endregion

                    #region SLA
                    // Gloves are checked on cost per glove and gloves per job. The package amount,
                    // the package price and the per-job count are stored as additions so they can
                    // be restored later.
                    if (ApplyResinGlovesCosts && CostPerGlove > 0 && GlovesPerPrintJob > 0)
                    {
                        additions =
                        [
                            new CalculationProcedureParameterAddition("amount", GlovesInPackage),
                            new CalculationProcedureParameterAddition("price", GlovesPackagePrice),
                            new CalculationProcedureParameterAddition("perjob", GlovesPerPrintJob),
                        ];
                        parameters =
                        [
                            new() // GLOVES
                            {
                                // The cost is computed inline; for example, 2 gloves per job at
                                // 0.15 each gives a value of 0.30.
                                Type = ProcedureParameter.ConsumeGloves,
                                Value = GlovesPerPrintJob * CostPerGlove,
                                Additions = additions,
                            },
                        ];
                        // SLA attributes set neither PerFile nor PerPiece, so they stay at the
                        // plain per-print-job level.
                        calculation.ProcedureAttributes.Add(new()
                        {
                            Attribute = ProcedureAttribute.AttributeSix,
                            Family = Material3dFamily.SLA,
                            Parameters = parameters,
                            Level = CalculationLevel.PerPrintJob,
                            PerFile = false,
                            PerPiece = false,
                        });
                    }
                    // Washing needs a positive cost per liter and a positive amount per job. For
                    // example, 10 per liter times 0.2 per job gives a value of 2.0.
                    if (ApplyResinWashingCosts && CostPerLiterIsopropanol > 0 && IsopropanolPerPrintJob > 0)
                    {
                        additions =
                        [
                            new CalculationProcedureParameterAddition("amount", IsopropanolContainerContent),
                            new CalculationProcedureParameterAddition("price", IsopropanolContainerPrice),
                            new CalculationProcedureParameterAddition("perjob", IsopropanolPerPrintJob),
                        ];
                        parameters =
                        [
                            new() // WASHIN
                            {
                                Type = ProcedureParameter.ConsumeResinWashing,
                                Value = CostPerLiterIsopropanol * IsopropanolPerPrintJob,
                                Additions = additions,
                            },
                        ];
                        calculation.ProcedureAttributes.Add(new()
                        {
                            Attribute = ProcedureAttribute.AttributeSeven,
                            Family = Material3dFamily.SLA,
                            Parameters = parameters,
                            Level = CalculationLevel.PerPrintJob,
                            PerFile = false,
                            PerPiece = false,
                        });
                    }
                    // Filter cost is cost per filter times filters per job; for example, 0.5 times
                    // 2 gives 1.0. The package figures go along as additions.
                    if (ApplyResinFilterCosts && CostPerFilter > 0 && FiltersPerPrintJob > 0)
                    {
                        additions =
                        [
                            new CalculationProcedureParameterAddition("amount", FiltersInPackage),
                            new CalculationProcedureParameterAddition("price", FiltersPackagePrice),
                            new CalculationProcedureParameterAddition("perjob", FiltersPerPrintJob),
                        ];
                        parameters =
                        [
                            new() // FILTER
                            {
                                Type = ProcedureParameter.ConsumeFilter,
                                Value = CostPerFilter * FiltersPerPrintJob,
                                Additions = additions,
                            },
                        ];
                        calculation.ProcedureAttributes.Add(new()
                        {
                            Attribute = ProcedureAttribute.AttributeNine,
                            Family = Material3dFamily.SLA,
                            Parameters = parameters,
                            Level = CalculationLevel.PerPrintJob,
                            PerFile = false,
                            PerPiece = false,
                        });
                    }
                    // Resin tank wear mirrors nozzle wear: a precomputed value from
                    // ResinTankWearCostsPerPrintJob with replacement cost and wear factor as
                    // additions, stored under AttributeTen.
                    if (ApplyResinTankWearCosts && ResinTankWearFactorPerPrintJob > 0 && ResinTankReplacementCosts > 0)
                    {
                        additions =
                        [
                            new CalculationProcedureParameterAddition("replacementcosts", ResinTankReplacementCosts),
                            new CalculationProcedureParameterAddition("wearfactor", ResinTankWearFactorPerPrintJob),
                        ];
                        parameters =
                        [
                            new()
                            {
                                Type = ProcedureParameter.ConsumeResinTank,
                                Value = ResinTankWearCostsPerPrintJob,
                                Additions = additions,
                            },
                        ];
                        calculation.ProcedureAttributes.Add(new()
                        {
                            Attribute = ProcedureAttribute.AttributeTen,
                            Family = Material3dFamily.SLA,
                            Parameters = parameters,
                            Level = CalculationLevel.PerPrintJob,
                            PerFile = false,
                            PerPiece = false,
                        });
                    }
                    #endregion

                    #region SLS
                    // Powder refreshing checks only the toggle and the powder amount. It stores
                    // that amount itself as the value, with no additions.
                    if (ApplyPowderRefreshing && PowderInBuildArea > 0)
                    {
                        additions =
                        [
                        ];
                        parameters =
                        [
                            new() // Powder
                            {
                                Type = ProcedureParameter.ConsumeRefreshPowder,
                                Value = PowderInBuildArea,
                                Additions = additions,
                            },
                        ];
                        // Unlike the other attributes this one is counted per set rather than per
                        // print job, with PerFile and PerPiece both set.
                        calculation.ProcedureAttributes.Add(new()
                        {
                            Attribute = ProcedureAttribute.AttributeEleven,
                            Family = Material3dFamily.SLS,
                            Parameters = parameters,
                            Level = CalculationLevel.PerSet,
                            PerFile = true,
                            PerPiece = true,
                        });
                    }
                    #endregion
                }
                #endregion

                #endregion

                // Final
                calculation.CalculateCosts();
                // The costed calculation is assigned on the UI dispatcher so bindings pick up the
                // computed results.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SelectedCalculation = calculation;
                });
                if (SelectedCalculation is not null)
                {
                    // The calculation and its child records are stored first, so the reload below
                    // includes it.
                    await DatabaseHandler.Instance.SetEnhancedCalculationWithChildrenAsync(SelectedCalculation);

                    #region Prepare data for page
                    List<Calculation3dEnhanced> calculations = await DatabaseHandler.Instance.GetEnhancedCalculationsWithChildrenAsync();
                    await DispatchManager.Instance.DispatchAsync(()=> 
                    {
                        // A new collection replaces Calculations instead of changing the existing
                        // one, so bound views get a single property change.
                        ObservableCollection<Calculation3dEnhanced> list = [];
                        foreach (Calculation3dEnhanced c in calculations)
                            list.Add(c);
                        Calculations = list;
                    });
                    // The shared DataChanged flag is set before LoadCalculationsFromDatabase also
                    // runs.
                    Singleton.AppData.DataChanged = true;
                    await LoadCalculationsFromDatabase();
                    #endregion

                    // The chart is built for this calculation before navigating. The result page
                    // receives it under the key "calculation".
                    await BuildChartAsync(SelectedCalculation);

                    // Open results page
                    await ShellNavigator.Instance.GoToAsync("CalculationResultModalPage", new Dictionary<string, object>()
                    {
                        { "calculation", SelectedCalculation },
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so control always reaches the reset below.
                // That reset is dispatched without being awaited.
                EventManager.Instance.LogError(ex);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                IsCalculating = false;
                SetBusy(false);
            });
        }
        /// <summary>
        /// StartFreshCalculation is exposed as a relay command with no CanExecute condition.
        /// </summary>
        [RelayCommand]

        private async Task StartFreshCalculation()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                // The question offers OK and Cancel, and only OK leads to the reset.
                bool startFresh = await ShellNavigator.Instance.DisplayAlertAsync(
                        Resources.Localization.Strings.DialogStartFreshCalculationHeadline,
                        Resources.Localization.Strings.DialogStartFreshCalculationContent,
                        Resources.Localization.Strings.OK,
                        Resources.Localization.Strings.Cancel);

                await DispatchManager.Instance.DispatchAsync(async () =>
                {
                    if (startFresh)
                    {
                        // The reset uses a new empty calculation, an empty Id and a cleared edit
                        // mode. Passing null to BuildChartAsync clears the chart.
                        SelectedCalculation = new();
                        SelectedCalculationId = Guid.Empty;
                        IsEdit = false;
                        await BuildChartAsync(null);
                    }
                });
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Busy is cleared after the try/catch, so it also ends when the dialog or chart call
            // throws.
            await SetBusyAsync(false, Dispatcher);
        }

        [RelayCommand]
        private async Task LoadCalculation()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                // The picker is limited to the calculation file type on each platform and returns
                // null when nothing is picked.
                FileResult jsonResult = await FilePicker.Default.PickAsync(new PickOptions
                {

                    FileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
                    {
                        { DevicePlatform.iOS, [ "com.telmenia.print3d.calculation" ] },
                        { DevicePlatform.Android, [ "application/telmenia.print3d.calculation" ] },
                        { DevicePlatform.WinUI, [ ".3dcn" ] },
                        { DevicePlatform.macOS, [ "com.telmenia.print3d.calculation" ] },
                    }),
                    PickerTitle = Resources.Localization.Strings.Calculation
                });
                if (jsonResult is not null)
                {

                    // The whole file is copied into memory before decoding.
                    using (Stream stream = await jsonResult.OpenReadAsync())
                    {
                        if (stream is not null)
                        {
                            using (MemoryStream ms = new())
                            {
                                // The position is only reset on streams that can seek; others are
                                // read from where they start.
                                if (stream.CanSeek)
                                    stream.Position = 0;
                                await stream.CopyToAsync(ms);
                                // The file bytes go through GetStringFromBase64String and then
                                // DecryptStringFromBase64String, using the salt that
                                // GetSaltFromHexString derives from Hash(). The resulting text is
                                // treated as JSON.
                                string json = DecryptStringFromBase64String(
                                    GetStringFromBase64String(ms.ToArray()),
                                    GetSaltFromHexString(Hash()));
                                // When deserialization yields null, the command ends without
                                // changing anything.
                                Calculation3dEnhanced calc = JsonConvertHelper.ToObject<Calculation3dEnhanced>(json);
                                if (calc is not null)
                                {

                                    // Duplicates are found by HashCode among the calculations
                                    // already in memory, not by Id or by database lookup.
                                    Calculation3dEnhanced existingCalculation = Calculations.FirstOrDefault(x => x.HashCode == calc.HashCode);
                                    if (existingCalculation is not null)
                                    {
                                        // Accepting means Overwrite; the other button keeps the
                                        // existing entry.
                                        bool bOverwrite = await ShellNavigator.Instance.DisplayAlertAsync(
                                                Resources.Localization.Strings.DialogCalculationExistsAlreadyHeadline,
                                                Resources.Localization.Strings.DialogCalculationExistsAlreadyFormatContent,
                                                Resources.Localization.Strings.Overwrite,
                                                Resources.Localization.Strings.SelectExisting);
                                        // Anything other than true, including a dismissed dialog,
                                        // selects the existing calculation and drops the loaded
                                        // one.
                                        if (bOverwrite is not true)
                                        {
                                            await DispatchManager.Instance.DispatchAsync(() =>
                                            {
                                                SelectedCalculation = existingCalculation;
                                            });
                                        }
                                        else
                                        {
                                            // On overwrite the loaded calculation is recosted and
                                            // selected. The entry in Calculations is not replaced
                                            // and nothing is stored here.
                                            await calc.CalculateCostsAsync();
                                            await DispatchManager.Instance.DispatchAsync(() =>
                                            {
                                                SelectedCalculation = calc;
                                            });
                                        }
                                    }
                                    else
                                    {
                                        // A new calculation is recosted and appended to the
                                        // in-memory list. It is not selected and not stored in the
                                        // database here.
                                        await calc.CalculateCostsAsync();
                                        await DispatchManager.Instance.DispatchAsync(() =>
                                        {
                                            Calculations.Add(calc);
                                        });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            await SetBusyAsync(false, Dispatcher);
        }


        #region Calculation Profiles
        /// <summary>
        /// Both profile commands are enabled by the CalculationProfile property, but act on the
        /// profile passed as the command parameter.
        /// </summary>
        private bool CalculationProfile_CanExcecute() => CalculationProfile is not null;
        [RelayCommand(CanExecute = nameof(CalculationProfile_CanExcecute))]
        private async Task LoadFromCalculationProfile(object parameter)
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // A parameter that is not a Calculation3dProfile leaves the command doing nothing
                // beyond the busy toggle.
                if (parameter is Calculation3dProfile profile)
                {
                    bool loadBool = await ShellNavigator.Instance.DisplayAlertAsync(Resources.Localization.Strings.DialogLoadCalculationPresetsFromProfileHeadline, string.Format(Resources.Localization.Strings.DialogLoadCalculationPresetsFromProfileFormatContent, profile.Name), Resources.Localization.Strings.Load, Resources.Localization.Strings.Cancel);
                    if (loadBool)
                    {
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            // The presets are applied and the profile's Id is remembered together
                            // on the UI dispatcher. The toast follows only after that finishes.
                            LoadCalculationProfile(profile);
                            LastCalculationProfileId = profile.Id;
                        });
                        await ShowToastNotificationAsync(Resources.Localization.Strings.CalculationProfileLoaded);
                    }
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            await SetBusyAsync(false, Dispatcher);
        }
        [RelayCommand(CanExecute = nameof(CalculationProfile_CanExcecute))]
        private async Task EditCalculationProfile(object parameter)
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (parameter is Calculation3dProfile profile)
                {
                    // The prompt is prefilled with the current name. Empty input, or null on
                    // cancel, leaves the profile unchanged.
                    string name = await ShellNavigator.Instance.DisplayPromptAsync(
                        Resources.Localization.Strings.DialogInputValueHeadline,
                        string.Format(Resources.Localization.Strings.DialogInputValueFormatContent, Resources.Localization.Strings.Name),
                        Resources.Localization.Strings.OK,
                        Resources.Localization.Strings.Cancel,
                        profile.Name);
                    if (!string.IsNullOrEmpty(name))
                    {
                        await DispatchManager.Instance.DispatchAsync(async () =>
                        {
                            // The name is changed on the UI dispatcher, then stored with its
                            // children. Profiles are reloaded from the database and the shared
                            // DataChanged flag is set.
                            profile.Name = name;
                        });
                        await DatabaseHandler.Instance.SetCalculationProfileWithChildrenAsync(profile);
                        await LoadCalculationProfilesFromDatabase();
                        Singleton.AppData.DataChanged = true;
                    }
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Busy is cleared whether or not the rename happened or threw.
            await SetBusyAsync(false, Dispatcher);
        }
        #endregion

        #endregion
    }
}
