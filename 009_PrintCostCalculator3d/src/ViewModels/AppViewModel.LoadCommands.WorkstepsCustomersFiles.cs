/*
 * Loads six kinds of records (worksteps, workstep categories, hourly machine rates, customers,
 * files and print infos) from the SQLite database handler into the shared AppData singleton and
 * into the view model's bindable collections. Each loader follows the same sequence. It returns
 * early if its own loading flag is set, raises busy state and the shared load counter on the
 * dispatcher, and fetches the records with children from DatabaseHandler. It then publishes the
 * results and restores the previous selection on the dispatcher. Failures are logged through
 * EventManager rather than rethrown, and busy state is released at the end whether or not the
 * fetch succeeded. The loaders guard only against re-entering themselves, so several can run at
 * once while the counter tracks how many are in flight.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.EventLogger;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Singleton;
using System.Linq;
using DispatchManager = TelmeNia.Shared.Core.Dispatch.DispatchManager;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class AppViewModel : BaseViewModel, IQueryAttributable
    {
        #region Methods

        #region Workstep
        /// <summary>
        /// The RelayCommand attribute makes the toolkit generate a LoadWorkstepsFromDatabaseCommand
        /// for binding, with this method as the command body.
        /// </summary>
        [RelayCommand]
        protected async Task LoadWorkstepsFromDatabase()
        {
            try
            {
                // This guards against overlapping runs of this loader only, since each of the
                // other loaders checks its own flag. Returning here also skips the trailing
                // dispatch, so a rejected call neither raises nor lowers the counter.
                if (IsLoadingWorksteps)
                {
                    return;
                }
                // Busy state is set on the dispatcher and awaited, so the flag and counter are in
                // place before the database call starts. The counter is shared by all six loaders:
                // two loads running at once raise it to 2, and it returns to 0 only after both
                // have finished.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy(true);
                    IsLoadingDataCounter++;
                    IsLoadingWorksteps = true;
                });
                EventManager.Instance.LogInfo(new AppInfoEvent
                {
                    Message = $"{AppInfo.Current.Name}: Worksteps loading from database started at {System.DateTime.Now}",
                    SourceName = nameof(LoadWorkstepsFromDatabase)
                });
                // This call runs off the dispatcher. If it throws, the outer catch logs the error
                // and the method skips straight to releasing busy state, leaving AppData and the
                // bound collection as they were.
                var worksteps = await DatabaseHandler.Instance.GetWorkstepsWithChildrenAsync();
                // The inner try separates failures while publishing results from failures while
                // fetching them; both kinds are only logged.
                try
                {
                    // All view-model and AppData writes happen in one awaited dispatcher callback,
                    // so the completion log below reads the already updated Worksteps.
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        // IsLoading is raised only around the replacement of the collection and
                        // the selection, and it is lowered at the end of the same callback.
                        IsLoading = true;
                        // AppData receives the fetched list itself, while the bound property gets
                        // a new collection spread from it.
                        AppData.Worksteps = worksteps;
                        // Every loader stamps LastRefresh, so it holds the time of whichever load
                        // most recently published its results.
                        AppData.LastRefresh = System.DateTime.Now;
                        Worksteps = [.. worksteps];
                        // Selection is restored only when AppData already has a current workstep.
                        // Otherwise SelectedWorkstep is left untouched and may still point at an
                        // item from the previous list.
                        if (AppData.Workstep is not null)
                        {
                            // Matching is by Id because the reload yields new instances. For
                            // example, with current Id 7 and reloaded Ids 3, 7 and 9, the new item
                            // with Id 7 is selected. If Id 7 is gone, the first item (Id 3) is
                            // chosen, and an empty list gives null.
                            SelectedWorkstep = Worksteps.FirstOrDefault(d => d?.Id == AppData.Workstep?.Id) ?? Worksteps.FirstOrDefault();
                        }
                        IsLoading = false;
                    });
                    EventManager.Instance.LogInfo(new AppInfoEvent
                    {
                        Message = $"{AppInfo.Current.Name}: Worksteps loaded from database. Found worksteps was {Worksteps.Count}.",
                        SourceName = nameof(LoadWorkstepsFromDatabase)
                    });
                }
                catch (Exception ex)
                {
                    EventManager.Instance.LogError(ex);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // This runs after both the success and the failure paths. Unlike the earlier
            // dispatcher calls it is not awaited. It clears busy state, lowers the shared counter
            // and reopens this loader for its next call.
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsLoadingDataCounter--;
                IsLoadingWorksteps = false;
            });
        }
        #endregion

        #region WorkstepCategory
        /// <summary>
        /// This follows the same sequence as the workstep loader, applied to workstep categories
        /// and their IsLoadingWorkstepCategories flag.
        /// </summary>
        [RelayCommand]
        protected async Task LoadWorkstepCategoriesFromDatabase()
        {
            try
            {
                if (IsLoadingWorkstepCategories)
                {
                    return;
                }
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy(true);
                    IsLoadingDataCounter++;
                    IsLoadingWorkstepCategories = true;
                });
                EventManager.Instance.LogInfo(new AppInfoEvent
                {
                    Message = $"{AppInfo.Current.Name}: Workstep categories loading from database started at {System.DateTime.Now}",
                    SourceName = nameof(LoadWorkstepCategoriesFromDatabase)
                });
                // If this fetch fails, the outer catch handles it and both WorkstepCategories and
                // AppData.WorkstepCategories keep their previous contents.
                var workstepCategories = await DatabaseHandler.Instance.GetWorkstepCategoriesWithChildrenAsync();
                try
                {
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        IsLoading = true;
                        AppData.WorkstepCategories = workstepCategories;
                        AppData.LastRefresh = System.DateTime.Now;
                        WorkstepCategories = [.. workstepCategories];
                        if (AppData.WorkstepCategory is not null)
                        {
                            // This keeps the current category selected across a reload by matching
                            // Id. It falls back to the first category, or to null when none were
                            // loaded.
                            SelectedWorkstepCategory = WorkstepCategories.FirstOrDefault(d => d?.Id == AppData.WorkstepCategory?.Id) ?? WorkstepCategories.FirstOrDefault();
                        }
                        IsLoading = false;
                    });
                    EventManager.Instance.LogInfo(new AppInfoEvent
                    {
                        Message = $"{AppInfo.Current.Name}: Workstep categories loaded from database. Found workstep categories was {WorkstepCategories.Count}.",
                        SourceName = nameof(LoadWorkstepCategoriesFromDatabase)
                    });
                }
                catch (Exception ex)
                {
                    EventManager.Instance.LogError(ex);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsLoadingDataCounter--;
                IsLoadingWorkstepCategories = false;
            });
        }
        #endregion

        #region HourlyMachineRate
        /// <summary>
        /// This is the same load-and-publish sequence for hourly machine rates, guarded by
        /// IsLoadingHourlyMachineRates.
        /// </summary>
        [RelayCommand]
        protected async Task LoadHourlyMachineRatesFromDatabase()
        {
            try
            {
                if (IsLoadingHourlyMachineRates)
                {
                    return;
                }
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy(true);
                    IsLoadingDataCounter++;
                    IsLoadingHourlyMachineRates = true;
                });
                EventManager.Instance.LogInfo(new AppInfoEvent
                {
                    Message = $"{AppInfo.Current.Name}: Hourly machine rates loading from database started at {System.DateTime.Now}",
                    SourceName = nameof(LoadHourlyMachineRatesFromDatabase)
                });
                var hourlyMachineRates = await DatabaseHandler.Instance.GetHourlyMachineRatesWithChildrenAsync();
                try
                {
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        IsLoading = true;
                        AppData.HourlyMachineRates = hourlyMachineRates;
                        AppData.LastRefresh = System.DateTime.Now;
                        HourlyMachineRates = [.. hourlyMachineRates];
                        if (AppData.HourlyMachineRate is not null)
                        {
                            // A rate whose Id no longer exists after the reload is replaced by the
                            // first loaded rate rather than left pointing at the old instance.
                            SelectedHourlyMachineRate = HourlyMachineRates.FirstOrDefault(d => d?.Id == AppData.HourlyMachineRate?.Id) ?? HourlyMachineRates.FirstOrDefault();
                        }
                        IsLoading = false;
                    });
                    EventManager.Instance.LogInfo(new AppInfoEvent
                    {
                        Message = $"{AppInfo.Current.Name}: Hourly machine rates loaded from database. Found hourly machine rates was {HourlyMachineRates.Count}.",
                        SourceName = nameof(LoadHourlyMachineRatesFromDatabase)
                    });
                }
                catch (Exception ex)
                {
                    EventManager.Instance.LogError(ex);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsLoadingDataCounter--;
                IsLoadingHourlyMachineRates = false;
            });
        }
        #endregion

        #region Customer3d
        /// <summary>
        /// This is the same sequence for customers. Its completion log reads Customers.Count after
        /// the dispatcher callback has replaced the collection.
        /// </summary>
        [RelayCommand]
        protected async Task LoadCustomersFromDatabase()
        {
            try
            {
                if (IsLoadingCustomers)
                {
                    return;
                }
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy(true);
                    IsLoadingDataCounter++;
                    IsLoadingCustomers = true;
                });
                EventManager.Instance.LogInfo(new AppInfoEvent
                {
                    Message = $"{AppInfo.Current.Name}: Customers loading from database started at {System.DateTime.Now}",
                    SourceName = nameof(LoadCustomersFromDatabase)
                });
                var customers = await DatabaseHandler.Instance.GetCustomersWithChildrenAsync();
                try
                {
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        IsLoading = true;
                        AppData.Customers = customers;
                        AppData.LastRefresh = System.DateTime.Now;
                        Customers = [.. customers];
                        if (AppData.Customer is not null)
                        {
                            // The selected customer is re-pointed to the reloaded instance with
                            // the same Id, falling back to the first customer, or to null on an
                            // empty result.
                            SelectedCustomer = Customers.FirstOrDefault(d => d?.Id == AppData.Customer?.Id) ?? Customers.FirstOrDefault();
                        }
                        IsLoading = false;
                    });
                    EventManager.Instance.LogInfo(new AppInfoEvent
                    {
                        Message = $"{AppInfo.Current.Name}: Customers loaded from database. Found storages was {Customers.Count}.",
                        SourceName = nameof(LoadCustomersFromDatabase)
                    });
                }
                catch (Exception ex)
                {
                    EventManager.Instance.LogError(ex);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsLoadingDataCounter--;
                IsLoadingCustomers = false;
            });
        }
        #endregion

        #region File3d
        /// <summary>
        /// This is the same sequence for files, guarded by IsLoadingFiles, which is cleared only by
        /// the trailing dispatch.
        /// </summary>
        [RelayCommand]
        protected async Task LoadFilesFromDatabase()
        {
            try
            {
                if (IsLoadingFiles)
                {
                    return;
                }
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy(true);
                    IsLoadingDataCounter++;
                    IsLoadingFiles= true;
                });
                EventManager.Instance.LogInfo(new AppInfoEvent
                {
                    Message = $"{AppInfo.Current.Name}: Files loading from database started at {System.DateTime.Now}",
                    SourceName = nameof(LoadFilesFromDatabase)
                });
                var files = await DatabaseHandler.Instance.GetFilesWithChildrenAsync();
                try
                {
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        IsLoading = true;
                        AppData.Files = files;
                        AppData.LastRefresh = System.DateTime.Now;
                        Files = [.. files];
                        if (AppData.File is not null)
                        {
                            // If AppData has no current file, SelectedFile is not touched by this
                            // reload.
                            SelectedFile = Files.FirstOrDefault(d => d?.Id == AppData.File?.Id) ?? Files.FirstOrDefault();
                        }
                        IsLoading = false;
                    });
                    EventManager.Instance.LogInfo(new AppInfoEvent
                    {
                        Message = $"{AppInfo.Current.Name}: Files loaded from database. Found files was {Files.Count}.",
                        SourceName = nameof(LoadFilesFromDatabase)
                    });
                }
                catch (Exception ex)
                {
                    EventManager.Instance.LogError(ex);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsLoadingDataCounter--;
                IsLoadingFiles = false;
            });
        }
        #endregion

        #region Print3dInfo
        /// <summary>
        /// This is the same sequence for print infos, each fetched with its children.
        /// </summary>
        [RelayCommand]
        protected async Task LoadPrintInfosFromDatabase()
        {
            try
            {
                if (IsLoadingPrintInfos)
                {
                    return;
                }
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy(true);
                    IsLoadingDataCounter++;
                    IsLoadingPrintInfos = true;
                });
                EventManager.Instance.LogInfo(new AppInfoEvent
                {
                    Message = $"{AppInfo.Current.Name}: Print infos loading from database started at {System.DateTime.Now}",
                    SourceName = nameof(LoadPrintInfosFromDatabase)
                });
                var printInfos = await DatabaseHandler.Instance.GetPrintInfosWithChildrenAsync();
                try
                {
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        IsLoading = true;
                        AppData.PrintInfos = printInfos;
                        AppData.LastRefresh = System.DateTime.Now;
                        PrintInfos = [.. printInfos];
                        if (AppData.PrintInfo is not null)
                        {
                            // The print info selection is restored by Id, with the first loaded
                            // entry, or null, as fallback.
                            SelectedPrintInfo = PrintInfos.FirstOrDefault(d => d?.Id == AppData.PrintInfo?.Id) ?? PrintInfos.FirstOrDefault();
                        }
                        IsLoading = false;
                    });
                    EventManager.Instance.LogInfo(new AppInfoEvent
                    {
                        Message = $"{AppInfo.Current.Name}: Print infos loaded from database. Found print infos was {PrintInfos.Count}.",
                        SourceName = nameof(LoadPrintInfosFromDatabase)
                    });
                }
                catch (Exception ex)
                {
                    EventManager.Instance.LogError(ex);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // This releases the counter increment made when the load started, so each started
            // print info load lowers it exactly once.
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsLoadingDataCounter--;
                IsLoadingPrintInfos = false;
            });
        }
        #endregion

        #endregion
    }
}
