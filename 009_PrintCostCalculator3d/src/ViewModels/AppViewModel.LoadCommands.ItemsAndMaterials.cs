/*
 * Loads six kinds of records from the database into the view model, one command per kind, each
 * following the same sequence. A command first checks its own per-kind loading flag and returns at
 * once if that flag is set. Otherwise it raises busy state, increments the shared load counter and
 * sets its flag on the dispatcher, then awaits the database fetch. A second dispatched step stores
 * the result in AppData, stamps AppData.LastRefresh, rebuilds the bound collection and, for all
 * kinds but material types, restores the remembered selection by Id. Exceptions are logged, and
 * every call that got past the guard ends with a dispatched step that clears busy state,
 * decrements the counter and resets its flag.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.EventLogger;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Singleton;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels;
public partial class AppViewModel : BaseViewModel
{
    #region Commands
    /// <summary>
    /// The toolkit generates a LoadItemsFromDatabaseCommand property from this method; the other
    /// commands below get their command properties the same way.
    /// </summary>
    [RelayCommand]
    protected async Task LoadItemsFromDatabase()
    {
        try
        {
            // The guard returns before anything is incremented, and because the return leaves the
            // whole method it also skips the cleanup at the end, so the counter stays balanced for
            // the load already running.
            if (IsLoadingItems) return;
            // Busy state, counter and flag are set through the dispatcher and awaited, so they are
            // in place before the database fetch begins.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(true);
                // Pairs with the decrement in the final cleanup; the counter reflects how many
                // loads of any kind are currently in progress.
                IsLoadingDataCounter++;
                IsLoadingItems = true;
            }, false);
            EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Items loading from database started at {DateTime.Now}", SourceName = nameof(LoadItemsFromDatabase) });
            // The fetch runs outside the dispatched steps; if it throws, the outer catch logs it
            // and AppData and Items keep their previous contents.
            var items = await DatabaseHandler.Instance.GetItemsWithChildrenAsync();
            // This inner try covers only the dispatched update, so a failure while filling the
            // collection is logged apart from a failed fetch.
            try
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // IsLoading is raised only for the span of this dispatched update, separate
                    // from the per-kind flag and the shared counter.
                    IsLoading = true;
                    // AppData receives the same list instance that fills the new collection, and
                    // LastRefresh is stamped by whichever command finished last.
                    AppData.Items = items;
                    AppData.LastRefresh = DateTime.Now;
                    // A fresh collection is filled and only then assigned, so the item-by-item
                    // adds happen before anything bound to Items can be subscribed to it.
                    ObservableCollection<Item3d> model = [];
                    foreach (Item3d item in items)
                    {
                        model.Add(item);
                    }
                    Items = model;
                    // Selection is restored only when AppData remembers an item; otherwise
                    // SelectedItem is left unchanged and may still refer to an object from the
                    // previous list.
                    if (AppData.Item is not null)
                    {
                        // Matching is by Id with a fallback to the first entry: with a remembered
                        // Id 7 and reloaded Ids 3 and 5, the item with Id 3 is selected; an empty
                        // list gives null.
                        SelectedItem = Items.FirstOrDefault(d => d?.Id == AppData.Item?.Id) ?? Items.FirstOrDefault();
                    }
                    IsLoading = false;
                    EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Items loaded from database. Found materials was {Items.Count}.", SourceName = nameof(LoadItemsFromDatabase) });
                }, false);
            }
            catch (Exception exc1)
            {
                // Catch the exception for each task, so they do not crash the entire process.
                EventManager.Instance.LogError(exc1);
            }
        }
        catch (Exception exc)
        {
            // Catch the exception for each task, so they do not crash the entire process.
            EventManager.Instance.LogError(exc);
        }
        // Reached after success or after either catch, so every load that set its flag also clears
        // it here; this final dispatch is not awaited.
        DispatchManager.Instance.Dispatch(() =>
        {
            SetBusy(false);
            IsLoadingDataCounter--;
            IsLoadingItems = false;
        }, false);
    }

    /// <summary>
    /// Same sequence as the items command, except that the selection restore walks three levels:
    /// storage, location and stored item.
    /// </summary>
    [RelayCommand]
    protected async Task LoadStoragesFromDatabase()
    {
        try
        {
            if (IsLoadingStorages) return;
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(true);
                IsLoadingDataCounter++;
                IsLoadingStorages = true;
            }, false);
            EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Storages loading from database started at {DateTime.Now}", SourceName = nameof(LoadStoragesFromDatabase) });
            var storages = await DatabaseHandler.Instance.GetStoragesWithChildrenAsync();
            try
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    IsLoading = true;
                    AppData.Storages = storages;
                    AppData.LastRefresh = DateTime.Now;
                    ObservableCollection<Storage3d> model = [];
                    foreach (Storage3d item in storages)
                    {
                        model.Add(item);
                    }
                    Storages = model;
                    if (AppData.Storage is not null)
                    {
                        // The storage itself falls back to the first entry when the remembered Id
                        // is gone, just as items do.
                        SelectedStorage = Storages.FirstOrDefault(d => d?.Id == AppData.Storage?.Id) ?? Storages.FirstOrDefault();
                        // Each deeper level is tried only if the level above was found and AppData
                        // remembers a value for it; when AppData has no remembered location,
                        // SelectedStorageLocation is left as it was.
                        if (SelectedStorage is not null && AppData.StorageLocation is not null)
                        {
                            // Location and stored item are matched by Id only, with no fallback,
                            // so a vanished location or item leaves that selection null and stops
                            // the walk there.
                            SelectedStorageLocation = SelectedStorage.Locations.FirstOrDefault(d => d?.Id == AppData.StorageLocation?.Id);
                            if (SelectedStorageLocation is not null && AppData.StorageItem is not null)
                            {
                                SelectedStorageItem = SelectedStorageLocation.Items.FirstOrDefault(d => d?.Id == AppData.StorageItem?.Id);
                            }
                        }
                    }
                    IsLoading = false;
                    EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Storages loaded from database. Found materials was {Storages.Count}.", SourceName = nameof(LoadStoragesFromDatabase) });
                }, false);
            }
            catch (Exception exc1)
            {
                // Catch the exception for each task, so they do not crash the entire process.
                EventManager.Instance.LogError(exc1);
            }
        }
        catch (Exception exc)
        {
            // Catch the exception for each task, so they do not crash the entire process.
            EventManager.Instance.LogError(exc);
        }
        // Cleanup runs on both the success and the logged-failure paths, resetting
        // IsLoadingStorages so the command can be run again.
        DispatchManager.Instance.Dispatch(() =>
        {
            SetBusy(false);
            IsLoadingDataCounter--;
            IsLoadingStorages = false;
        }, false);
    }

    /// <summary>
    /// Same sequence for procedure additions, with the items-style selection restore that falls
    /// back to the first entry.
    /// </summary>
    [RelayCommand]
    protected async Task LoadProcedureAdditionsFromDatabase()
    {
        try
        {
            if (IsLoadingProcedureAdditions) return;
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(true);
                IsLoadingDataCounter++;
                IsLoadingProcedureAdditions = true;
            }, false);
            EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Procedure additions loading from database started at {DateTime.Now}", SourceName = nameof(LoadProcedureAdditionsFromDatabase) });
            // If this fetch throws, ProcedureAdditions and AppData.ProcedureAdditions keep their
            // earlier contents.
            var procedureAdditions = await DatabaseHandler.Instance.GetProcedureAdditionsWithChildrenAsync();
            try
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    IsLoading = true;
                    AppData.ProcedureAdditions = procedureAdditions;
                    AppData.LastRefresh = DateTime.Now;
                    ObservableCollection<ProcedureAddition> model = [];
                    foreach (ProcedureAddition item in procedureAdditions)
                    {
                        model.Add(item);
                    }
                    ProcedureAdditions = model;
                    // Without a remembered procedure addition, SelectedProcedureAddition keeps
                    // whatever value it had before the reload.
                    if (AppData.ProcedureAddition is not null)
                    {
                        SelectedProcedureAddition = ProcedureAdditions.FirstOrDefault(d => d?.Id == AppData.ProcedureAddition?.Id) ?? ProcedureAdditions.FirstOrDefault();
                    }
                    IsLoading = false;
                    EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Procedure additions loaded from database. Found materials was {ProcedureAdditions.Count}.", SourceName = nameof(LoadProcedureAdditionsFromDatabase) });
                }, false);
            }
            catch (Exception exc1)
            {
                // Catch the exception for each task, so they do not crash the entire process.
                EventManager.Instance.LogError(exc1);
            }
        }
        catch (Exception exc)
        {
            // Catch the exception for each task, so they do not crash the entire process.
            EventManager.Instance.LogError(exc);
        }
        // Balances the increment made after the guard; skipped only when the guard returned early.
        DispatchManager.Instance.Dispatch(() =>
        {
            SetBusy(false);
            IsLoadingDataCounter--;
            IsLoadingProcedureAdditions = false;
        }, false);
    }

    /// <summary>
    /// Same sequence for procedure calculation parameters, storing them in AppData and restoring
    /// the selection by Id with a fallback to the first entry.
    /// </summary>
    [RelayCommand]
    protected async Task LoadProcedureCalculationParametersFromDatabase()
    {
        try
        {
            if (IsLoadingProcedureCalculationParameters) return;
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(true);
                IsLoadingDataCounter++;
                IsLoadingProcedureCalculationParameters = true;
            }, false);
            EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Procedure calculation parameters loading from database started at {DateTime.Now}", SourceName = nameof(LoadProcedureCalculationParametersFromDatabase) });
            var procedureParameters = await DatabaseHandler.Instance.GetCalculationProcedureParametersWithChildrenAsync();
            try
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    IsLoading = true;
                    AppData.ProcedureCalculationParameters = procedureParameters;
                    AppData.LastRefresh = DateTime.Now;
                    ObservableCollection<ProcedureCalculationParameter> model = [];
                    foreach (ProcedureCalculationParameter item in procedureParameters)
                    {
                        model.Add(item);
                    }
                    ProcedureCalculationParameters = model;
                    if (AppData.ProcedureCalculationParameter is not null)
                    {
                        // An empty reload sets the selection to null here, because both the Id
                        // match and the fallback find nothing.
                        SelectedProcedureCalculationParameter = ProcedureCalculationParameters.FirstOrDefault(d => d?.Id == AppData.ProcedureCalculationParameter?.Id) ?? ProcedureCalculationParameters.FirstOrDefault();
                    }
                    IsLoading = false;
                    EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Procedure calculation parameters loaded from database. Found materials was {ProcedureCalculationParameters.Count}.", SourceName = nameof(LoadProcedureCalculationParametersFromDatabase) });
                }, false);
            }
            catch (Exception exc1)
            {
                // Catch the exception for each task, so they do not crash the entire process.
                EventManager.Instance.LogError(exc1);
            }
        }
        catch (Exception exc)
        {
            // Catch the exception for each task, so they do not crash the entire process.
            EventManager.Instance.LogError(exc);
        }
        // Clears the busy state and flag whether or not the fetch and update succeeded.
        DispatchManager.Instance.Dispatch(() =>
        {
            SetBusy(false);
            IsLoadingDataCounter--;
            IsLoadingProcedureCalculationParameters = false;
        }, false);
    }

    /// <summary>
    /// Same sequence for materials, with the items-style selection restore.
    /// </summary>
    [RelayCommand]
    protected async Task LoadMaterialsFromDatabase()
    {
        try
        {
            if (IsLoadingMaterials) return;
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(true);
                IsLoadingDataCounter++;
                IsLoadingMaterials = true;
            }, false);
            EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Materials loading from database started at {DateTime.Now}", SourceName = nameof(LoadMaterialsFromDatabase) });
            // Failures from this fetch reach the outer catch and leave Materials unchanged.
            var materials = await DatabaseHandler.Instance.GetMaterialsWithChildrenAsync();
            try
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    IsLoading = true;
                    AppData.Materials = materials;
                    AppData.LastRefresh = DateTime.Now;
                    ObservableCollection<Material3d> model = [];
                    foreach (Material3d item in materials)
                    {
                        model.Add(item);
                    }
                    Materials = model;
                    if (AppData.Material is not null)
                    {
                        // With remembered Id 4 and reloaded Ids 2, 4 and 9, the material with Id 4
                        // is selected; if Id 4 were missing, the one with Id 2 would be.
                        SelectedMaterial = Materials.FirstOrDefault(d => d?.Id == AppData.Material?.Id) ?? Materials.FirstOrDefault();
                    }
                    IsLoading = false;
                    EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Materials loaded from database. Found materials was {Materials.Count}.", SourceName = nameof(LoadMaterialsFromDatabase) });
                }, false);
            }
            catch (Exception exc1)
            {
                // Catch the exception for each task, so they do not crash the entire process.
                EventManager.Instance.LogError(exc1);
            }
        }
        catch (Exception exc)
        {
            // Catch the exception for each task, so they do not crash the entire process.
            EventManager.Instance.LogError(exc);
        }
        // Reached on every path after the guard, so IsLoadingMaterials never stays set after a
        // failed load.
        DispatchManager.Instance.Dispatch(() =>
        {
            SetBusy(false);
            IsLoadingDataCounter--;
            IsLoadingMaterials = false;
        }, false);
    }

    /// <summary>
    /// Same sequence for material types, but no selected material type is restored, and the
    /// completion message is logged after the dispatched update instead of inside it.
    /// </summary>
    [RelayCommand]
    protected async Task LoadMaterialTypesFromDatabase()
    {
        try
        {
            if (IsLoadingMaterialTypes) return;
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(true);
                IsLoadingDataCounter++;
                IsLoadingMaterialTypes = true;
            }, false);
            EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Material types loading from database started at {DateTime.Now}", SourceName = nameof(LoadMaterialTypesFromDatabase) });
            var materialTypes = await DatabaseHandler.Instance.GetMaterialTypesWithChildrenAsync();
            try
            {
                // Only the collection swap and the IsLoading bracket run on the dispatcher here.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    IsLoading = true;
                    AppData.MaterialTypes = materialTypes;
                    AppData.LastRefresh = DateTime.Now;
                    ObservableCollection<Material3dType> model = [];
                    foreach (Material3dType item in materialTypes)
                    {
                        model.Add(item);
                    }
                    MaterialTypes = model;
                    _ = AppData.MaterialType;
                    IsLoading = false;
                }, false);
                // Runs only after the awaited update has returned, so MaterialTypes.Count reflects
                // the newly assigned collection; an exception from that update skips this line and
                // goes to the inner catch.
                EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Material types loaded from database. Found materials types was {MaterialTypes.Count}.", SourceName = nameof(LoadMaterialTypesFromDatabase) });
            }
            catch (Exception exc1)
            {
                // Catch the exception for each task, so they do not crash the entire process.
                EventManager.Instance.LogError(exc1);
            }
        }
        catch (Exception exc)
        {
            // Catch the exception for each task, so they do not crash the entire process.
            EventManager.Instance.LogError(exc);
        }

        // As in the other commands, this cleanup is skipped only when the guard at the start
        // returned.
        DispatchManager.Instance.Dispatch(() =>
        {
            SetBusy(false);
            IsLoadingDataCounter--;
            IsLoadingMaterialTypes = false;
        }, false);
    }

    #endregion
}
