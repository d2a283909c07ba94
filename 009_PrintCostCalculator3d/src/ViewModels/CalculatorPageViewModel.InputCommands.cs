/*
 * Commands behind the calculator page's buttons: they save the current cost settings as a
 * calculation profile, prompt for single numeric values, open modal pages for volume, print time,
 * weight and print file input, and add or remove workstep usages and selected files. Most async
 * commands set the busy flag through SetBusyAsync before showing a dialog, catch and log any
 * exception through EventManager, and clear the flag afterwards. Changes to bound properties and
 * collections are mostly made inside DispatchManager.Instance.DispatchAsync. Saving a profile
 * writes it to DatabaseHandler, reloads every profile with its children, and replaces both
 * AppData.CalculationProfiles and the page's CalculationProfiles with the reloaded list.
 */
using PrintCostCalculator3d.Views.Modals;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Dispatch;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Views;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class CalculatorPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Functions

        /// <summary>
        /// The parameter picks the path. If it is a Calculation3dProfile, the user chooses between
        /// overwriting that profile and saving a new one. Any other parameter, including null, goes
        /// straight to the name prompt for a new profile. A profile is written only when one was
        /// filled in, so a cancelled dialog or an empty name saves nothing.
        /// </summary>
        [RelayCommand]
        async Task SaveAsCalculationProfile(object parameter)
        {
            try
            {
                // The busy flag is set before the first dialog, so it stays on for the whole
                // exchange with the user.
                await SetBusyAsync(true, Dispatcher);
                Calculation3dProfile? newProfile = null;
                if (parameter is Calculation3dProfile profile)
                {
                    #region Existing profile found

                    bool overwrite = false;
                    // The action sheet offers Overwrite and "No, save as new" next to the Cancel
                    // button. It has no destructive button, so null is passed for it.
                    string answer = await NavigationManager.ShellNavigator.Instance.DisplayActionSheetAsync(
                            Strings.DialogOverwriteExistingProfileHeadline, Strings.Cancel, null,
                            [
                                Strings.Overwrite,
                                Strings.NoSaveAsNew,
                            ]
                        );
                    // An empty answer (sheet dismissed) or Cancel ends the command here. The busy
                    // flag is cleared on this path because the return skips the reset at the end
                    // of the method.
                    if (string.IsNullOrEmpty(answer) || answer == Strings.Cancel)
                    {
                        SetBusy(false);
                        return;
                    }
                    else
                    {
                        // Choosing "No, save as new" leaves overwrite false and newProfile null,
                        // so the flow continues to the name prompt below.
                        overwrite = answer == Strings.Overwrite;
                    }
                    if (overwrite)
                    {
                        // Overwriting changes the passed profile object in place; no copy is made
                        // before the fields are reassigned.
                        newProfile = profile;
                        if (newProfile is not null)
                        {
                            if (SelectedCustomer is not null)
                            {
                                // The selected customer is added only when Customers is not null
                                // and does not already hold it. If Customers is null, the
                                // comparison null == false is false, so nothing is added and no
                                // new list is created.
                                if (newProfile.Customers?.Contains(SelectedCustomer) == false)
                                {
                                    newProfile.Customers.Add(SelectedCustomer);
                                }
                            }
                            // Each collection expression builds a new collection from the page's
                            // current contents, so the profile does not share the page's
                            // collection instances. The printer, material, workstep and item
                            // objects themselves are the same references.
                            newProfile.Printers = [.. CalculationPrinters];
                            newProfile.Materials = [.. CalculationMaterials];
                            newProfile.Worksteps = [.. CalculationWorksteps];
                            newProfile.Items = [.. CalculationItems];
                            newProfile.ApplyEnergyCost = ApplyEnergyCosts;
                            newProfile.EnergyCostsPerkWh = EnergyPrice;
                            newProfile.PowerLevel = PowerLevel;
                            newProfile.ApplyTaxRate = ApplyTaxes;
                            newProfile.TaxRate = TaxRate;
                            newProfile.FailRate = FailRate;
                            newProfile.MarginRate = Margin;
                            newProfile.HandlingsFee = HandlingFee;

                            // The wear, multi-material, resin and powder settings are copied one
                            // to one from the page. ApplySLSRefreshing takes its value from
                            // ApplyPowderRefreshing. This block must match the new-profile
                            // initializer below, or the two save paths will store different
                            // settings.
                            newProfile.ApplyNozzleWearCosts = ApplyNozzleWearCosts;
                            newProfile.NozzleReplacementCosts = NozzleReplacementCosts;
                            newProfile.NozzleWearFactorPerPrintJob = NozzleWearFactorPerPrintJob;
                            newProfile.NozzleWearCostsPerPrintJob = NozzleWearCostsPerPrintJob;
                            newProfile.ApplyPrintSheetWearCosts = ApplyPrintSheetWearCosts;
                            newProfile.PrintSheetReplacementCosts = PrintSheetReplacementCosts;
                            newProfile.PrintSheetWearFactorPerPrintJob = PrintSheetWearFactorPerPrintJob;
                            newProfile.PrintSheetWearCostsPerPrintJob = PrintSheetWearCostsPerPrintJob;
                            newProfile.ApplyMultiMaterialCosts = ApplyMultiMaterialCosts;
                            newProfile.MultiMaterialChangeCosts = MultiMaterialChangeCosts;
                            newProfile.MultiMaterialAllSelectetMaterialsAreUsed = MultiMaterialAllSelectetMaterialsAreUsed;
                            newProfile.MultiMaterialChangesPerPrint = MultiMaterialChangesPerPrint;
                            newProfile.ApplyResinGlovesCosts = ApplyResinGlovesCosts;
                            newProfile.GlovesPerPrintJob = GlovesPerPrintJob;
                            newProfile.GlovesInPackage = GlovesInPackage;
                            newProfile.GlovesPackagePrice = GlovesPackagePrice;
                            newProfile.ApplyResinFilterCosts = ApplyResinFilterCosts;
                            newProfile.FiltersPerPrintJob = FiltersPerPrintJob;
                            newProfile.FiltersInPackage = FiltersInPackage;
                            newProfile.FiltersPackagePrice = FiltersPackagePrice;
                            newProfile.ApplyResinWashingCosts = ApplyResinWashingCosts;
                            newProfile.IsopropanolContainerContent = IsopropanolContainerContent;
                            newProfile.IsopropanolContainerPrice = IsopropanolContainerPrice;
                            newProfile.IsopropanolPerPrintJob = IsopropanolPerPrintJob;
                            newProfile.ApplyResinCuringCosts = ApplyResinCuringCosts;
                            newProfile.CuringCostsPerHour = CuringCostsPerHour;
                            newProfile.CuringDurationInMintues = CuringDurationInMintues;
                            newProfile.ApplyResinTankWearCosts = ApplyResinTankWearCosts;
                            newProfile.ResinTankReplacementCosts = ResinTankReplacementCosts;
                            newProfile.ResinTankWearFactorPerPrintJob = ResinTankWearFactorPerPrintJob;
                            newProfile.ResinTankWearCostsPerPrintJob = ResinTankWearCostsPerPrintJob;
                            newProfile.ApplySLSRefreshing = ApplyPowderRefreshing;
                            newProfile.PowderInBuildArea = PowderInBuildArea;
                        }
                    }

                    #endregion
                }
                // Reached when the parameter was not a profile or the user chose to save as new.
                // newProfile is still null in both cases.
                if (newProfile is null)
                {
                    string? name = await NavigationManager.ShellNavigator.Instance.DisplayPromptAsync(
                        Strings.DialogInputValueHeadline,
                        string.Format(
                            Strings.DialogInputValueFormatContent,
                            Strings.Name
                        )
                    );
                    // A cancelled prompt or an empty name leaves newProfile null, so the save
                    // block below is skipped.
                    if (!string.IsNullOrEmpty(name))
                    {
                        // The same set of values as the overwrite branch, plus the entered Name.
                        newProfile = new()
                        {
                            Name = name,
                            Printers = [.. CalculationPrinters],
                            Materials = [.. CalculationMaterials],
                            Worksteps = [.. CalculationWorksteps],
                            Items = [.. CalculationItems],
                            ApplyEnergyCost = ApplyEnergyCosts,
                            EnergyCostsPerkWh = EnergyPrice,
                            PowerLevel = PowerLevel,
                            ApplyTaxRate = ApplyTaxes,
                            TaxRate = TaxRate,
                            FailRate = FailRate,
                            MarginRate = Margin,
                            HandlingsFee = HandlingFee,
                            ApplyNozzleWearCosts = ApplyNozzleWearCosts,
                            NozzleReplacementCosts = NozzleReplacementCosts,
                            NozzleWearFactorPerPrintJob = NozzleWearFactorPerPrintJob,
                            NozzleWearCostsPerPrintJob = NozzleWearCostsPerPrintJob,
                            ApplyPrintSheetWearCosts = ApplyPrintSheetWearCosts,
                            PrintSheetReplacementCosts = PrintSheetReplacementCosts,
                            PrintSheetWearFactorPerPrintJob = PrintSheetWearFactorPerPrintJob,
                            PrintSheetWearCostsPerPrintJob = PrintSheetWearCostsPerPrintJob,
                            ApplyMultiMaterialCosts = ApplyMultiMaterialCosts,
                            MultiMaterialChangeCosts = MultiMaterialChangeCosts,
                            MultiMaterialAllSelectetMaterialsAreUsed = MultiMaterialAllSelectetMaterialsAreUsed,
                            MultiMaterialChangesPerPrint = MultiMaterialChangesPerPrint,
                            ApplyResinGlovesCosts = ApplyResinGlovesCosts,
                            GlovesPerPrintJob = GlovesPerPrintJob,
                            GlovesInPackage = GlovesInPackage,
                            GlovesPackagePrice = GlovesPackagePrice,
                            ApplyResinFilterCosts = ApplyResinFilterCosts,
                            FiltersPerPrintJob = FiltersPerPrintJob,
                            FiltersInPackage = FiltersInPackage,
                            FiltersPackagePrice = FiltersPackagePrice,
                            ApplyResinWashingCosts = ApplyResinWashingCosts,
                            IsopropanolContainerContent = IsopropanolContainerContent,
                            IsopropanolContainerPrice = IsopropanolContainerPrice,
                            IsopropanolPerPrintJob = IsopropanolPerPrintJob,
                            ApplyResinCuringCosts = ApplyResinCuringCosts,
                            CuringCostsPerHour = CuringCostsPerHour,
                            CuringDurationInMintues = CuringDurationInMintues,
                            ApplyResinTankWearCosts = ApplyResinTankWearCosts,
                            ResinTankReplacementCosts = ResinTankReplacementCosts,
                            ResinTankWearFactorPerPrintJob = ResinTankWearFactorPerPrintJob,
                            ResinTankWearCostsPerPrintJob = ResinTankWearCostsPerPrintJob,
                            ApplySLSRefreshing = ApplyPowderRefreshing,
                            PowderInBuildArea = PowderInBuildArea,
                        };
                        // Customers is set only when a customer is selected. Otherwise it keeps
                        // whatever default the profile type gives it.
                        if (SelectedCustomer is not null)
                        {
                            newProfile.Customers = [
                                SelectedCustomer
                            ];
                        }
                    }
                }
                // Saving, reloading and publishing run only when one of the branches above
                // produced a profile.
                if (newProfile is not null)
                {
                    // The profile is written together with its child collections. The full list is
                    // then read back from the database, so the page shows stored data rather than
                    // its own edits.
                    await DatabaseHandler.Instance.SetCalculationProfileWithChildrenAsync(newProfile);
                    List<Calculation3dProfile> profiles = [.. await DatabaseHandler.Instance.GetCalculationProfilesWithChildrenAsync()];
                    // CalculationProfiles is replaced on the dispatcher because bound views
                    // may observe it.
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        // AppData and the page each get their own list built from the reloaded
                        // profiles, so changing one collection does not change the other.
                        AppData.CalculationProfiles = [.. profiles];
                        CalculationProfiles = [.. profiles];
                    });
                    // DataChanged is set after the new lists are published, and only when a save
                    // took place.
                    AppData.DataChanged = true;
                }
            }
            catch (Exception exc)
            {
                // Exceptions from the dialogs, the database calls or the dispatch end up here.
                // Execution then continues to the busy reset below.
                EventManager.Instance.LogError(exc, false);
            }
            // This reset runs after a save, after a skipped save and after a caught exception. It
            // does not run after the early Cancel return, which clears the flag itself.
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Navigates to the modal page registered under the page type's name and returns the
        /// navigator's bool result. No busy flag is set here.
        /// </summary>
        [RelayCommand]
        Task<bool> InputVolume() => NavigationManager.ShellNavigator.Instance.GoToAsync(nameof(CalculateVolumeModalPage));

        /// <summary>
        /// Works like InputVolume, using the printing-time modal page as the route.
        /// </summary>
        [RelayCommand]
        Task<bool> InputPrintDuration() => NavigationManager.ShellNavigator.Instance.GoToAsync(nameof(CalculatePrintingTimeModalPage));

        /// <summary>
        /// Works like InputVolume, using the weight modal page as the route.
        /// </summary>
        [RelayCommand]
        Task<bool> InputWeight() => NavigationManager.ShellNavigator.Instance.GoToAsync(nameof(CalculateWeightModalPage));

        /// <summary>
        /// Prompts for a whole-number quantity with a numeric keyboard and writes it to Quantity on
        /// the dispatcher.
        /// </summary>
        [RelayCommand]
        async Task InputQuantity()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                string? input = await NavigationManager.ShellNavigator.Instance.DisplayPromptAsync(
                    Strings.DialogEnterValueHeadline,
                    string.Format(
                        Strings.DialogEnterValueFormatedContent,
                        Strings.Quantity
                    ), Strings.OK, Strings.Cancel, "", -1, Keyboard.Numeric, ""
                );
                // A cancelled or empty prompt leaves Quantity unchanged.
                if (!string.IsNullOrEmpty(input))
                {
                    // The return value of TryParse is ignored, so text that does not parse sets
                    // Quantity to 0. For example, "12" gives 12, while "1.5" fails integer parsing
                    // and gives 0.
                    int.TryParse(input, out int result);
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        Quantity = result;
                    });
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Prompts for the margin and stores it as a double parsed in the current culture.
        /// </summary>
        [RelayCommand]
        async Task InputMargin()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                string? input = await NavigationManager.ShellNavigator.Instance.DisplayPromptAsync(
                    Strings.DialogEnterValueHeadline,
                    string.Format(
                        Strings.DialogEnterValueFormatedContent,
                        Strings.Margin
                    ), Strings.OK, Strings.Cancel, "", -1, Keyboard.Numeric, ""
                );
                // An empty or cancelled prompt keeps the current Margin.
                if (!string.IsNullOrEmpty(input))
                {
                    // NumberStyles.Any with CurrentCulture allows group separators, currency
                    // symbols and exponents. For example, in a German culture "12,5" parses to
                    // 12.5, while in an English culture "12,5" reads the comma as a group
                    // separator and gives 125. Unparseable text gives 0.
                    double.TryParse(input, NumberStyles.Any, CultureInfo.CurrentCulture, out double result);
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        Margin = result;
                    });
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Same prompt-and-parse flow as InputMargin, writing FailRate.
        /// </summary>
        [RelayCommand]
        async Task InputFailRate()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                string? input = await NavigationManager.ShellNavigator.Instance.DisplayPromptAsync(
                    Strings.DialogEnterValueHeadline,
                    string.Format(
                        Strings.DialogEnterValueFormatedContent,
                        Strings.FailRate
                    ), Strings.OK, Strings.Cancel, "", -1, Keyboard.Numeric, ""
                );
                if (!string.IsNullOrEmpty(input))
                {
                    // Parsed as in InputMargin; text that does not parse sets FailRate to 0.
                    double.TryParse(input, NumberStyles.Any, CultureInfo.CurrentCulture, out double result);
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        FailRate = result;
                    });
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Same prompt-and-parse flow as InputMargin, writing TaxRate.
        /// </summary>
        [RelayCommand]
        async Task InputTaxRate()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                string? input = await NavigationManager.ShellNavigator.Instance.DisplayPromptAsync(
                    Strings.DialogEnterValueHeadline,
                    string.Format(
                        Strings.DialogEnterValueFormatedContent,
                        Strings.TaxRate
                    ), Strings.OK, Strings.Cancel, "", -1, Keyboard.Numeric, ""
                );
                if (!string.IsNullOrEmpty(input))
                {
                    // Parsed as in InputMargin; text that does not parse sets TaxRate to 0.
                    double.TryParse(input, NumberStyles.Any, CultureInfo.CurrentCulture, out double result);
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        TaxRate = result;
                    });
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Same prompt-and-parse flow as InputMargin, writing PowerLevel.
        /// </summary>
        [RelayCommand]
        async Task InputPowerLevel()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                string? input = await NavigationManager.ShellNavigator.Instance.DisplayPromptAsync(
                    Strings.DialogEnterValueHeadline,
                    string.Format(
                        Strings.DialogEnterValueFormatedContent,
                        Strings.PowerLevel
                    ), Strings.OK, Strings.Cancel, "", -1, Keyboard.Numeric, ""
                );
                if (!string.IsNullOrEmpty(input))
                {
                    // Parsed as in InputMargin; text that does not parse sets PowerLevel to 0.
                    double.TryParse(input, NumberStyles.Any, CultureInfo.CurrentCulture, out double result);
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        PowerLevel = result;
                    });
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// The generated AddWorkstepToList command is enabled only while SelectedWorkstep is not
        /// null.
        /// </summary>
        bool AddWorkstepToListCommand_CanExcecute() => SelectedWorkstep is not null;

        /// <summary>
        /// Adds the current SelectedWorkstepUsage to SelectedWorkstepUsages. This happens
        /// synchronously and not through the dispatcher. Nothing is added when the usage is null.
        /// </summary>
        [RelayCommand(CanExecute = nameof(AddWorkstepToListCommand_CanExcecute))]
        void AddWorkstepToList()
        {
            try
            {
                SetBusy(true, Dispatcher);
                if (SelectedWorkstepUsage is not null)
                {
                    // A usage already in the list is not added again. The busy flag is cleared
                    // before the early return, because the reset at the end is skipped.
                    if (SelectedWorkstepUsages.Contains(SelectedWorkstepUsage))
                    {
                        SetBusy(false, Dispatcher);
                        return;
                    }
                    // Worksteps calculated by duration are rejected by throwing. The catch below
                    // logs the exception, so the list stays unchanged and the busy flag is still
                    // cleared.
                    if (SelectedWorkstepUsage.Workstep?.CalculationType == CalculationType.Duration)
                    {
                        throw new NotSupportedException("The `Duration` is not supported any more for the `Workstep` type.");
                    }
                    SelectedWorkstepUsages.Add(SelectedWorkstepUsage);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Reached after an add, after a null usage and after a logged exception.
            SetBusy(false, Dispatcher);
        }

        /// <summary>
        /// Asks for confirmation and then clears all selected workstep usages. Nothing happens when
        /// the list is null or empty.
        /// </summary>
        [RelayCommand]
        async Task DeleteSelection()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (SelectedWorkstepUsages != null && SelectedWorkstepUsages.Count > 0)
                {
                    // The alert shows the number of entries and returns true only when Delete is
                    // chosen. Close leaves the list as it is.
                    if (await NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(
                        Strings.DialogDeleteItemsHeadline,
                        string.Format(
                            Strings.DialogDeleteItemsFormatedContent,
                            SelectedWorkstepUsages.Count.ToString()
                        ), Strings.Delete, Strings.Close))
                    {
                        // Items are enumerated from an ArrayList copy, so removing them from the
                        // list does not change the collection being enumerated.
                        IList items = new ArrayList(SelectedWorkstepUsages);
                        foreach (var temp in items)
                        {
                            if (temp is WorkstepUsage item)
                            {
                                // Each removal is dispatched on its own, so bound views receive
                                // one remove notification per item.
                                await DispatchManager.Instance.DispatchAsync(() =>
                                {
                                    // Remove item from backing ObservableCollection
                                    SelectedWorkstepUsages.Remove(item);
                                });
                            }
                        }
                        // After the removals, the property is replaced with a new empty collection
                        // and a change notification is raised explicitly. Views bound to the
                        // property then pick up the new instance.
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            SelectedWorkstepUsages = [];
                            OnPropertyChanged(nameof(SelectedWorkstepUsages));
                        });
                    }
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Works like DeleteSelection, but for selected print files. The emptiness check and the
        /// count in the dialog come from SelectedFilesList, while the removal loop and the reset
        /// use SelectedFiles.
        /// </summary>
        [RelayCommand]
        async Task DeleteFileSelection()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (SelectedFilesList != null && SelectedFilesList.Count > 0)
                {
                    if (await NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(
                        Strings.DialogDeleteItemsHeadline,
                        string.Format(
                            Strings.DialogDeleteItemsFormatedContent,
                            SelectedFilesList.Count.ToString()
                        ), Strings.Delete, Strings.Close))
                    {
                        // The loop runs over a copy of SelectedFiles, so removals inside the loop
                        // do not disturb the enumeration.
                        IList items = new ArrayList(SelectedFiles);
                        foreach (var temp in items)
                        {
                            if (temp is File3d item)
                            {
                                await DispatchManager.Instance.DispatchAsync(() =>
                                {
                                    // Remove item from backing ObservableCollection
                                    SelectedFiles.Remove(item);
                                });
                            }
                        }
                        // SelectedFiles is replaced with an empty collection, and the change
                        // notification is raised for SelectedFilesList.
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            SelectedFiles = [];
                            OnPropertyChanged(nameof(SelectedFilesList));
                        });
                    }
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Chooses how a print file is added: either through an action sheet, or directly by the
        /// preferred input method from settings.
        /// </summary>
        [RelayCommand]
        async Task AddNewPrintFileInfo()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // Waits 10 ms after the busy flag is set and before any dialog or navigation.
                await Task.Delay(10);
                PrintFileInputMethod preferedMethod = PrintFileInputMethod.All;
                // The parse ignores case. If PreferredInputMethod does not match an enum name,
                // TryParse sets preferedMethod to the enum's default value, replacing the All
                // assigned above.
                Enum.TryParse(PreferredInputMethod, true, out preferedMethod);
                // The sheet is shown when selection is forced by ShowInputSelection or when the
                // preference is All. Otherwise the switch below navigates directly.
                if (ShowInputSelection || preferedMethod == PrintFileInputMethod.All)
                {
                    string action = await NavigationManager.ShellNavigator.Instance.DisplayActionSheetAsync(
                        Strings.Actions,
                        Strings.Cancel, null,
                        [
                            Strings.ActionManualInput,
                            Strings.ActionLoadFromPrintServer + (IsLightVersion ? " (" + Strings.ProVersion + ")" : ""),
                        ]
                    );
                    // Manual input is matched exactly. The print server entry is matched by prefix
                    // because in the light version its label carries the Pro suffix. Cancel
                    // matches neither branch, so nothing happens.
                    if (action == Strings.ActionManualInput)
                    {
                        await NavigationManager.ShellNavigator.Instance.GoToAsync(nameof(NewPrintFileInfoModalPage));
                    }
                    else if (action.StartsWith(Strings.ActionLoadFromPrintServer))
                    {
                        // In the light version the print server entry shows a Pro-only alert
                        // instead of opening the server file selection.
                        if (IsLightVersion)
                        {
                            await NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(
                                Strings.ProVersion, Strings.FeatureOnlyAvailableInProVersionDots, Strings.Cancel
                            );
                        }
                        else
                        {
                            await NavigationManager.ShellNavigator.Instance.GoToAsync(nameof(SelectFilesFromPrint3dServerModalPage));
                        }
                    }
                }
                else
                {
                    // Only Manual and PrintServer navigate. Any other parsed value falls through
                    // the switch without action.
                    switch (preferedMethod)
                    {
                        case PrintFileInputMethod.Manual:
                            await NavigationManager.ShellNavigator.Instance.GoToAsync(nameof(NewPrintFileInfoModalPage));
                            break;
                        case PrintFileInputMethod.PrintServer:
                            await NavigationManager.ShellNavigator.Instance.GoToAsync(nameof(SelectFilesFromPrint3dServerModalPage));
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // The busy flag is cleared after navigation returns, after Cancel and after a logged
            // exception.
            await SetBusyAsync(false, Dispatcher);
        }
        #endregion
    }
}
