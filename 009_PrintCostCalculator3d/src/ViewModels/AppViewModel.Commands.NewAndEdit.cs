/*
 * Opens the create and edit modal pages for the app's records through shell navigation, as two
 * relay commands. NewItem takes a lowercase-matched target string and opens the matching creation
 * page, passing the current selections for the few targets that need them. EditItem tests the
 * runtime type of the object it gets and opens the same pages with that object passed as a
 * navigation parameter under a string key, then writes an info event. Both commands set the busy
 * state first and clear it in a finally block, so early returns and failures also clear it. Every
 * exception is caught and logged through EventManager rather than rethrown to the caller.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.EventLogger;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Models.EventLogger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels;

public partial class AppViewModel : BaseViewModel, IQueryAttributable
{
    #region Properties

    #region FilteredItem
    #endregion

    #endregion


    #region RelayCommands
    /// <summary>
    /// The attribute makes the toolkit generate a NewItemCommand property that wraps this method,
    /// so views bind to that command and their CommandParameter arrives here as the parameter.
    /// </summary>
    [RelayCommand]
    protected async Task NewItem(object parameter)
    {
        // Everything runs inside this try, so a failed navigation, an unknown parameter type or
        // the deliberate throws below end up as logged errors instead of exceptions that reach the
        // view.
        try
        {
            // The busy flag is raised before any check. The returns further down still leave
            // through the finally block, so the flag is cleared on every path.
            await SetBusyAsync(true, Dispatcher);
            // A string parameter names the kind of record to create. Any other parameter type
            // falls through to the type checks after the switch.
            if (parameter is string target)
            {
                // Lowercasing makes the match ignore case, so a CommandParameter of "Printer" or
                // "PRINTER" reaches the same "printer" case.
                switch (target.ToLower())
                {
                    case "file":
                        // The route is the page class name taken with nameof, so renaming a modal
                        // page class also changes the route string used here.
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewPrintFileModalPage)}");
                        break;
                    case "manufacturer":
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewManufacturerModalPage)}");
                        break;
                    case "printer":
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewPrinterModalPage)}");
                        break;
                    case "material":
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewMaterialModalPage)}");
                        break;
                    case "material-usage":
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewMaterialUsageModalPage)}");
                        break;
                    case "item":
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewItemModalPage)}");
                        break;
                    case "item-usage":
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewItemUsageModalPage)}");
                        break;
                    case "procedureaddition":
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewProcedureAdditionModalPage)}");
                        break;
                    case "calculationparameter":
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewProcedureCalculationParameterModalPage)}");
                        break;
                    case "customer":
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewCustomerModalPage)}");
                        break;
                    // Both "hourlymachinerate" and the short form "hmr" fall into this case and
                    // open the same page.
                    case "hourlymachinerate":
                    case "hmr":
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewHourlyMachineRateModalPage)}");
                        break;
                    case "workstep":
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewWorkstepModalPage)}");
                        break;
                    case "workstepcategory":
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewWorkstepCategoryModalPage)}");
                        break;
                    case "printjob":
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewPrintJobInfoModalPage)}");
                        break;
                    case "storage":
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewStorageModalPage)}");
                        break;
                    case "storagelocation":
                        // This target throws. The exception is caught below and logged as an
                        // error, and the busy flag is still cleared.
                        throw new ArgumentOutOfRangeException("The StorageLocation modal page was removed!");
                    case "storage-item":
                        // A storage item needs both a storage and a location. If either selection
                        // is missing, the method returns without navigating and without logging
                        // anything.
                        if(SelectedStorageLocation is null || SelectedStorage is null)
                        {
                            return;
                        }
                        // The selected storage and location go to the page as navigation
                        // parameters under the keys "storage" and "storage-location". Those key
                        // strings are what the receiving page has to look up.
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewStorageItemModalPage)}"
                            , new Dictionary<string, object>
                            {
                                { "storage", SelectedStorage },
                                { "storage-location", SelectedStorageLocation }
                            }, false);
                        break;
                    case "maintenance":
                        // A maintenance entry belongs to a printer, so nothing opens until a
                        // printer is selected.
                        if (SelectedPrinter is null)
                            return;
                        // The selected printer is passed under the key "printer". EditItem uses
                        // the same key when it opens this page for an existing maintenance entry.
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewMaintenanceModalPage)}"
                            , new Dictionary<string, object>
                            {
                                { "printer", SelectedPrinter }
                            }, false);
                        break;
                    // The pipe is part of the target text and is matched literally, so the
                    // CommandParameter must be exactly "client|print3dserver" in any letter case.
                    case "client|print3dserver":
                        await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.SettingsPrint3dNewServerModalPage)}");
                        break;
                    default:
                        // An unrecognised target string is only logged as a warning. It does not
                        // throw, so it never reaches the error log below.
                        EventManager.Instance.LogWarning(new AppWarningEvent()
                        {
                            Message = $"{AppInfo.Current.Name}: Unkown target '{parameter as string}'.",
                            SourceName = nameof(NewItem),
                        });
                        break;
                }
                // This return stops string parameters from reaching the type checks below. Without
                // it, every string target would end in the NotImplementedException.
                return;
            }
            // Any non-string parameter other than this type, including null, throws. For null,
            // parameter?.GetType() is null and interpolates as nothing, so the message shows the
            // type as ''.
            if (parameter is Calculation3dEnhanced item)
                return;
            else
                throw new NotImplementedException($"The parameter type '{parameter?.GetType()}'  hasn't been setup yet!");
        }
        catch (Exception exc)
        {
            // Each exception from either branch is written to the error log here and then
            // swallowed.
            EventManager.Instance.LogError(exc);
        }
        finally
        {
            // This runs on success, on early return and after a caught exception alike.
            await SetBusyAsync(false, Dispatcher);
        }
    }

    /// <summary>
    /// The generated EditItemCommand passes the bound object in as the parameter. The branches
    /// below test it in order and the first matching type wins.
    /// </summary>
    [RelayCommand]
    protected async Task EditItem(object parameter)
    {
        // As in NewItem, the try catches navigation failures and the final NotImplementedException
        // so that both are logged.
        try
        {
            await SetBusyAsync(true, Dispatcher);
            // This branch writes the info event and does not navigate.
            if (parameter is Calculation3dEnhanced item)
            {
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Depot opened for edditing: '{item}'.",
                    SourceName = nameof(EditItem),
                });
            }

            else if (parameter is Printer3d printer)
            {
                // This opens the same page that the "printer" target of NewItem opens, here with
                // the existing printer passed under the key "printer".
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewPrinterModalPage)}"
                , new Dictionary<string, object>
                {
                        {"printer", printer}
                }, false);
                // The info event is written only after navigation finishes. If GoToAsync throws,
                // the catch below logs an error and no "opened" event is written.
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Printer opened for edditing: '{printer}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is Material3d material)
            {
                // The material is passed under the key "material", on the page that the "material"
                // target of NewItem also opens.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewMaterialModalPage)}"
                , new Dictionary<string, object>
                {
                        {"material", material}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Material opened for edditing: '{material}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is Material3dUsage materialUsage)
            {
                // The key "material-usage" matches the target string that NewItem uses for this
                // page.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewMaterialUsageModalPage)}"
                , new Dictionary<string, object>
                {
                        {"material-usage", materialUsage}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Material usage opened for edditing: '{materialUsage}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is Customer3d customer)
            {
                // The customer goes to the customer page under the key "customer".
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewCustomerModalPage)}"
                , new Dictionary<string, object>
                {
                        {"customer", customer}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Customer opened for edditing: '{customer}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is Workstep workstep)
            {
                // The workstep is passed under "workstep", the same key the WorkstepUsage branch
                // uses below.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewWorkstepModalPage)}"
                , new Dictionary<string, object>
                {
                        {"workstep", workstep}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Workstep opened for edditing: '{workstep}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is WorkstepUsage workstepUsage)
            {
                // A workstep usage opens the workstep page with the usage's Workstep, so the edit
                // applies to that workstep and not to the usage record. If Workstep is null, a
                // null value is passed under the key.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewWorkstepModalPage)}"
                , new Dictionary<string, object>
                {
                        {"workstep", workstepUsage?.Workstep}
                }, false);
                // The type pattern already ensures workstepUsage is not null here, so reading its
                // Workstep cannot fail. Only the Workstep itself may be null in the message.
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Workstep opened for edditing: '{workstepUsage.Workstep}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is WorkstepCategory workstepCategory)
            {
                // A category opens its own page (NewWorkstepCategoryModalPage, as in NewItem) under
                // the "workstepcategory" key.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewWorkstepCategoryModalPage)}"
                , new Dictionary<string, object>
                {
                        {"workstepcategory", workstepCategory}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: WorkstepCategory opened for edditing: '{workstepCategory}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is Print3dInfo printJob)
            {
                // The print job info goes under the key "printjob", which is also the NewItem
                // target string for this page.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewPrintJobInfoModalPage)}"
                , new Dictionary<string, object>
                {
                        {"printjob", printJob}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Print job info opened for edditing: '{printJob}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is Storage3d storage)
            {
                // The storage goes under "storage", the same key NewItem uses for the storage-item
                // page.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewStorageModalPage)}"
                , new Dictionary<string, object>
                {
                        {"storage", storage}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Storage opened for edditing: '{storage}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is Storage3dItem storageItem)
            {
                // Only the item itself is passed, under "storage-item". Unlike NewItem, this
                // branch passes no storage or location selection.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewStorageItemModalPage)}"
                , new Dictionary<string, object>
                {
                        {"storage-item", storageItem}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Storage item opened for edditing: '{storageItem}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is Storage3dTransaction storageTransaction)
            {
                // NewItem has no target for this page, so a storage transaction is opened only
                // from here with an existing record.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewStorageTransactionModalPage)}"
                , new Dictionary<string, object>
                {
                        {"storage-transaction", storageTransaction}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Storage transaction opened for edditing: '{storageTransaction}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is Maintenance3d maintenance)
            {
                // The printer is found by matching the maintenance's PrinterId against Printers,
                // and null entries are skipped. If Printers is null or no printer matches,
                // SelectedPrinter is used. For example, a maintenance whose PrinterId equals
                // printer A's Id opens with A even when printer B is selected.
                Printer3d? maintenancePrinter = Printers?.FirstOrDefault(p => p?.Id == maintenance?.PrinterId) ?? SelectedPrinter;
                // If neither the lookup nor the selection gives a printer, the method returns
                // without navigating or logging.
                if (maintenancePrinter is null)
                    return;

                // Both the entry and its printer are passed, under "maintenance" and "printer".
                // The printer key is the same one NewItem uses for a new maintenance entry.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewMaintenanceModalPage)}"
                , new Dictionary<string, object>
                {
                    { "maintenance", maintenance},
                    {"printer", maintenancePrinter }
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Maintenance opened for edditing: '{maintenance}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is Manufacturer manufacturer)
            {
                // The manufacturer goes under "manufacturer" to the page that the "manufacturer"
                // target of NewItem opens.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewManufacturerModalPage)}"
                , new Dictionary<string, object>
                {
                        {"manufacturer", manufacturer}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Manufacturer opened for edditing: '{manufacturer}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is HourlyMachineRate hourlyMachineRate)
            {
                // The key here is "hourlymachinerate". The short alias "hmr" exists only as a
                // NewItem target string, not as a parameter key.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewHourlyMachineRateModalPage)}"
                , new Dictionary<string, object>
                {
                        {"hourlymachinerate", hourlyMachineRate}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: HourlyMachineRate opened for edditing: '{hourlyMachineRate}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is File3d file)
            {
                // Editing a file opens NewPrintFileModalPage, the page that creates one and takes
                // a file under "file" to edit (NewPrintFileInfoModalPage edits a file's usage).
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewPrintFileModalPage)}"
                , new Dictionary<string, object>
                {
                        {"file", file}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: File opened for edditing: '{file}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is ProcedureAddition procedureAddition)
            {
                // The key "procedureaddition" matches the NewItem target string for this page.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewProcedureAdditionModalPage)}"
                , new Dictionary<string, object>
                {
                        {"procedureaddition", procedureAddition}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: ProcedureAddition opened for edditing: '{procedureAddition}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is ProcedureCalculationParameter calculationParamte)
            {
                // The key "calculationparameter" matches the NewItem target string for this page.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewProcedureCalculationParameterModalPage)}"
                , new Dictionary<string, object>
                {
                        {"calculationparameter", calculationParamte}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: ProcedureCalculationParameter opened for edditing: '{calculationParamte}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is Item3d item3d)
            {
                // The item goes under "item" to the item page.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewItemModalPage)}"
                , new Dictionary<string, object>
                {
                        {"item", item3d}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Item opened for edditing: '{item3d}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is Item3dUsage itemUsage)
            {
                // The usage goes under "item-usage", the same text as the NewItem target for this
                // page.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.NewItemUsageModalPage)}"
                , new Dictionary<string, object>
                {
                        {"item-usage", itemUsage}
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Item usage opened for edditing: '{itemUsage}'.",
                    SourceName = nameof(EditItem),
                });
            }

            else if (parameter is TelmeNia.API.Print3dServer.Core.Interfaces.IPrint3dServerClient client)
            {
                // For the interface type, only the client's Id is passed, converted to a string
                // under "client-id", and not the object itself. Because this test comes before the
                // concrete client types, any client that implements this interface is handled
                // here.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.SettingsPrint3dNewServerModalPage)}"
                , new Dictionary<string, object>()
                {
                    {"client-id", client.Id.ToString() },
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Client opened for edditing: '{client.ServerName}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is TelmeNia.API.Moonraker.MoonrakerClient moonraker)
            {
                // Here the whole client object is passed under "client", which is a different key
                // from the "client-id" string used in the interface branch. All three concrete
                // client branches use this "client" key.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.SettingsPrint3dNewServerModalPage)}"
                , new Dictionary<string, object>()
                {
                    {"client", moonraker },
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Client opened for edditing: '{moonraker.ServerName}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is TelmeNia.API.Repetier.RepetierClient repetier)
            {
                // This branch is built the same way as the one above: the object goes under
                // "client" to the same server settings page.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.SettingsPrint3dNewServerModalPage)}"
                , new Dictionary<string, object>()
                {
                    {"client", repetier },
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Client opened for edditing: '{repetier.ServerName}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else if (parameter is TelmeNia.API.OctoPrint.OctoPrintClient octoPrint)
            {
                // This branch also passes the object under "client" and logs the client's
                // ServerName.
                await ShellNavigator.Instance.GoToAsync($"{nameof(PrintCostCalculator3d.Views.Modals.SettingsPrint3dNewServerModalPage)}"
                , new Dictionary<string, object>()
                {
                    {"client", octoPrint },
                }, false);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: Client opened for edditing: '{octoPrint.ServerName}'.",
                    SourceName = nameof(EditItem),
                });
            }
            else
                throw new NotImplementedException($"The parameter type '{parameter?.GetType()}'  hasn't been setup yet!");
        }
        catch (Exception exc)
        {
            // This logs a navigation failure or the NotImplementedException for an unmatched type
            // or null. The info event for that branch is then not written.
            EventManager.Instance.LogError(exc);
        }
        finally
        {
            // This clears the busy flag on every path, including the maintenance early return.
            await SetBusyAsync(false, Dispatcher);
        }
    }
    #endregion

}
