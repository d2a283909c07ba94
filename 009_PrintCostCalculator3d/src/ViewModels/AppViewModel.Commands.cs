/*
 * Runs the bound commands that act on one list item passed as the command parameter, choosing what
 * to do from the item's runtime type: view, soft-delete, rename, export, refresh, duplicate or
 * edit. Every command has the same shape: set the busy flag, do the work inside try, log any
 * exception through EventManager.Instance, then clear the flag. Database records are written
 * through DatabaseHandler.Instance. Print-server clients exist only as a JSON string in
 * SettingsApp.Print3dClients, so client changes are serialize and deserialize round trips. Modal
 * pages open through ShellNavigator with parameter dictionaries keyed by string names. After saved
 * changes, OnLoadDataAsync reloads the data and OnDataChanged notifies listeners.
 */
using PrintCostCalculator3d.Views.Modals;
using TelmeNia.API.Moonraker;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Repetier;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.EventLogger;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.SourceGeneration;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.Views;

namespace PrintCostCalculator3d.ViewModels;
public partial class AppViewModel
{

    #region Commands
    /// <summary>
    /// The CommunityToolkit source generator turns this into ViewItemCommand. The parameter's
    /// runtime type picks which modal page opens, and each branch hands the item over under its own
    /// key: "calculation", "printer", "material" or "storage".
    /// </summary>
    [RelayCommand]
    protected async Task ViewItem(object parameter)
    {
        // Failures are caught and logged, including the unsupported-type exception at the end of
        // the chain, so exceptions raised inside the try do not leave the command.
        try
        {
            await SetBusyAsync();
            if (parameter is TelmeNia.Print3d.SQLite.Calculation3dEnhanced calculation)
            {
                await ShellNavigator.Instance.GoToAsync(nameof(CalculationResultModalPage), new Dictionary<string, object>()
                {
                    { "calculation", calculation }
                }, false);
                // The log line runs only after navigation completes. A navigation failure skips it
                // and goes to the catch.
                EventManager.Instance.LogInfo(new() { Message = $"{AppInfo.Current.Name}: Show calculation: '{calculation}'.", SourceName = $"{nameof(ViewItem)}" });
            }
            else if (parameter is TelmeNia.Print3d.SQLite.Printer3d printer)
            {
                await ShellNavigator.Instance.GoToAsync(nameof(NewPrinterModalPage), new Dictionary<string, object>()
                {
                    { "printer", printer }
                }, false);
                EventManager.Instance.LogInfo(new() { Message = $"{AppInfo.Current.Name}: Show printer: '{printer}'.", SourceName = $"{nameof(ViewItem)}" });
            }
            else if (parameter is TelmeNia.Print3d.SQLite.Material3d material)
            {
                await ShellNavigator.Instance.GoToAsync(nameof(NewMaterialModalPage), new Dictionary<string, object>()
                {
                    { "material", material }
                }, false);
                EventManager.Instance.LogInfo(new() { Message = $"{AppInfo.Current.Name}: Show material: '{material}'.", SourceName = $"{nameof(ViewItem)}" });
            }
            else if (parameter is TelmeNia.Print3d.SQLite.Storage3d storage)
            {
                await ShellNavigator.Instance.GoToAsync(nameof(NewStorageModalPage), new Dictionary<string, object>()
                {
                    { "storage", storage }
                }, false);
                EventManager.Instance.LogInfo(new() { Message = $"{AppInfo.Current.Name}: Show storage: '{storage}'.", SourceName = $"{nameof(ViewItem)}" });
            }
            else if (parameter is IPrint3dServerClient client)
            {
                // A client is passed as JSON text, not as an object. It is wrapped in a
                // one-element list and serialized with the app's source-generated context, so the
                // dashboard page receives text rather than this live instance.
                if (JsonConvertHelper.ToSettingsString(new List<IPrint3dServerClient>() { client }, default, default, AppSourceGenerationContext.Default) is string jsonString)
                {
                    await ShellNavigator.Instance.GoToAsync(nameof(Print3dServerDashboardModalPage), new Dictionary<string, object>()
                {
                    { "client_json", jsonString }
                }, false);
                }
                // If serialization returns null, no page opens, yet this log line still runs.
                EventManager.Instance.LogInfo(new() { Message = $"{AppInfo.Current.Name}: Show client: '{client}'.", SourceName = $"{nameof(ViewItem)}" });
            }
            else
                throw new NotImplementedException($"The parameter type '{parameter?.GetType()}'  hasn't been setup yet!");
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        // This sits after the catch rather than in a finally block, so it runs after success and
        // after a caught exception alike, and the busy indicator is reset either way.
        await SetBusyAsync(false);
    }

    /// <summary>
    /// Deletion is soft. Records are flagged IsDeleted and written back through the matching
    /// DatabaseHandler setter. Print-server clients are instead removed from the JSON list kept in
    /// app settings.
    /// </summary>
    [RelayCommand]
    protected async Task DeleteItem(object parameter)
    {
        try
        {
            await SetBusyAsync();
            // A null parameter takes the same path as demo mode and shows the demo-mode alert
            // instead of an error.
            if (IsDemoModeOn == false && parameter is not null)
            {
                // The supported types are checked before any dialog opens, so an unknown type is
                // logged as an error without prompting. Keep this list in step with the branches
                // in the task and with the name lookup that builds the dialog text.
                if (parameter is not (TelmeNia.Print3d.SQLite.Calculation3dEnhanced
                    or TelmeNia.Print3d.SQLite.Printer3d
                    or TelmeNia.Print3d.SQLite.Calculation3dProfile
                    or TelmeNia.Print3d.SQLite.Material3d
                    or TelmeNia.Print3d.SQLite.Customer3d
                    or TelmeNia.Print3d.SQLite.Storage3d
                    or TelmeNia.Print3d.SQLite.Storage3dLocation
                    or TelmeNia.Print3d.SQLite.Storage3dItem
                    or TelmeNia.Print3d.SQLite.Storage3dTransaction
                    or TelmeNia.Print3d.SQLite.Workstep
                    or TelmeNia.Print3d.SQLite.WorkstepCategory
                    or TelmeNia.Print3d.SQLite.Maintenance3d
                    or TelmeNia.Print3d.SQLite.File3d
                    or TelmeNia.Print3d.SQLite.Item3d
                    or TelmeNia.Print3d.SQLite.HourlyMachineRate
                    or IPrint3dServerClient))
                    throw new NotImplementedException($"The parameter type '{parameter?.GetType()}'  hasn't been setup yet!");
                // The deletion work, the follow-up reload and the dialog text all go to
                // ConfirmTaskHelper. Nothing is passed for the decline case, so declining runs no
                // extra code.
                await ConfirmTaskHelper.ConfirmTaskAsync(
                    dispatcher: Dispatcher,
                    task: async () =>
                    {
                        if (parameter is TelmeNia.Print3d.SQLite.Calculation3dEnhanced calculation)
                        {
                            // Flagging and then saving keeps the row in the database with
                            // IsDeleted set, rather than removing it. The same pattern repeats for
                            // each record type below.
                            calculation.IsDeleted = true;
                            await DatabaseHandler.Instance.SetCalculationAsync(calculation);
                        }
                        else if (parameter is TelmeNia.Print3d.SQLite.Printer3d printer)
                        {
                            printer.IsDeleted = true;
                            await DatabaseHandler.Instance.SetPrinterAsync(printer);
                        }
                        else if (parameter is TelmeNia.Print3d.SQLite.Calculation3dProfile profile)
                        {
                            profile.IsDeleted = true;
                            await DatabaseHandler.Instance.SetProfileAsync(profile);
                        }
                        else if (parameter is TelmeNia.Print3d.SQLite.Material3d material)
                        {
                            material.IsDeleted = true;
                            await DatabaseHandler.Instance.SetMaterialAsync(material);
                        }
                        else if (parameter is TelmeNia.Print3d.SQLite.Customer3d customer)
                        {
                            customer.IsDeleted = true;
                            await DatabaseHandler.Instance.SetCustomerAsync(customer);
                        }
                        else if (parameter is TelmeNia.Print3d.SQLite.Storage3d storage)
                        {
                            storage.IsDeleted = true;
                            await DatabaseHandler.Instance.SetStorageAsync(storage);
                        }
                        else if (parameter is TelmeNia.Print3d.SQLite.Storage3dLocation storageLocation)
                        {
                            storageLocation.IsDeleted = true;
                            await DatabaseHandler.Instance.SetStorageLocationAsync(storageLocation);
                        }
                        else if (parameter is TelmeNia.Print3d.SQLite.Storage3dItem storageItem)
                        {
                            storageItem.IsDeleted = true;
                            await DatabaseHandler.Instance.SetStorageItemAsync(storageItem);
                        }
                        else if (parameter is TelmeNia.Print3d.SQLite.Storage3dTransaction storageTransaction)
                        {
                            storageTransaction.IsDeleted = true;
                            await DatabaseHandler.Instance.SetStorageTransactionAsync(storageTransaction);
                        }
                        else if (parameter is TelmeNia.Print3d.SQLite.Workstep workstep)
                        {
                            workstep.IsDeleted = true;
                            await DatabaseHandler.Instance.SetWorkstepAsync(workstep);
                        }
                        else if (parameter is TelmeNia.Print3d.SQLite.WorkstepCategory workstepCategory)
                        {
                            workstepCategory.IsDeleted = true;
                            await DatabaseHandler.Instance.SetWorkstepCategoryAsync(workstepCategory);
                        }
                        else if (parameter is TelmeNia.Print3d.SQLite.Maintenance3d maintenance)
                        {
                            maintenance.IsDeleted = true;
                            await DatabaseHandler.Instance.SetMaintenanceAsync(maintenance);
                        }
                        else if (parameter is TelmeNia.Print3d.SQLite.File3d file)
                        {
                            file.IsDeleted = true;
                            await DatabaseHandler.Instance.SetFileAsync(file);
                        }
                        else if (parameter is TelmeNia.Print3d.SQLite.Item3d item)
                        {
                            item.IsDeleted = true;
                            // Items and hourly machine rates are saved through the WithChildren
                            // setters. The other record types in this chain use the plain setters.
                            await DatabaseHandler.Instance.SetItemWithChildrenAsync(item);
                        }
                        else if (parameter is TelmeNia.Print3d.SQLite.HourlyMachineRate rate)
                        {
                            rate.IsDeleted = true;
                            await DatabaseHandler.Instance.SetHourlyMachineRateWithChildrenAsync(rate);
                        }
                        else if (parameter is IPrint3dServerClient printClient)
                        {
                            // Clients live only as a JSON string in settings, so removal is a
                            // read, edit and write round trip: deserialize the whole list, remove
                            // the client, then serialize the list back. If serialization yields
                            // null, an empty string is stored.
                            ObservableCollection<IPrint3dServerClient>? clients =
                                JsonConvertHelper.ToObject<ObservableCollection<IPrint3dServerClient>>(
                                SettingsApp.Print3dClients,
                                default,
                                default,
                                AppSourceGenerationContext.Default);
                            // The deserialized list holds new instances, so Remove finds the entry
                            // through the client type's equality, not by reference.
                            clients?.Remove(printClient);
                            SettingsApp.Print3dClients = JsonConvertHelper.ToSettingsString(clients, string.Empty, default, AppSourceGenerationContext.Default) ?? string.Empty;
                            // Only a client that was listening is told to stop. If that leaves no
                            // clients at all, the user is sent to the page for adding a new
                            // server.
                            if (printClient.IsListening)
                            {
                                printClient?.StopListeningAsync();
                                if (!(clients?.Count > 0))
                                    await ShellNavigator.Instance.GoToAsync(nameof(Views.Modals.SettingsPrint3dNewServerModalPage));
                            }
                        }
                    },
                    onConfirmed: async () =>
                    {
                        // Reloads the view model's data, then raises OnDataChanged so subscribers
                        // can refresh.
                        await OnLoadDataAsync();
                        OnDataChanged?.Invoke();
                    },
                    onDeclined: null,
                    title: Strings.DialogDeleteItemHeadline,
                    content: string.Format(Strings.DialogDeleteItemsFormatedContent,
                        (parameter is TelmeNia.Print3d.SQLite.Calculation3dEnhanced calculation) ? calculation.Name :
                        (parameter is TelmeNia.Print3d.SQLite.Printer3d printer) ? printer.Name :
                        (parameter is TelmeNia.Print3d.SQLite.Calculation3dProfile profile) ? profile.Name :
                        (parameter is TelmeNia.Print3d.SQLite.Material3d material) ? material.Name :
                        (parameter is TelmeNia.Print3d.SQLite.Customer3d customer) ? customer.Name :
                        (parameter is TelmeNia.Print3d.SQLite.Storage3d storage) ? storage.Name :
                        (parameter is TelmeNia.Print3d.SQLite.Storage3dLocation storageLocation) ? storageLocation.Location :
                        (parameter is TelmeNia.Print3d.SQLite.Storage3dItem storageItem) ? storageItem.Name :
                        (parameter is TelmeNia.Print3d.SQLite.Storage3dTransaction storageTransaction) ? storageTransaction.DateTime.ToString() :
                        (parameter is TelmeNia.Print3d.SQLite.Workstep workstep) ? workstep.Name :
                        (parameter is TelmeNia.Print3d.SQLite.Maintenance3d maintenance) ? maintenance.Description :
                        (parameter is TelmeNia.Print3d.SQLite.File3d file) ? file.Name :
                        (parameter is TelmeNia.Print3d.SQLite.WorkstepCategory workstepCategory) ? workstepCategory.Name :
                        (parameter is TelmeNia.Print3d.SQLite.Item3d item) ? item.Name :
                        (parameter is TelmeNia.Print3d.SQLite.HourlyMachineRate rate) ? rate.Name :
                        (parameter is IPrint3dServerClient client) ? client.ServerName :
                        string.Empty),
                    affirmativeButton: Strings.Delete,
                    declineButton: Strings.Cancel
                    );
            }
            else
                await ShellNavigator.Instance.DisplayAlertAsync(
                    title: Strings.DialogActionNotAvailableInDemoModeHeadline,
                    message: Strings.DialogActionNotAvailableInDemoModeContent,
                    cancel: Strings.Close);
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false);
    }


    /// <summary>
    /// Only calculations can be renamed. The new name is set on the in-memory object, and no
    /// database call is made here.
    /// </summary>
    [RelayCommand]
    protected async Task RenameItem(object parameter)
    {
        try
        {
            await SetBusyAsync();
            if (parameter is TelmeNia.Print3d.SQLite.Calculation3dEnhanced calculation)
            {
                string result = await ShellNavigator.Instance.DisplayPromptAsync(
                    title: Strings.DialogEnterNameHeadline,
                    message: Strings.DialogEnterNameContent,
                    accept: Strings.Rename,
                    cancel: Strings.Close,
                    placeholder: null,
                    initialValue: null);
                // An empty result or a cancelled prompt (null) leaves the name unchanged.
                // Whitespace-only text is accepted, because only null and empty are rejected.
                if (!string.IsNullOrEmpty(result))
                {
                    calculation.Name = result;
                    // A Reset event is passed straight to the collection-changed handler, because
                    // changing a property of an item does not raise CollectionChanged on the
                    // collection itself. The property-changed call then makes bindings read
                    // Calculations again.
                    Calculations_CollectionChanged(null, new(NotifyCollectionChangedAction.Reset));
                    OnPropertyChanged(nameof(Calculations));
                }
            }
            else
                throw new NotImplementedException($"The parameter type '{parameter?.GetType()}'  hasn't been setup yet!");
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false);
    }

    /// <summary>
    /// A single calculation opens the single-export page. Any enumerable opens the multi-export
    /// page with the calculations it contains. The light-version notice is checked only in the
    /// single-calculation branch.
    /// </summary>
    [RelayCommand]
    protected async Task ExportItem(object parameter)
    {
        try
        {
            await SetBusyAsync();
            await Task.Delay(10);
            if (parameter is TelmeNia.Print3d.SQLite.Calculation3dEnhanced calculation)
            {
                // In the light version the user sees a pro-version notice and no export page
                // opens.
                if (IsLightVersion)
                {
                    await ShellNavigator.Instance.DisplayAlertAsync(
                        title: Strings.ProVersion,
                        message: Strings.FeatureOnlyAvailableInProVersionDots,
                        cancel: Strings.OK);
                }
                else await ShellNavigator.Instance.GoToAsync(nameof(ExportCalculationModalPage), new Dictionary<string, object>()
                {
                    { "calculation", calculation }
                });
            }
            else if (parameter is System.Collections.IEnumerable calculations && calculations.OfType<TelmeNia.Print3d.SQLite.Calculation3dEnhanced>().ToList() is List<TelmeNia.Print3d.SQLite.Calculation3dEnhanced> calculationsList)
            {
                // ToList never returns null, so any enumerable matches this branch. OfType drops
                // elements of other types, so a collection with no calculations still navigates,
                // passing an empty list.
                await ShellNavigator.Instance.GoToAsync(nameof(ExportCalculationsModalPage), new Dictionary<string, object>()
                {
                    { "calculations", calculationsList }
                });
            }
            else
                throw new NotImplementedException($"The parameter type '{parameter?.GetType()}'  hasn't been setup yet!");
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false);
    }

    /// <summary>
    /// A parameter that matches none of the branches is ignored here without an exception, unlike
    /// the other commands, which throw NotImplementedException.
    /// </summary>
    [RelayCommand]
    protected async Task RefreshItem(object parameter)
    {
        try
        {
            await SetBusyAsync();
            if (parameter is IPrint3dServerClient client)
            {
                // Reachability is probed first. Listening starts only for a client that is online
                // and not already listening, so a second refresh does not start it again.
                await client.CheckOnlineAsync(10);
                if (client.IsOnline && !client.IsListening)
                {
                    // When no printer is selected, the first printer reporting online becomes
                    // active. If none is online, ActivePrinter stays null and the refresh and
                    // listening still go ahead.
                    if (client.ActivePrinter is null)
                    {
                        var printers = await client.GetPrintersAsync();
                        client.ActivePrinter = printers.FirstOrDefault(p => p.IsOnline);
                    }
                    await client.RefreshAllAsync();
                    await client.StartListeningAsync(shortPolling: true);
                }
                // These notifications are raised on this view model, under the interface's
                // property names, not on the client object.
                OnPropertyChanged(nameof(IPrint3dServerClient.IsOnline));
                OnPropertyChanged(nameof(IPrint3dServerClient.AuthenticationFailed));
            }
            else if (parameter is MoonrakerClient moonraker)
            {
                // The client-specific branches only check reachability and, when online, API
                // validity. They do not start listening.
                await moonraker.CheckOnlineAsync(10);
                if (moonraker.IsOnline)
                {
                    await moonraker.CheckIfApiIsValidAsync(10);
                }
                OnPropertyChanged(nameof(IPrint3dServerClient.IsOnline));
                OnPropertyChanged(nameof(IPrint3dServerClient.AuthenticationFailed));
            }
            else if (parameter is OctoPrintClient octoPrint)
            {
                await octoPrint.CheckOnlineAsync(10);
                if (octoPrint.IsOnline)
                {
                    await octoPrint.CheckIfApiIsValidAsync(10);
                }
                OnPropertyChanged(nameof(IPrint3dServerClient.IsOnline));
                OnPropertyChanged(nameof(IPrint3dServerClient.AuthenticationFailed));
            }
            else if (parameter is RepetierClient repetier)
            {
                // Repetier is given 10000 where the Moonraker and OctoPrint branches pass 10.
                await repetier.CheckOnlineAsync(10000);
                if (repetier.IsOnline)
                {
                    await repetier.CheckIfApiIsValidAsync(10000);
                }
                OnPropertyChanged(nameof(IPrint3dServerClient.IsOnline));
                OnPropertyChanged(nameof(IPrint3dServerClient.AuthenticationFailed));
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false);
    }

    /// <summary>
    /// Customers are copied as they are, with a fresh Id. Maintenances and worksteps also get a new
    /// name: the text before the first underscore, an underscore, and a count of similar loaded
    /// entries.
    /// </summary>
    [RelayCommand]
    protected async Task DuplicateItem(object parameter)
    {
        try
        {
            await SetBusyAsync();
            bool update = false;
            if (parameter is TelmeNia.Print3d.SQLite.Customer3d customer)
            {
                TelmeNia.Print3d.SQLite.Customer3d duplicate = (TelmeNia.Print3d.SQLite.Customer3d)customer.Clone();
                // A new Guid gives the copy its own Id before it is saved.
                duplicate.Id = Guid.NewGuid();
                await DatabaseHandler.Instance.SetCustomerWithChildrenAsync(duplicate);
                update = true;
            }
            else if (parameter is TelmeNia.Print3d.SQLite.Maintenance3d maintenance)
            {
                // A maintenance counts as similar when its description starts with the part before
                // the first underscore. If Maintenances is null or nothing matches, no copy is
                // made.
                var similarMaintenances = Maintenances?.Where(item => item.Description.StartsWith(maintenance.Description.Split('_')[0]));
                if (similarMaintenances?.Count() > 0)
                {
                    TelmeNia.Print3d.SQLite.Maintenance3d duplicate = (TelmeNia.Print3d.SQLite.Maintenance3d)maintenance.Clone();
                    duplicate.Id = Guid.NewGuid();
                    // Example: with 'Nozzle' and 'Nozzle_1' loaded, duplicating 'Nozzle_1' uses
                    // the prefix 'Nozzle', finds 2 matches and names the copy 'Nozzle_2'. Prefix
                    // matching also counts names such as 'Nozzle cleaning', which raises the
                    // number.
                    duplicate.Description = $"{duplicate.Description.Split('_')[0]}_{similarMaintenances.Count()}";
                    await DatabaseHandler.Instance.SetMaintenanceWithChildrenAsync(duplicate);
                    update = true;
                }
            }
            else if (parameter is TelmeNia.Print3d.SQLite.Workstep workstep)
            {
                // Worksteps follow the same prefix-and-count naming rule, applied to Name instead
                // of Description.
                var similarWorksteps = Worksteps?.Where(item => item.Name.StartsWith(workstep.Name.Split('_')[0]));
                if (similarWorksteps?.Count() > 0)
                {
                    TelmeNia.Print3d.SQLite.Workstep duplicate = (TelmeNia.Print3d.SQLite.Workstep)workstep.Clone();
                    duplicate.Id = Guid.NewGuid();
                    duplicate.Name = $"{duplicate.Name.Split('_')[0]}_{similarWorksteps.Count()}";
                    await DatabaseHandler.Instance.SetWorkstepWithChildrenAsync(duplicate);
                    update = true;
                }
            }
            else
                throw new NotImplementedException($"The parameter type '{parameter?.GetType()}'  hasn't been setup yet!");
            // Data is reloaded and listeners notified only when a copy was saved. An unmatched
            // maintenance or workstep therefore causes no refresh.
            if (update)
            {
                await OnLoadDataAsync();
                OnDataChanged?.Invoke();
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false);
    }

    /// <summary>
    /// Both a storage item parameter and a selected storage location are required. With no location
    /// selected, the item is rejected with the unsupported-type exception, which is only logged.
    /// </summary>
    [RelayCommand]
    protected async Task NewStorageItemTransactions(object parameter)
    {
        try
        {
            await SetBusyAsync();
            await Task.Delay(10);
            if (parameter is TelmeNia.Print3d.SQLite.Storage3dItem storageItem && SelectedStorageLocation is not null)
            {
                // The page receives the item and the currently selected location under the keys
                // "storage-item" and "storage-location".
                await ShellNavigator.Instance.GoToAsync(nameof(NewStorageTransactionModalPage), new Dictionary<string, object>()
                {
                    { "storage-item", storageItem },
                    { "storage-location", SelectedStorageLocation },
                }, false);
            }
            else
                throw new NotImplementedException($"The parameter type '{parameter?.GetType()}'  hasn't been setup yet!");
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false);
    }

    /// <summary>
    /// Any Workstep parameter throws NotSupportedException, which is caught and logged. Other
    /// parameters do nothing, so this command never edits data.
    /// </summary>
    [RelayCommand]
    protected async Task EditWorkstepAmount(object parameter)
    {
        try
        {
            await SetBusyAsync();
            if (parameter is TelmeNia.Print3d.SQLite.Workstep workstep)
                throw new NotSupportedException($"The `Duration` is not supported any more for the `{nameof(TelmeNia.Print3d.SQLite.Workstep)}` type.");
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false);
    }

    [RelayCommand]
    protected async Task EditWorkstepDuration(object parameter)
    {
        try
        {
            await SetBusyAsync();
            if (parameter is TelmeNia.Print3d.SQLite.Workstep workstep)
            {
                // Duration worksteps are rejected with a logged exception and no dialog. Worksteps
                // of any other calculation type get an alert, naming the workstep, saying that
                // editing it is not possible.
                if (workstep.CalculationType == CalculationType.Duration)
                    throw new NotSupportedException($"The `Duration` is not supported any more for the `{nameof(TelmeNia.Print3d.SQLite.Workstep)}` type.");
                // No edit happens in either case. Parameters that are not worksteps skip both
                // steps without an error.
                await ShellNavigator.Instance.DisplayAlertAsync(
                    title: Strings.DialogEditSelectedWorkstepNotPossibleHeadline,
                    message: string.Format(Strings.DialogEditSelectedWorkstepNotPossibleFormatedContent, workstep.Name),
                    cancel: Strings.Close);
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false);
    }
    #endregion Commands
}
