/*
 * Reacts to the toolkit-generated property setters of the calculator page, each handler running
 * after its property has taken the new value. Preference properties are copied into SettingsApp
 * and saved. The copy is skipped while IsLoading is set or when the stored value already matches,
 * and most calculator inputs are also gated on SaveLastState. Picker properties (PrintInfo,
 * Printer, Material, Workstep, Item and the two usage properties) act as one-shot inputs: each
 * merges its value into a Calculation* collection and then resets itself to null. Workstep and
 * Item first ask for a number, and the usage they build is merged by the usage handlers. Choosing
 * a SelectedCalculation replaces every Calculation* collection and starts a background chart
 * build.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class CalculatorPageViewModel : AppViewModel, IQueryAttributable
    {
        #region partial Methods

        /// <summary>
        /// The IsLoading check keeps the initial load of the property from writing back to
        /// settings, and the inequality check avoids a save when nothing changed.
        /// </summary>
        partial void OnShowPrivacySettingsChanged(bool value)
        {
            if(!IsLoading && SettingsApp.Privacy_ShowPrivacySettings != value)
            {
                SettingsApp.Privacy_ShowPrivacySettings = value;
                // The lambda only selects which setting SaveSetting stores; its parameter is not
                // used.
                SettingsApp.SaveSetting(setting => SettingsApp.Privacy_ShowPrivacySettings);
            }
        }

        partial void OnShowCloudSyncSettingsChanged(bool value)
        {
            if (!IsLoading)
            {
                // The flag is written only while it is still true, so once it has been saved as
                // false, switching the property back to true leaves it false.
                if(SettingsApp.Cloud_ShowInitialPrompt)
                {
                    SettingsApp.Cloud_ShowInitialPrompt = value;
                    SettingsApp.SaveSetting(setting => SettingsApp.Cloud_ShowInitialPrompt);
                }
            }
        }

        partial void OnPrintInfoChanged(Print3dInfo value)
        {
            if(value is not null)
            {
                // Files are matched by Id, so picking a file already in the list adds nothing; a
                // null CalculationFiles yields no match, and the next line then creates the
                // collection.
                var exists = CalculationFiles?.FirstOrDefault(f => f?.Id == value?.Id);
                if (exists is null)
                    (CalculationFiles ??= []).Add(value);
                // Resetting to null re-enters this handler with null, which the outer check
                // ignores, and lets the same file be picked again later.
                PrintInfo = null;
            }
        }


        partial void OnSelectedCalculationChanged(Calculation3dEnhanced value)
        {
            // Nothing is loaded while IsCalculating is set, so a selection made during a
            // calculation does not refill the page.
            if (value is not null && !IsCalculating)
            {
                // Costs are computed only when the calculation has not been calculated yet, before
                // its values are read below.
                if (!value.IsCalculated)
                    value.CalculateCosts();
                // Add to an observable collection 
                ProjectName = value.Name;
                SelectedCustomer = value.Customer;
                // Fresh ObservableCollection instances are built, so later Add calls on the page
                // collections do not add to the calculation's own lists.
                var printInfos = new ObservableCollection<Print3dInfo>();
                foreach (var info in value.PrintInfos)
                {
                    printInfos.Add(info);
                }
                CalculationFiles = printInfos;

                var printers = new ObservableCollection<Printer3d>();
                foreach (var printer in value.AvailablePrinters)
                {
                    printers.Add(printer);
                }
                CalculationPrinters = printers;

                var materials = new ObservableCollection<Material3d>();
                foreach (var material in value.AvailableMaterials)
                {
                    materials.Add(material);
                }
                CalculationMaterials = materials;

                var worksteps = new ObservableCollection<WorkstepUsage>();
                foreach (var workstep in value.WorkstepUsages)
                {
                    worksteps.Add(workstep);
                }
                CalculationWorksteps = worksteps;

                var items = new ObservableCollection<Item3dUsage>();
                foreach (var item in value.AdditionalItems)
                {
                    items.Add(item);
                }
                CalculationItems = items;

                // The chart is built on a thread-pool task that is not awaited, so the handler
                // returns before the chart is ready.
                _ = Task.Run(async () =>
                {
                    await BuildChartAsync(value);
                });
            }
        }

        partial void OnPrinterChanged(Printer3d value)
        {
            if (value is not null)
            {
                // Printers are matched by Id. If CalculationPrinters is null, the pick is not
                // stored, because no collection is created here, unlike the file and usage
                // handlers.
                var exists = CalculationPrinters?.FirstOrDefault(v => v?.Id == value?.Id);
                if (exists is null)
                    CalculationPrinters?.Add(value);
                // As with PrintInfo, resetting to null makes the next pick of the same printer
                // raise a change again.
                Printer = null;
            }
        }

        partial void OnMaterialChanged(Material3d value)
        {
            if (value is not null)
            {
                // Same merge rule as printers: a match by Id adds nothing, and a null collection
                // drops the pick.
                var exists = CalculationMaterials?.FirstOrDefault(v => v?.Id == value?.Id);
                if (exists is null)
                    CalculationMaterials?.Add(value);
                Material = null;
            }
        }

        partial void OnWorkstepUsageChanged(WorkstepUsage value)
        {
            if (value is not null)
            {
                // Usages are matched by the Id of their Workstep rather than by the usage itself,
                // so two usages of the same workstep collapse into one entry.
                var exists = CalculationWorksteps?.FirstOrDefault(v => v?.Workstep?.Id == value?.Workstep?.Id);
                if (exists is null)
                    (CalculationWorksteps ??= []).Add(value);
                else
                {
                    // An existing entry accumulates the amount: 2.5 already stored plus a new 1.0
                    // gives 3.5. If either UsageParameter is null, the new amount is discarded.
                    if (exists.UsageParameter is not null && value.UsageParameter is not null)
                        exists.UsageParameter.Value += value.UsageParameter.Value;
                }
                WorkstepUsage = null;
            }
        }

        partial void OnWorkstepChanged(Workstep value)
        {
            if (value is not null)
            {
                // The prompt is awaited inside the dispatched delegate, so this handler returns at
                // once and the usage is created later.
                DispatchManager.Instance.Dispatch(async () =>
                {
                    // The dialog text names a duration for time-based worksteps and a quantity for
                    // all others.
                    string quantity = await ShellNavigator.Instance.DisplayPromptAsync(
                        Strings.DialogEnterValueHeadline,
                        String.Format(Strings.DialogEnterValueFormatedContent, value.CalculationType is CalculationType.Time ? Strings.Duration : Strings.Quantity),
                        Strings.OK,
                        Strings.Cancel,
                        null,
                        -1,
                        Microsoft.Maui.Keyboard.Numeric);
                    // A cancelled prompt gives null. Parsing uses the current culture with
                    // thousands separators allowed, so "1,5" is 1.5 where the comma is the decimal
                    // mark but 15 under an English culture. Input that fails to parse creates no
                    // usage.
                    if (quantity is not null && Double.TryParse(quantity, CultureInfo.CurrentCulture, out var qty))
                    {
                        // Assigning WorkstepUsage raises OnWorkstepUsageChanged, which adds or
                        // merges the entry. The parameter type mirrors the workstep's calculation
                        // type.
                        WorkstepUsage = new()
                        {
                            Workstep = value,
                            UsageParameter = new()
                            {
                                Value = qty,
                                ParameterType = value.CalculationType is CalculationType.Time ? WorkstepUsageParameterType.Time : WorkstepUsageParameterType.Quantity
                            },
                        };
                    }
                    // The workstep picker is cleared whether the prompt was confirmed, cancelled
                    // or unparsable.
                    Workstep = null;
                });
            }
        }

        partial void OnItemChanged(Item3d value)
        {
            if (value is not null)
            {
                DispatchManager.Instance.Dispatch(async () =>
                {
                    // Items always ask for a quantity, since they have no time-based variant.
                    string quantity = await ShellNavigator.Instance.DisplayPromptAsync(
                        Strings.DialogEnterValueHeadline,
                        String.Format(Strings.DialogEnterValueFormatedContent, Strings.Quantity),
                        Strings.OK,
                        Strings.Cancel,
                        null,
                        -1,
                        Microsoft.Maui.Keyboard.Numeric);
                    // The parse and cancel rules match the workstep prompt: null or unparsable
                    // input leaves ItemUsage untouched.
                    if (quantity is not null && Double.TryParse(quantity, CultureInfo.CurrentCulture, out var qty))
                    {
                        // Assigning ItemUsage hands the new usage to OnItemUsageChanged for
                        // merging.
                        ItemUsage = new()
                        {
                            Item = value,
                            Quantity = qty,
                        };
                    }
                    Item = null;
                });
            }
        }

        partial void OnItemUsageChanged(Item3dUsage value)
        {
            if (value is not null)
            {
                // Items are matched by the Id of their Item, so repeated picks of one item share a
                // single entry.
                var exists = CalculationItems?.FirstOrDefault(v => v?.Item?.Id == value?.Item?.Id);
                if (exists is null)
                    (CalculationItems ??= []).Add(value);
                else
                {
                   // The quantities add up: 3 already listed plus 2 entered gives 5.
                   exists.Quantity += value.Quantity;
                }
                // Clearing ItemUsage lets an identical usage be assigned again and still raise a
                // change.
                ItemUsage = null;
            }
        }

        partial void OnShowInputSelectionChanged(bool value)
        {
            if (!IsLoading && SettingsApp.Calculator_PrintFile_ShowInputSelection != value)
            {
                SettingsApp.Calculator_PrintFile_ShowInputSelection = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_PrintFile_ShowInputSelection);
            }
        }

        partial void OnPreferredInputMethodChanged(string value)
        {
            if (!IsLoading && SettingsApp.Calculator_PrintFile_PreferredInputMethod != value)
            {
                SettingsApp.Calculator_PrintFile_PreferredInputMethod = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_PrintFile_PreferredInputMethod);
            }
        }

        partial void OnProjectNameChanged(string value)
        {
            // The name is written back to the calculation only in edit mode, so typing a name for
            // a new job leaves any selected calculation unchanged.
            if (IsEdit && SelectedCalculation is not null)
                SelectedCalculation.Name = value;
        }

        partial void OnDefaultProjectNameChanged(string value)
        {
            // The default job name is also stored only when SaveLastState is on. With
            // EnableFirebase it is queued in the sync list in addition to being saved locally.
            if (!IsLoading && SaveLastState && SettingsApp.Calculator_DefaultPrintJobName != value)
            {
                SettingsApp.Calculator_DefaultPrintJobName = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_DefaultPrintJobName);
                if (EnableFirebase)
                    AddToSyncList(setting => SettingsApp.Calculator_DefaultPrintJobName);
            }
            // UpdateProjectName runs even while loading or when nothing was saved, so the shown
            // name always follows the new value.
            UpdateProjectName();
        }

        partial void OnAutosetProjectNameToDefaultChanged(bool value)
        {
            if (!IsLoading && SettingsApp.Calculator_AutosetProjectNameToDefault != value)
            {
                SettingsApp.Calculator_AutosetProjectNameToDefault = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_AutosetProjectNameToDefault);
            }
            // Each naming option below saves itself under the same conditions and then rebuilds
            // the project name through UpdateProjectName.
            UpdateProjectName();
        }

        partial void OnAddIncrementalNumberChanged(bool value)
        {
            if (!IsLoading && SettingsApp.Calculator_AddIncrementalNumber != value)
            {
                SettingsApp.Calculator_AddIncrementalNumber = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_AddIncrementalNumber);
            }
            UpdateProjectName();
        }

        partial void OnIncrementalNumberChanged(int value)
        {
            if (!IsLoading && SettingsApp.Calculator_IncrementalNumber != value)
            {
                SettingsApp.Calculator_IncrementalNumber = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_IncrementalNumber);
            }
            // The counter is persisted so that the next start continues from the current number.
            UpdateProjectName();
        }
        partial void OnAddTimeStampChanged(bool value)
        {
            if (!IsLoading && SettingsApp.Calculator_AddTimeStamp != value)
            {
                SettingsApp.Calculator_AddTimeStamp = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_AddTimeStamp);
            }
            UpdateProjectName();
        }

        partial void OnQuantityChanged(int value)
        {
            // Quantity and the cost inputs below are remembered only when SaveLastState is on.
            // Unlike the naming options, they do not trigger any follow-up update here.
            if (!IsLoading && SaveLastState && SettingsApp.Calculator_Quantity != value)
            {
                SettingsApp.Calculator_Quantity = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Quantity);
            }
        }

        partial void OnSelectedStepSizeChanged(int value)
        {
            // A new step size is applied to the quantity through UpdateQuantity, and its value is
            // not saved.
            UpdateQuantity();
        }

        partial void OnMarginChanged(double value)
        {
            // The double values are compared exactly, so any difference, however small, causes a
            // save.
            if (!IsLoading && SaveLastState && SettingsApp.Calculator_Margin != value)
            {
                SettingsApp.Calculator_Margin = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Margin);
            }
        }

        partial void OnFailRateChanged(double value)
        {
            if (!IsLoading && SaveLastState && SettingsApp.Calculator_FailRate != value)
            {
                SettingsApp.Calculator_FailRate = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_FailRate);
            }
        }

        partial void OnApplyTaxesChanged(bool value)
        {
            if (!IsLoading && SaveLastState && SettingsApp.Calculator_ApplyTaxes != value)
            {
                SettingsApp.Calculator_ApplyTaxes = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_ApplyTaxes);
            }
        }

        partial void OnTaxRateChanged(double value)
        {
            if (!IsLoading && SaveLastState && SettingsApp.Calculator_TaxRate != value)
            {
                SettingsApp.Calculator_TaxRate = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_TaxRate);
            }
        }

        partial void OnApplyEnergyCostsChanged(bool value)
        {
            if (!IsLoading && SaveLastState && SettingsApp.Calculator_ApplyEnergyCosts != value)
            {
                SettingsApp.Calculator_ApplyEnergyCosts = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_ApplyEnergyCosts);
            }
        }

        partial void OnPowerLevelChanged(double value)
        {
            if (!IsLoading && SaveLastState && SettingsApp.Calculator_PowerLevel != value)
            {
                SettingsApp.Calculator_PowerLevel = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_PowerLevel);
            }
        }

        partial void OnEnergyPriceChanged(double value)
        {
            if (!IsLoading && SaveLastState && SettingsApp.Calculator_EnergyPrice != value)
            {
                SettingsApp.Calculator_EnergyPrice = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_EnergyPrice);
            }
        }
        #endregion
    }
}
