/*
 * Handles barcode scans on Windows and delete requests for the app's stored entities, and loads
 * the app settings. Each scan command checks the scanned number against the current selection's
 * BaseNumberUI..BaseNumberUIMax range. It then reads the whole cached list for that entity type
 * from DatabaseHandler on a pool thread. On the main thread it replaces the matching collection in
 * Singleton.AppData and re-selects the item whose Id equals the current selection through its
 * SetCurrent...Async method. Each delete command finds the entity by Id in the in-memory
 * collection, deletes it through DatabaseHandler, reloads the collection for some types and writes
 * an info event; failures anywhere go to LogEventAsync instead of propagating.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using TelmeNia;
using TelmeNia.API.Firebase;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.Core.Utilities;
using TelmeNia.Core.Reporting;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Print3d.SQLite.Services;
using TelmeNia.Shared.Core.EventLogger;
using TelmeNia.Shared.Core.Localization;
using TelmeNia.Shared.Core.Utilities;
using TelmeNia.Shared.Maui;
using TelmeNia.Shared.Maui.Events;
using TelmeNia.Shared.Maui.Services;
using TelmeNia.Shared.Maui.Storage;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrintCostCalculator3d.Events;
using PrintCostCalculator3d.Extensions;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Plugins.FirebaseAuthService;
using PrintCostCalculator3d.Plugins.InAppbilling;
using PrintCostCalculator3d.Services;
using PrintCostCalculator3d.SourceGeneration;
using PrintCostCalculator3d.ViewModels.Events;
using PrintCostCalculator3d.Views.Controls;
using PrintCostCalculator3d.Views.FileProcessing;
using PrintCostCalculator3d.Views.Printer3d;
using SevDeskSharpApi.Models;
using SharedMauiCoreLibrary;
using SharedMauiCoreLibrary.Events;
using SharedMauiXamlStylesLibrary.Syncfusion.Core.Models;
using Syncfusion.Maui.Charts;
using Plugin.InAppBilling;
using Windows.Media.Playlists;

namespace PrintCostCalculator3d.ViewModels;

public partial class AppViewModel : BaseViewModel, IQueryAttributable
{
    #region Commands
    /// <summary>
    /// Exposed as a generated relay command, and refreshes the calculation list and the current
    /// calculation when a scan lands inside the range. The scanned number only gates the work. The
    /// item picked afterwards is found by the Id of the calculation that is already selected, not
    /// by the scanned value. The same calculation is therefore re-selected from freshly cached
    /// data, with EMC values carried over and a change notification raised at the end.
    /// </summary>
    [RelayCommand]
    public async Task WindowsCalculationBarcodeScanned(WindowsBarcodeResult? result)
    {
        // Failures before the main-thread hand-off, including database errors rethrown by the
        // awaited task, end up in the catch below and are logged instead of reaching the command's
        // caller.
        try
        {
            // Null input ends the command quietly, without a log entry.
            if (result == null)
                return;

            // Cheap bounds gate (avoids spinning up a Task per spurious UI event).
            double uiMin = Singleton.AppData.Calculation?.BaseNumberUI ?? 0;
            // With no current calculation both bounds fall back to 0, so only a scanned value of
            // exactly 0 gets past the gate.
            double uiMax = Singleton.AppData.Calculation?.BaseNumberUIMax ?? 0;
            // Both bounds are inclusive. With BaseNumberUI 1000 and BaseNumberUIMax 1999, a value
            // of 1999 proceeds and 2000 returns early.
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            // Off the UI thread; hop back for EMC-assignment side effects and event args.
            Task<(List<Calculation3dEnhanced> AllItems, Calculation3dEnhanced? Match)> qTask = Task.Run(async () =>
            {
                // Runs on a thread-pool thread through Task.Run. A null from the cached query
                // becomes an empty list, so the steps after it always have a list to work with.
                IList<Calculation3dEnhanced> all = await DatabaseHandler.Instance.GetAllCalculationsEnhancedCachedAsync()
                    ?? new List<Calculation3dEnhanced>();
                // Reads Singleton.AppData.Calculation from the pool thread at query time. Match is
                // null when nothing in the list carries that Id, and also when no calculation is
                // selected, because a non-null item Id never equals a null Id.
                Calculation3dEnhanced? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.Calculation?.Id);
                // ToList builds a List from the returned IList so it fits the declared tuple type.
                // The cast names the fields AllItems and Match for the code after the await.
                return ((List<Calculation3dEnhanced> AllItems, Calculation3dEnhanced? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<Calculation3dEnhanced> AllItems, Calculation3dEnhanced? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            // ConfigureAwait(false) above lets execution continue on a pool thread, so the
            // collection swap and the selection are posted to the main thread, where bound
            // collections must change. BeginInvokeOnMainThread only queues the delegate: the
            // command's Task completes before the delegate runs, and exceptions thrown inside it
            // do not reach the catch below.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Before the selection changes, the EMC of the current calculation's item workstep
                // is copied onto the matching object's item workstep. A null anywhere along either
                // chain skips the copy.
                data.Match?.Item?.Workstep?.AssignEMC(PrintCostCalculator3d.Models.Singleton.AppData.Calculation?.Item?.Workstep?.EMC);
                // The same item-workstep EMC is copied onto that workstep's category on the
                // matching object.
                data.Match?.Item?.Workstep?.WorkstepCategory?.AssignEMC(PrintCostCalculator3d.Models.Singleton.AppData.Calculation?.Item?.Workstep?.EMC);
                // Same transfer for the workstep attached directly to the calculation. All four
                // copies read from Singleton.AppData.Calculation as it stands, so they must run
                // before SetCurrentCalculationAsync below.
                data.Match?.Workstep?.AssignEMC(PrintCostCalculator3d.Models.Singleton.AppData.Calculation?.Workstep?.EMC);
                // The category of that directly attached workstep receives the same EMC as its
                // workstep.
                data.Match?.Workstep?.WorkstepCategory?.AssignEMC(PrintCostCalculator3d.Models.Singleton.AppData.Calculation?.Workstep?.EMC);
                // The calculation collection is replaced wholesale with a new ObservableCollection
                // built from the fetched list, which also includes Match.
                PrintCostCalculator3d.Models.Singleton.AppData.Calculations = data.AllItems!.ToObservableCollection();
                // Match is passed as is, even when the lookup found nothing. ConfigureAwait(true)
                // keeps the next line on the main thread.
                await this.SetCurrentCalculationAsync(data.Match!).ConfigureAwait(true);
                // Raised after the selection call, so it reports the Id of
                // Singleton.AppData.Calculation as it stands once that call has completed.
                this.OnCalculationChangedRequest(new ObjectEventArgs<Guid>(Singleton.AppData.Calculation!.Id));
            });
        }
        catch (Exception exc)
        {
            // The log event is built from the exception by LogAppMessage. Logging is the only
            // reaction, and the command completes normally afterwards.
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// Same flow as the calculation scan, but for calculation profiles, and without the EMC
    /// transfer or the change notification.
    /// </summary>
    [RelayCommand]
    public async Task WindowsProfileBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            // Cheap bounds gate (avoids spinning up a Task per spurious UI event).
            double uiMin = Singleton.AppData.CalculationProfile?.BaseNumberUI ?? 0;
            // The range comes from the current profile. With no profile selected, both ends are 0.
            double uiMax = Singleton.AppData.CalculationProfile?.BaseNumberUIMax ?? 0;
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            // The FilteredItems field holds every cached profile; no filtering is applied before
            // the list is returned.
            Task<(List<Calculation3dProfile> FilteredItems, Calculation3dProfile? Match)> qTask = Task.Run(async () =>
            {
                IList<Calculation3dProfile> all = await DatabaseHandler.Instance.GetAllCalculationsProfilesCachedAsync()
                    ?? new List<Calculation3dProfile>();
                // Looks for the profile whose Id equals the currently selected profile's Id. That
                // is null when no profile is selected.
                Calculation3dProfile? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.CalculationProfile?.Id);
                return ((List<Calculation3dProfile> FilteredItems, Calculation3dProfile? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<Calculation3dProfile> FilteredItems, Calculation3dProfile? Match) data = await qTask.ConfigureAwait(false);
            if (data.FilteredItems is null)
                return;

            // Posted to the main thread because the profile collection and the selection are
            // touched there. The command does not wait for this delegate.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Collection first, then selection, so SetCurrentCalculationProfileAsync runs
                // while CalculationsProfiles already holds the refreshed list.
                PrintCostCalculator3d.Models.Singleton.AppData.CalculationsProfiles = data.FilteredItems!.ToObservableCollection();
                await SetCurrentCalculationProfileAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// Printer variant. It refreshes Singleton.AppData.Printers from the printer cache and
    /// re-selects the printer with the current printer's Id.
    /// </summary>
    [RelayCommand]
    public async Task WindowsPrinterBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            // Cheap bounds gate (avoids spinning up a Task per spurious UI event).
            double uiMin = Singleton.AppData.Printer?.BaseNumberUI ?? 0;
            double uiMax = Singleton.AppData.Printer?.BaseNumberUIMax ?? 0;
            // A scan below BaseNumberUI or above BaseNumberUIMax of the current printer returns
            // without touching the database.
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            Task<(List<Printer3d> AllItems, Printer3d? Match)> qTask = Task.Run(async () =>
            {
                // The query is awaited inside the pool-thread lambda, so awaiting qTask covers
                // both the thread hop and the database read.
                IList<Printer3d> all = await DatabaseHandler.Instance.GetAllPrintersCachedAsync()
                    ?? new List<Printer3d>();
                Printer3d? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.Printer?.Id);
                return ((List<Printer3d> AllItems, Printer3d? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<Printer3d> AllItems, Printer3d? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            // From here the work runs on the main thread and is not awaited by the command.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                PrintCostCalculator3d.Models.Singleton.AppData.Printers = data.AllItems!.ToObservableCollection();
                // SetCurrentPrinterAsync receives null when no cached printer has the current
                // printer's Id.
                await SetCurrentPrinterAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// Material variant. Same gate, lookup and main-thread swap, applied to
    /// Singleton.AppData.Materials and the current material.
    /// </summary>
    [RelayCommand]
    public async Task WindowsMaterialBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            // Cheap bounds gate (avoids spinning up a Task per spurious UI event).
            double uiMin = Singleton.AppData.Material?.BaseNumberUI ?? 0;
            double uiMax = Singleton.AppData.Material?.BaseNumberUIMax ?? 0;
            // The gate uses the current material's range. Both bounds default to 0 when no
            // material is selected.
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            Task<(List<Material3d> AllItems, Material3d? Match)> qTask = Task.Run(async () =>
            {
                IList<Material3d> all = await DatabaseHandler.Instance.GetAllMaterialsCachedAsync()
                    ?? new List<Material3d>();
                // Matches by the Id of the current material, not by the scanned value.
                Material3d? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.Material?.Id);
                return ((List<Material3d> AllItems, Material3d? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<Material3d> AllItems, Material3d? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // The new collection replaces the old instance rather than changing it in place.
                PrintCostCalculator3d.Models.Singleton.AppData.Materials = data.AllItems!.ToObservableCollection();
                await SetCurrentMaterialAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// Customer variant. It refreshes Singleton.AppData.Customers and re-selects the customer whose
    /// Id matches the current one.
    /// </summary>
    [RelayCommand]
    public async Task WindowsCustomerBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            // Cheap bounds gate (avoids spinning up a Task per spurious UI event).
            double uiMin = Singleton.AppData.Customer?.BaseNumberUI ?? 0;
            double uiMax = Singleton.AppData.Customer?.BaseNumberUIMax ?? 0;
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            Task<(List<Customer3d> AllItems, Customer3d? Match)> qTask = Task.Run(async () =>
            {
                // A null result from the customer cache becomes an empty list. The swap below then
                // leaves Customers empty, and Match is null.
                IList<Customer3d> all = await DatabaseHandler.Instance.GetAllCustomersCachedAsync()
                    ?? new List<Customer3d>();
                Customer3d? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.Customer?.Id);
                return ((List<Customer3d> AllItems, Customer3d? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<Customer3d> AllItems, Customer3d? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Replaces the customer collection on the main thread before the selection call.
                PrintCostCalculator3d.Models.Singleton.AppData.Customers = data.AllItems!.ToObservableCollection();
                await SetCurrentCustomerAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// Hourly machine rate variant. Same steps, applied to HourlyMachineRates and
    /// SetCurrentHourlyMachineRateAsync.
    /// </summary>
    [RelayCommand]
    public async Task WindowsMachineHourRateBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            // Cheap bounds gate (avoids spinning up a Task per spurious UI event).
            double uiMin = Singleton.AppData.HourlyMachineRate?.BaseNumberUI ?? 0;
            double uiMax = Singleton.AppData.HourlyMachineRate?.BaseNumberUIMax ?? 0;
            // Inclusive range check against the current rate's BaseNumberUI and BaseNumberUIMax.
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            Task<(List<HourlyMachineRate> AllItems, HourlyMachineRate? Match)> qTask = Task.Run(async () =>
            {
                IList<HourlyMachineRate> all = await DatabaseHandler.Instance.GetAllHourlyMachineRatesCachedAsync()
                    ?? new List<HourlyMachineRate>();
                // Finds the rate with the Id of Singleton.AppData.HourlyMachineRate at the time
                // the pool thread runs.
                HourlyMachineRate? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.HourlyMachineRate?.Id);
                return ((List<HourlyMachineRate> AllItems, HourlyMachineRate? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<HourlyMachineRate> AllItems, HourlyMachineRate? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                PrintCostCalculator3d.Models.Singleton.AppData.HourlyMachineRates = data.AllItems!.ToObservableCollection();
                // ConfigureAwait(true) keeps the rest of the delegate on the main thread once the
                // selection call completes.
                await SetCurrentHourlyMachineRateAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// Workstep variant. It refreshes Worksteps and re-selects the current workstep, without the
    /// EMC copying done in the calculation scan.
    /// </summary>
    [RelayCommand]
    public async Task WindowsWorkstepBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            // Cheap bounds gate (avoids spinning up a Task per spurious UI event).
            double uiMin = Singleton.AppData.Workstep?.BaseNumberUI ?? 0;
            double uiMax = Singleton.AppData.Workstep?.BaseNumberUIMax ?? 0;
            // Values outside the current workstep's range end the command before any task is
            // started.
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            Task<(List<Workstep> AllItems, Workstep? Match)> qTask = Task.Run(async () =>
            {
                // Reads every cached workstep on a pool thread.
                IList<Workstep> all = await DatabaseHandler.Instance.GetAllWorkstepsCachedAsync()
                    ?? new List<Workstep>();
                Workstep? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.Workstep?.Id);
                return ((List<Workstep> AllItems, Workstep? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<Workstep> AllItems, Workstep? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Swaps the workstep collection, and only then re-selects.
                PrintCostCalculator3d.Models.Singleton.AppData.Worksteps = data.AllItems!.ToObservableCollection();
                await SetCurrentWorkstepAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// Workstep category variant. Same steps, applied to WorkstepCategories and
    /// SetCurrentWorkstepCategoryAsync.
    /// </summary>
    [RelayCommand]
    public async Task WindowsWorkstepCategoryBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            // Cheap bounds gate (avoids spinning up a Task per spurious UI event).
            double uiMin = Singleton.AppData.WorkstepCategory?.BaseNumberUI ?? 0;
            double uiMax = Singleton.AppData.WorkstepCategory?.BaseNumberUIMax ?? 0;
            // With no current category, the gate admits only the value 0.
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            Task<(List<WorkstepCategory> AllItems, WorkstepCategory? Match)> qTask = Task.Run(async () =>
            {
                IList<WorkstepCategory> all = await DatabaseHandler.Instance.GetAllWorkstepCategoriesCachedAsync()
                    ?? new List<WorkstepCategory>();
                // Matches on the Id of the category that is already selected.
                WorkstepCategory? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.WorkstepCategory?.Id);
                return ((List<WorkstepCategory> AllItems, WorkstepCategory? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<WorkstepCategory> AllItems, WorkstepCategory? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                PrintCostCalculator3d.Models.Singleton.AppData.WorkstepCategories = data.AllItems!.ToObservableCollection();
                // The category selection happens after the collection swap, inside the posted
                // delegate.
                await SetCurrentWorkstepCategoryAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// Print info variant. It refreshes PrintInfos and re-selects the print info whose Id matches
    /// the current one.
    /// </summary>
    [RelayCommand]
    public async Task WindowsPrintInfoBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            double uiMin = Singleton.AppData.PrintInfo?.BaseNumberUI ?? 0;
            double uiMax = Singleton.AppData.PrintInfo?.BaseNumberUIMax ?? 0;
            // Inclusive bounds taken from the current print info. A scan equal to either bound is
            // accepted.
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            Task<(List<Print3dInfo> AllItems, Print3dInfo? Match)> qTask = Task.Run(async () =>
            {
                IList<Print3dInfo> all = await DatabaseHandler.Instance.GetAllPrintInfosCachedAsync()
                    ?? new List<Print3dInfo>();
                // Match is null when the current print info is not in the cached list.
                Print3dInfo? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.PrintInfo?.Id);
                return ((List<Print3dInfo> AllItems, Print3dInfo? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<Print3dInfo> AllItems, Print3dInfo? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                PrintCostCalculator3d.Models.Singleton.AppData.PrintInfos = data.AllItems!.ToObservableCollection();
                // Selection call runs on the main thread after PrintInfos has been replaced.
                await SetCurrentPrintInfoAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// File variant. Same gate, pool-thread read and main-thread swap, applied to Files and
    /// SetCurrentFileAsync.
    /// </summary>
    [RelayCommand]
    public async Task WindowsFileBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            double uiMin = Singleton.AppData.File?.BaseNumberUI ?? 0;
            double uiMax = Singleton.AppData.File?.BaseNumberUIMax ?? 0;
            // Uses the current file's BaseNumberUI and BaseNumberUIMax, both 0 when no file is
            // selected.
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            Task<(List<File3d> AllItems, File3d? Match)> qTask = Task.Run(async () =>
            {
                // Cached read of every File3d, done off the UI thread.
                IList<File3d> all = await DatabaseHandler.Instance.GetAllFiles3dCachedAsync()
                    ?? new List<File3d>();
                File3d? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.File?.Id);
                return ((List<File3d> AllItems, File3d? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<File3d> AllItems, File3d? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                PrintCostCalculator3d.Models.Singleton.AppData.Files = data.AllItems!.ToObservableCollection();
                // Re-selects the file with the current Id once Files holds the new list.
                await SetCurrentFileAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// Item variant. It refreshes Items and re-selects the item whose Id equals the current item's
    /// Id.
    /// </summary>
    [RelayCommand]
    public async Task WindowsItemBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            double uiMin = Singleton.AppData.Item?.BaseNumberUI ?? 0;
            double uiMax = Singleton.AppData.Item?.BaseNumberUIMax ?? 0;
            // A scan outside the current item's range returns before any database work.
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            Task<(List<Item3d> AllItems, Item3d? Match)> qTask = Task.Run(async () =>
            {
                IList<Item3d> all = await DatabaseHandler.Instance.GetAllItems3dCachedAsync()
                    ?? new List<Item3d>();
                // The lambda parameter named item is the element under test;
                // Singleton.AppData.Item is the current selection it is compared with.
                Item3d? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.Item?.Id);
                return ((List<Item3d> AllItems, Item3d? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<Item3d> AllItems, Item3d? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                PrintCostCalculator3d.Models.Singleton.AppData.Items = data.AllItems!.ToObservableCollection();
                // Selection follows the collection swap on the main thread.
                await SetCurrentItemAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// Procedure addition variant. Same flow, applied to ProcedureAdditions and
    /// SetCurrentProcedureAdditionAsync.
    /// </summary>
    [RelayCommand]
    public async Task WindowsProcedureAdditionBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            double uiMin = Singleton.AppData.ProcedureAddition?.BaseNumberUI ?? 0;
            double uiMax = Singleton.AppData.ProcedureAddition?.BaseNumberUIMax ?? 0;
            // Gate uses the current procedure addition's range, inclusive at both ends.
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            Task<(List<ProcedureAddition> AllItems, ProcedureAddition? Match)> qTask = Task.Run(async () =>
            {
                IList<ProcedureAddition> all = await DatabaseHandler.Instance.GetAllProcedureAdditionsCachedAsync()
                    ?? new List<ProcedureAddition>();
                // Match is looked up by the current procedure addition's Id.
                ProcedureAddition? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.ProcedureAddition?.Id);
                return ((List<ProcedureAddition> AllItems, ProcedureAddition? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<ProcedureAddition> AllItems, ProcedureAddition? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                PrintCostCalculator3d.Models.Singleton.AppData.ProcedureAdditions = data.AllItems!.ToObservableCollection();
                // Called after ProcedureAdditions has been replaced. It receives null if that Id
                // is no longer cached.
                await SetCurrentProcedureAdditionAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// Procedure calculation parameter variant. It refreshes ProcedureCalculationParameters and
    /// re-selects through SetCurrentProcedureCalculationParamterAsync.
    /// </summary>
    [RelayCommand]
    public async Task WindowsProcedureCalculationParamterBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            double uiMin = Singleton.AppData.ProcedureCalculationParameter?.BaseNumberUI ?? 0;
            double uiMax = Singleton.AppData.ProcedureCalculationParameter?.BaseNumberUIMax ?? 0;
            // With no current parameter both bounds are 0, so any nonzero scan returns early.
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            Task<(List<ProcedureCalculationParameter> AllItems, ProcedureCalculationParameter? Match)> qTask = Task.Run(async () =>
            {
                IList<ProcedureCalculationParameter> all = await DatabaseHandler.Instance.GetAllProcedureCalculationParametersCachedAsync()
                    ?? new List<ProcedureCalculationParameter>();
                // Finds the cached parameter that carries the current parameter's Id.
                ProcedureCalculationParameter? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.ProcedureCalculationParameter?.Id);
                return ((List<ProcedureCalculationParameter> AllItems, ProcedureCalculationParameter? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<ProcedureCalculationParameter> AllItems, ProcedureCalculationParameter? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                PrintCostCalculator3d.Models.Singleton.AppData.ProcedureCalculationParameters = data.AllItems!.ToObservableCollection();
                // Runs on the main thread after the parameter collection swap.
                await SetCurrentProcedureCalculationParamterAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// Storage variant. Same steps, applied to Storages and SetCurrentStorageAsync.
    /// </summary>
    [RelayCommand]
    public async Task WindowsStorageBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            double uiMin = Singleton.AppData.Storage?.BaseNumberUI ?? 0;
            double uiMax = Singleton.AppData.Storage?.BaseNumberUIMax ?? 0;
            // Inclusive range check against the current storage.
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            Task<(List<Storage3d> AllItems, Storage3d? Match)> qTask = Task.Run(async () =>
            {
                // Reads all cached storages on a pool thread. Null becomes an empty list.
                IList<Storage3d> all = await DatabaseHandler.Instance.GetAllStoragesCachedAsync()
                    ?? new List<Storage3d>();
                Storage3d? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.Storage?.Id);
                return ((List<Storage3d> AllItems, Storage3d? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<Storage3d> AllItems, Storage3d? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                PrintCostCalculator3d.Models.Singleton.AppData.Storages = data.AllItems!.ToObservableCollection();
                // Storage selection comes after the Storages swap.
                await SetCurrentStorageAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// Storage location variant. It refreshes StorageLocations and re-selects the current location
    /// by Id.
    /// </summary>
    [RelayCommand]
    public async Task WindowsStorageLocationBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            double uiMin = Singleton.AppData.StorageLocation?.BaseNumberUI ?? 0;
            double uiMax = Singleton.AppData.StorageLocation?.BaseNumberUIMax ?? 0;
            // The current location's range decides whether the scan is handled at all.
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            Task<(List<Storage3dLocation> AllItems, Storage3dLocation? Match)> qTask = Task.Run(async () =>
            {
                IList<Storage3dLocation> all = await DatabaseHandler.Instance.GetAllStorage3dLocationsCachedAsync()
                    ?? new List<Storage3dLocation>();
                // Match is the cached location with the current location's Id, or null.
                Storage3dLocation? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.StorageLocation?.Id);
                return ((List<Storage3dLocation> AllItems, Storage3dLocation? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<Storage3dLocation> AllItems, Storage3dLocation? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                PrintCostCalculator3d.Models.Singleton.AppData.StorageLocations = data.AllItems!.ToObservableCollection();
                // Selection call made on the main thread once StorageLocations holds the refreshed
                // list.
                await SetCurrentStorageLocationAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// Storage item variant. Same steps, applied to StorageItems and SetCurrentStorageItemAsync.
    /// </summary>
    [RelayCommand]
    public async Task WindowsStorageItemBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            double uiMin = Singleton.AppData.StorageItem?.BaseNumberUI ?? 0;
            double uiMax = Singleton.AppData.StorageItem?.BaseNumberUIMax ?? 0;
            // Scans outside the current storage item's inclusive range are ignored.
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            Task<(List<Storage3dItem> AllItems, Storage3dItem? Match)> qTask = Task.Run(async () =>
            {
                IList<Storage3dItem> all = await DatabaseHandler.Instance.GetAllStorage3dItemsCachedAsync()
                    ?? new List<Storage3dItem>();
                // Looks up by the current storage item's Id on the pool thread.
                Storage3dItem? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.StorageItem?.Id);
                return ((List<Storage3dItem> AllItems, Storage3dItem? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<Storage3dItem> AllItems, Storage3dItem? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                PrintCostCalculator3d.Models.Singleton.AppData.StorageItems = data.AllItems!.ToObservableCollection();
                // Re-selects after the StorageItems swap.
                await SetCurrentStorageItemAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    /// <summary>
    /// Storage transaction variant. Unlike the other scans, it first sends a messenger request on
    /// the main thread before swapping the collection.
    /// </summary>
    [RelayCommand]
    public async Task WindowsStorageTransactionBarcodeScanned(WindowsBarcodeResult? result)
    {
        try
        {
            if (result == null)
                return;

            double uiMin = Singleton.AppData.StorageTransaction?.BaseNumberUI ?? 0;
            double uiMax = Singleton.AppData.StorageTransaction?.BaseNumberUIMax ?? 0;
            // The gate uses the current transaction's range. Both ends are 0 without a current
            // transaction.
            if (result.Value < uiMin || result.Value > uiMax)
                return;

            Task<(List<Storage3dTransaction> AllItems, Storage3dTransaction? Match)> qTask = Task.Run(async () =>
            {
                // Reads every cached transaction off the UI thread.
                IList<Storage3dTransaction> all = await DatabaseHandler.Instance.GetAllStorage3dTransactionsCachedAsync()
                    ?? new List<Storage3dTransaction>();
                Storage3dTransaction? found = all.FirstOrDefault(item => item?.Id == PrintCostCalculator3d.Models.Singleton.AppData.StorageTransaction?.Id);
                return ((List<Storage3dTransaction> AllItems, Storage3dTransaction? Match))(all.ToList(), found);
            }, CancellationToken.None);

            (List<Storage3dTransaction> AllItems, Storage3dTransaction? Match) data = await qTask.ConfigureAwait(false);
            if (data.AllItems is null)
                return;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Sends a request message for a Storage3dTransaction list through the default
                // WeakReferenceMessenger and awaits its reply. The reply is discarded, so only the
                // waiting and whatever the recipient does on receipt affect the steps after it.
                await WeakReferenceMessenger.Default.Send(new ObjectRequestMessage<List<Storage3dTransaction>>()).Response.ConfigureAwait(true);
                // Replaced only after the messenger reply arrives, with the list fetched earlier
                // on the pool thread.
                PrintCostCalculator3d.Models.Singleton.AppData.StorageTransactions = data.AllItems!.ToObservableCollection();
                await SetCurrentStorageTransactionAsync(data.Match!).ConfigureAwait(true);
            });
        }
        catch (Exception exc)
        {
            await LogEventAsync(SharedMauiCoreLibrary.Events.LogEvents.LogAppMessage(exc));
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Loads the app settings through SettingsApp.LoadSettingsAsync, with the passphrase resolved
    /// first. It then announces the loaded settings on the main thread. Nothing here catches
    /// exceptions, so a failure in decryption or loading propagates to the caller.
    /// </summary>
    async Task LoadSettings()
    {
        // The key is the string "SettingsApp". The inner pair holds a fresh default SettingsApp
        // instance and its Type, both handed to LoadSettingsAsync.
        Tuple<string, Tuple<object, Type>> value = new(nameof(SettingsApp),
            new Tuple<object, Type>(new Models.Settings.SettingsApp(), typeof(Models.Settings.SettingsApp)));
        // The delegate is invoked once right below and awaited, so loading finishes before the
        // message is posted.
        Func<Tuple<string, Tuple<object, Type>>, Task> loadSettings = async (settings) =>
        {
            // If Encryption_Password is non-empty, Firebase_PassPhrase is decrypted from Base64
            // with a salt parsed from Encryption_Password as hex and the value 256. Otherwise it
            // is passed through unchanged.
            string passPhrase = !string.IsNullOrEmpty(Models.Settings.SettingsApp.Encryption_Password)
                ? EncryptionManager.DecryptStringFromBase64String(Models.Settings.SettingsApp.Firebase_PassPhrase, EncryptionManager.GetSaltFromHexString(Models.Settings.SettingsApp.Encryption_Password), 256)
                : Models.Settings.SettingsApp.Firebase_PassPhrase;
            // Also passes the source-generation context AppSourceGenerationContext.Default, the
            // flag true and the resolved passphrase.
            await Models.Settings.SettingsApp.LoadSettingsAsync(settings.Item1, settings.Item2, AppSourceGenerationContext.Default, true, passPhrase);
        };
        await loadSettings(value);
        // Posted to the main thread and not awaited, so LoadSettings can return before recipients
        // have handled the message.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // Carries the viewmodel's SettingsApp with reason Loaded. The reply is awaited inside
            // the posted delegate only.
            await WeakReferenceMessenger.Default.Send(new SettingsMessage(SettingsApp, SharedMauiCoreLibrary.Events.DataChangedReason.Loaded)).Response;
        });
    }

    /// <summary>
    /// Deletes the enhanced calculation with the given Id, reloads the calculation collection, then
    /// writes an info event.
    /// </summary>
    [RelayCommand]
    public async Task DeleteCalculation(Guid id)
    {
        try
        {

            // Searches the in-memory Calculations collection, not the database. An Id missing
            // there, even if stored, ends the command without logging.
            Calculation3dEnhanced? calculation = PrintCostCalculator3d.Models.Singleton.AppData.Calculations.FirstOrDefault(
                item => item.Id == id);

            // Only execute on valid values
            if (calculation is null)
                return;

            // The database delete runs before the reload, so the reload no longer returns the
            // deleted calculation.
            await DatabaseHandler.Instance.DeleteEnhancedCalculationAsync(calculation, true).ConfigureAwait(true);

            // The reload replaces Calculations. The local variable still references the deleted
            // object, so its Name and Id stay usable in the message below.
            await LoadCalculationsFromDatabase();
            // Written only when the delete and the reload both succeed. An exception in either
            // skips it and goes to the catch.
            await EventManager.Instance.LogInfoAsync(new()
            {
                Message = $"{AppInfo.Current.Name}: Enhanced calculation deleted: '{calculation.Name}' (ID:{calculation.Id}).",
                SourceName = nameof(DeleteItem),
            }).ConfigureAwait(true);
        }
        catch (Exception exc)
        {
            // The error event carries the exception, its message and this method's name as
            // SourceName.
            await LogEventAsync(new()
            {
                Message = exc.Message,
                Exception = exc,
                SourceName = nameof(DeleteCalculation),
            }).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Deletes the printer with the given Id, reloads the printers, then logs the deletion.
    /// </summary>
    [RelayCommand]
    public async Task DeletePrinter(Guid id)
    {
        try
        {
            // Looks up the printer in Singleton.AppData.Printers. An unknown Id returns silently.
            Printer3d? printer = PrintCostCalculator3d.Models.Singleton.AppData.Printers.FirstOrDefault(
                item => item.Id == id);

            // Only execute on valid values
            if (printer is null)
                return;

            // Database delete first, so LoadPrintersFromDatabase afterwards reflects the removal.
            await DatabaseHandler.Instance.DeletePrinterAsync(printer).ConfigureAwait(true);

            // Reload happens before the info event, which therefore appears only after a
            // successful refresh.
            await LoadPrintersFromDatabase();
            await EventManager.Instance.LogInfoAsync(new()
            {
                Message = $"{AppInfo.Current.Name}: Printer deleted: '{printer.Name}' (ID:{printer.Id}).",
                SourceName = nameof(DeleteItem),
            }).ConfigureAwait(true);
        }
        catch (Exception exc)
        {
            await LogEventAsync(new()
            {
                Message = exc.Message,
                Exception = exc,
                SourceName = nameof(DeletePrinter),
            }).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Deletes a workstep category by Id, reloads the categories, then logs.
    /// </summary>
    [RelayCommand]
    public async Task DeleteWorkstepCategory(Guid id)
    {
        try
        {
            // The search runs over the in-memory WorkstepCategories collection.
            WorkstepCategory? workstepCategory = PrintCostCalculator3d.Models.Singleton.AppData.WorkstepCategories.FirstOrDefault(
                item => item.Id == id);

            // Only execute on valid values
            if (workstepCategory is null)
                return;

            // Removes the category from the database before the reload below reads the table back.
            await DatabaseHandler.Instance.DeleteWorkstepCategoryAsync(workstepCategory).ConfigureAwait(true);

            // Refreshes WorkstepCategories so the deleted entry disappears from the shared
            // collection.
            await LoadWorkstepCategoriesFromDatabase();
            await EventManager.Instance.LogInfoAsync(new()
            {
                Message = $"{AppInfo.Current.Name}: Workstep category deleted: '{workstepCategory.Name}' (ID:{workstepCategory.Id}).",
                SourceName = nameof(DeleteItem),
            }).ConfigureAwait(true);
        }
        catch (Exception exc)
        {
            await LogEventAsync(new()
            {
                Message = exc.Message,
                Exception = exc,
                SourceName = nameof(DeleteWorkstepCategory),
            }).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Deletes a maintenance entry by Id. Unlike the printer and calculation deletions, no reload
    /// of Maintenances3d follows.
    /// </summary>
    [RelayCommand]
    public async Task DeleteMaintainance(Guid id)
    {
        try
        {
            // Looks up the entry in Singleton.AppData.Maintenances3d. An unknown Id returns
            // without logging.
            Maintenance3d? maintenance = PrintCostCalculator3d.Models.Singleton.AppData.Maintenances3d.FirstOrDefault(
                item => item.Id == id);

            // Only execute on valid values
            if (maintenance is null)
                return;

            // Awaited without ConfigureAwait, so the log call below resumes on the captured
            // context.
            await DatabaseHandler.Instance.DeleteMaintenanceAsync(maintenance);

            // Uses the synchronous LogInfo overload, so this call is not awaited. The message
            // identifies the entry by Description rather than Name.
            EventManager.Instance.LogInfo(new AppInfoEvent()
            {
                Message = $"{AppInfo.Current.Name}: Maintanance deleted: '{maintenance.Description}' (ID:{maintenance.Id}).",
                SourceName = nameof(DeleteItem),
            }, false, null);
        }
        catch (Exception exc)
        {
            // Exceptions from the lookup, the delete or the info log are all reported here under
            // this method's name.
            await LogEventAsync(new()
            {
                Message = exc.Message,
                Exception = exc,
                SourceName = nameof(DeleteMaintainance),
            }).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Deletes a 3D file entry by Id. No collection reload follows the database call.
    /// </summary>
    [RelayCommand]
    public async Task DeleteFile(Guid id)
    {
        try
        {
            // Reads from Singleton.AppData.Files. An Id not present there ends the command
            // quietly.
            File3d? file = Singleton.AppData.Files.FirstOrDefault(
                item => item.Id == id);

            // Only execute on valid values
            if (file is null)
                return;

            // Deletes through DatabaseHandler. Files is left as that call leaves it.
            await DatabaseHandler.Instance.DeleteFile3dAsync(file).ConfigureAwait(true);

            // Info event written only after the delete completed without throwing.
            await EventManager.Instance.LogInfoAsync(new()
            {
                Message = $"{AppInfo.Current.Name}: File deleted: '{file.Name}' (ID:{file.Id}).",
                SourceName = nameof(DeleteItem),
            }).ConfigureAwait(true);
        }
        catch (Exception exc)
        {
            // Failure path. The exception is logged with this method's name, and the command
            // completes normally.
            await LogEventAsync(new()
            {
                Message = exc.Message,
                Exception = exc,
                SourceName = nameof(DeleteFile),
            }).ConfigureAwait(false);
        }
    }
    #endregion
}
