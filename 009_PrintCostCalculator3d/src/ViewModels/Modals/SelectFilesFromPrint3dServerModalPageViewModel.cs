/*
 * Lets the user pick a saved 3D print server, one of its printers and one or more G-code files
 * from it, then turns the chosen files into File3d records, stores them in the SQLite database and
 * navigates back with them. LoadSettings restores the server list and the last used server.
 * Setting SelectedServer clears the printer list and starts Refresh, which checks the server is
 * online, reloads printers when the list is empty and then loads files. Selecting a printer sets
 * its slug and dispatches another Refresh. IsLoading keeps the change handlers from writing
 * settings back while settings are being read.
 */
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.REST.Interfaces;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.SourceGeneration;
using PrintCostCalculator3d.Views;
using Syncfusion.Maui.DataSource;
using System.Collections;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class SelectFilesFromPrint3dServerModalPageViewModel : AppViewModel, IQueryAttributable
{
    #region Functions
    /// <summary>
    /// Shell calls this with navigation parameters; only a FilterGcodeModel under the key
    /// "filter-gcodes" is taken, and any other value is ignored.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("filter-gcodes", out object? _printer) && _printer is FilterGcodeModel filter)
        {
            Filter = filter;
            // The generated setter raises the change only when the value differs, so it is raised
            // again here to make the view re-read the filter even when the same instance comes
            // back.
            OnPropertyChanged(nameof(Filter));
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Disables both Refresh and RefreshPrintersList while true; each of those commands resets it
    /// to false when it finishes.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(RefreshCommand)), NotifyCanExecuteChangedFor(nameof(RefreshPrintersListCommand))]
    bool isRefreshing = false;
    /// <summary>
    /// Set while LoadFilesFromServer runs, so the command cannot start again before the previous
    /// load ends.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(LoadFilesFromServerCommand))]
    bool isLoadingFiles = false;

    [ObservableProperty]
    bool isOnline = false;

    [ObservableProperty]
    bool expandExtendedView = true;
    /*---------------------------------------------------------------------------------------------------------*/
    [ObservableProperty]
    FilterGcodeModel? filter = new()
    {
        Identifier = FilterIdentifier.PrintServerFiles
    };
    [ObservableProperty]
    int selectedLocationIndex = -1;

    [ObservableProperty]
    long freeDiskSpace;

    [ObservableProperty]
    long usedDiskspace;
    [ObservableProperty]
    double usedDiskspacePercentage;

    [ObservableProperty]
    long totalDiskSpace;

    [ObservableProperty]
    string target = string.Empty;

    [ObservableProperty]
    bool currentPathIsEmpty = false;
    [ObservableProperty]
    string currentPath = string.Empty;

    /// <summary>
    /// Path segments of the current folder, innermost on top; GoBackFolder pops one and rebuilds
    /// CurrentPath from what remains.
    /// </summary>
    [ObservableProperty]
    Stack<string> subFolders = new();

    [ObservableProperty]
    ObservableCollection<IGcode> printServerFiles = [];

    /// <summary>
    /// Records built by UseSelectedItems; it lives as long as this view model, so a later call
    /// updates entries with the same name instead of adding them again.
    /// </summary>
    [ObservableProperty]
    ObservableCollection<TelmeNia.Print3d.SQLite.File3d> convertedFiles = [];

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
    IGcode? selectedPrintServerFile;

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(UseSelectedItemsCommand))]
    ObservableCollection<object> selectedPrintServerFiles = [];

    /// <summary>
    /// UseSelectedItems reads only this list and casts every item to IGcode.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(UseSelectedItemsCommand))]
    IList selectedPrintServerFilesList = new System.Collections.ArrayList();

    [ObservableProperty]
    FilterIdentifier filterIdentifier = FilterIdentifier.PrintServerFiles;

    /// <summary>
    /// Sorts by Modified, newest first; ExecuteSort flips the direction.
    /// </summary>
    [ObservableProperty]
    SortDescriptor? defaultSortDescriptor = new()
    {
        PropertyName = nameof(IGcode.Modified),
        Direction = ListSortDirection.Descending,
    };

    /// <summary>
    /// Guid.Empty means no server has been used yet.
    /// </summary>
    [ObservableProperty]
    Guid lastServerId = Guid.Empty;

    [ObservableProperty]
    ObservableCollection<IPrint3dServerClient> servers = new();
    [ObservableProperty]
    IPrint3dServerClient? selectedServer;

    [ObservableProperty]
    ObservableCollection<IPrinter3d> printServerPrinters = [];

    [ObservableProperty]
    string selectedPrinterSlug = string.Empty;

    [ObservableProperty]
    IPrinter3d? selectedPrintServerPrinter;
    #endregion

    #region Constructors



    /// <summary>
    /// Settings are loaded right away, so the server list and last server are in place before the
    /// page first appears.
    /// </summary>
    public SelectFilesFromPrint3dServerModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
        LoadSettings();
    }
    #endregion

    #region Methods
    void LoadSettings()
    {
        // IsLoading stays true from here to the end, which stops OnExpandExtendedViewChanged and
        // OnSelectedServerChanged from writing the values being read back into settings.
        base.LoadSettings();
        IsLoading = true;
        ExpandExtendedView = SettingsApp.RepetierServerPro_ExpandExtendedView;
        LastServerId = SettingsApp.PrintServer_LastUsedServer.ToObject(Guid.Empty);
        // Servers are read with the source-generated resolver; the fallback and the ?? [] keep
        // Servers non-null when the setting is missing or cannot be read.
        Servers = SettingsApp.Print3dClients.ToObject<ObservableCollection<IPrint3dServerClient>>(new(), resolver: AppSourceGenerationContext.Default) ?? [];
        if (LastServerId != Guid.Empty)
            SelectedServer = Servers.FirstOrDefault(server => server?.Id == LastServerId);
        IsLoading = false;
    }
    /// <summary>
    /// Shared by Refresh and RefreshPrintersList.
    /// </summary>
    bool RefreshCommand_CanExcecute()
        => !IsRefreshing;

    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    async Task Refresh()
    {
        try
        {
            // With ConfigureAwait(false) the code after each await may run off the UI thread,
            // which is why the busy state is reset through DispatchManager at the end.
            await SetBusyAsync(true, Dispatcher).ConfigureAwait(false);
            if (SelectedServer is IPrint3dServerClient server && server.IsReady)
            {
                // Does nothing when the server is not ready; the argument 10 is passed on as
                // given.
                await server.CheckOnlineAsync(10).ConfigureAwait(false);
                IsOnline = server.IsOnline;
                OnPropertyChanged(nameof(IsOnline));
                if (server.IsOnline)
                {
                    IsConnecting = false;
                    // The printer list is emptied when the server changes, so a new server gets
                    // its printers fetched before files are loaded.
                    if (PrintServerPrinters?.Count == 0)
                        await RefreshPrintersList().ConfigureAwait(false);

                    await LoadFilesFromServer().ConfigureAwait(false);
                }
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        // Runs after both success and a logged exception, so the busy flag and IsRefreshing are
        // always cleared.
        await DispatchManager.Instance.DispatchAsync(()
            =>
        {
            SetBusy(false);
            IsRefreshing = false;
        }).ConfigureAwait(false);
    }

    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    async Task RefreshPrintersList()
    {
        try
        {
            DispatchManager.Instance.Dispatch(()
            =>
            {
                SetBusy(true);
            });

            if (SelectedServer is IPrint3dServerClient server && server.IsReady)
            {
                await server.CheckOnlineAsync(10).ConfigureAwait(false);
                IsOnline = server.IsOnline;
                OnPropertyChanged(nameof(IsOnline));
                if (server.IsOnline)
                {
                    IsConnecting = false;
                    // The server is queried for its printers only after the online check succeeds.
                    List<IPrinter3d> printers = await SelectedServer.GetPrintersAsync().ConfigureAwait(false);
                    await DispatchManager.Instance.DispatchAsync(()
                        =>
                    {
                        // The list is filled into a new collection and assigned in one step, so
                        // the view gets one replacement instead of one change per printer.
                        ObservableCollection<IPrinter3d> buffer = [];
                        foreach (IPrinter3d printer in printers?.Cast<IPrinter3d>())
                        {
                            buffer.Add(printer);
                        }
                        PrintServerPrinters = buffer;
                        // Choosing the first printer fires OnSelectedPrintServerPrinterChanged,
                        // which sets SelectedPrinterSlug and dispatches another Refresh.
                        if (PrintServerPrinters?.Count > 0)
                            SelectedPrintServerPrinter = PrintServerPrinters[0];
                    }).ConfigureAwait(false);
                }
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        DispatchManager.Instance.Dispatch(()
            =>
        {
            SetBusy(false);
            IsRefreshing = false;
        });
    }

    bool LoadFilesFromServerCommand_CanExcecute()
        => !IsLoadingFiles;

    [RelayCommand(CanExecute = nameof(LoadFilesFromServerCommand_CanExcecute))]
    async Task LoadFilesFromServer()
    {
        try
        {
            // Returns before the busy flag is set, so nothing needs resetting when no server is
            // selected.
            if (SelectedServer is not IPrint3dServerClient server)
                return;

            DispatchManager.Instance.Dispatch(()
            =>
            {
                SetBusy(true);
                IsLoadingFiles = true;
            });
            #region Set active printer
            // The server is switched only when it has no active printer or a different one, so
            // repeated loads for the same printer skip that call.
            if (server.ActivePrinter is null || server.ActivePrinter?.Slug != SelectedPrinterSlug)
            {
                await server.SetPrinterActiveAsync(SelectedPrinterSlug, false).ConfigureAwait(false);
            }
            #endregion
            List<IGcode> files = await server.GetFilesAsync().ConfigureAwait(false);
            await DispatchManager.Instance.DispatchAsync(()
                =>
            {
                ObservableCollection<IGcode> buffer = [];
                foreach (IGcode file in files)
                {
                    buffer.Add(file);
                }
                // As with the printers, the list is replaced as a whole on the UI thread.
                PrintServerFiles = buffer;
                #region Filtering
                // Only creates a default filter when Filter is null; an existing filter is left as
                // it is.
                FilterListView();
                CurrentPathIsEmpty = PrintServerFiles.Count == 0;
                // Total is set before free; each setter recomputes the used space, and the free
                // handler runs last only when the free value actually changes.
                TotalDiskSpace = SelectedServer.TotalDiskSpace;
                FreeDiskSpace = SelectedServer.FreeDiskSpace;
                #endregion
            }).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        DispatchManager.Instance.Dispatch(()
            =>
        {
            SetBusy(false);
            IsLoadingFiles = false;
        });
    }

    [RelayCommand]
    async Task GoBackFolder()
    {
        // An empty path means the root folder, so there is nothing to go back to.
        if (string.IsNullOrEmpty(CurrentPath)) return;
        await SetBusyAsync(true, Dispatcher).ConfigureAwait(false);
        try
        {
            // Pop on an empty stack throws; that exception is caught and logged below and the busy
            // flag is still cleared.
            _ = SubFolders.Pop();
            // The remaining segments are joined with "/" to form the new path before files are
            // reloaded.
            CurrentPath = Print3dServerClient.ConvertStackToPath(SubFolders, "/");
            await Refresh().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        await SetBusyAsync(false, Dispatcher).ConfigureAwait(false);
    }

    [RelayCommand]
    void ClearFilter()
    {
        try
        {
            DispatchManager.Instance.Dispatch(()
                =>
            {
                SetBusy(true);
                // A new inactive filter replaces the old one, which also fires OnFilterChanged.
                Filter = new FilterGcodeModel
                {
                    Identifier = FilterIdentifier.PrintServerFiles,
                    IsActive = false,
                };
            });
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        SetBusy(false, Dispatcher);
    }

    [RelayCommand]
    void ExecuteSort()
    {
        try
        {
            SetBusy(true, Dispatcher);
            // With no descriptor set this stays false, so the next sort is ascending.
            bool IsAcending = false;
            if (DefaultSortDescriptor is SortDescriptor desc)
                IsAcending = desc.Direction == ListSortDirection.Ascending;

            DispatchManager.Instance.Dispatch(() =>
            {
                // Only the direction flips: a descending descriptor becomes ascending and the
                // other way round, always by Modified.
                DefaultSortDescriptor = new()
                {
                    PropertyName = nameof(IGcode.Modified),
                    Direction = IsAcending ? ListSortDirection.Descending : ListSortDirection.Ascending
                };
            });
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        SetBusy(false, Dispatcher);
    }

    [RelayCommand]
    void ToggleExtendedView()
    {
        DispatchManager.Instance.Dispatch(()
            =>
        {
            // Persisted by OnExpandExtendedViewChanged.
            ExpandExtendedView = !ExpandExtendedView;
        });
    }

    bool UseSelectedItemCommand_CanExcecute()
        => SelectedPrintServerFile is not null;

    [RelayCommand(CanExecute = nameof(UseSelectedItemCommand_CanExcecute))]
    async Task UseSelectedItem()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher).ConfigureAwait(false);
            if (SelectedPrintServerFile is IGcode gcodeFile)
            {
                double printTime = 0;
                // Volume is divided by 1000 and print time by 3600, each rounded to two decimals;
                // for example, a Volume of 15000 gives 15 and a PrintTime of 7200 gives 2.
                double volume = Math.Round(gcodeFile.Volume / 1000, 2);
                double filament = gcodeFile.Filament;
                printTime = Math.Round(gcodeFile.PrintTime / 3600, 2);

                // Each selection gets a new Id, so picking the same file twice stores two records;
                // the group becomes FilePath and a missing image becomes an empty array.
                TelmeNia.Print3d.SQLite.File3d file = new()
                {
                    Id = Guid.NewGuid(),
                    Name = gcodeFile.FileName,
                    FileName = gcodeFile.FileName,
                    FilePath = gcodeFile.Group,
                    PrintTime = printTime,
                    Volume = volume,
                    Image = gcodeFile.Image ?? [],
                };
                await TelmeNia.Print3d.SQLite.DatabaseHandler.Instance.SetFileWithChildrenAsync(file).ConfigureAwait(false);
                // Flags that stored data changed before returning.
                AppData.DataChanged = true;
                Dictionary<string, object> navparams = new()
                {
                    { "file", file },
                };
                // The new record goes back to the calling page under the key "file".
                _ = await TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.GoBackAsync(navparams).ConfigureAwait(false);
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        await SetBusyAsync(false, Dispatcher).ConfigureAwait(false);
    }
    /// <summary>
    /// Enabled only when at least one file is selected; a null list counts as none.
    /// </summary>
    bool UseSelectedItemsCommand_CanExcecute()
        => SelectedPrintServerFilesList?.Count > 0;

    [RelayCommand(CanExecute = nameof(UseSelectedItemsCommand_CanExcecute))]
    async Task UseSelectedItems()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher).ConfigureAwait(false);

            List<IGcode> files = [];
            // Throws when an item is not an IGcode; that exception is logged and nothing is saved.
            files.AddRange(SelectedPrintServerFilesList.Cast<IGcode>());
            // Loop through the array, starting from the last item
            Stack<IGcode> stack = new(files);
            while (stack.Count > 0)
            {
                IGcode gcodeFile = stack.Pop();

                double printTime = 0;
                double volume = Math.Round(gcodeFile.Volume / 1000, 2);
                double filament = gcodeFile.Filament;
                printTime = Math.Round(gcodeFile.PrintTime / 3600, 2);
                // Files are matched by name only; for a match, only print time and volume are
                // refreshed, and Id, path and image are kept.
                TelmeNia.Print3d.SQLite.File3d? file = ConvertedFiles.FirstOrDefault(f => f.Name == gcodeFile.FileName);
                if (file is null)
                {
                    ConvertedFiles.Add(new TelmeNia.Print3d.SQLite.File3d()
                    {
                        Id = Guid.NewGuid(),
                        Name = gcodeFile.FileName,
                        FileName = gcodeFile.FileName,
                        FilePath = gcodeFile.Group,
                        PrintTime = printTime,
                        Volume = volume,
                        Image = gcodeFile.Image ?? [],
                    });
                }
                else
                {
                    file.PrintTime = printTime;
                    file.Volume = volume;
                }

            }
            // Every converted entry is saved, including entries kept from earlier calls, not only
            // the current selection.
            await TelmeNia.Print3d.SQLite.DatabaseHandler.Instance.SetFilesWithChildrenAsync([.. ConvertedFiles], true).ConfigureAwait(false);
            AppData.DataChanged = true;
            Dictionary<string, object> navparams = new()
            {
                { "files", ConvertedFiles },
            };
            // The caller gets the ConvertedFiles collection itself under the key "files".
            _ = await TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.GoBackAsync(navparams).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        await SetBusyAsync(false, Dispatcher).ConfigureAwait(false);
    }
    #endregion

    #region Methods
    private void FilterListView()
    {
        // Creates a filter only when there is none, starting from the current path with paths not
        // ignored.
        Filter ??= new FilterGcodeModel
        {
            Identifier = FilterIdentifier.PrintServerFiles,
            CurrentPath = CurrentPath,
            IgnorePath = false,
            TimeStamp = DateTime.Now,
        };
    }

    public async Task OnAppearing()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher).ConfigureAwait(false);
            // Settings are reloaded unless IsStartUp is set; while it is set, the server, printers
            // and files are loaded instead.
            if (!IsStartUp)
            {
                LoadSettings();
            }
            else
            {
                if (LastServerId != Guid.Empty)
                    SelectedServer = Servers.FirstOrDefault(server => server.Id == LastServerId);
                // With no matching last server, the first saved server is used.
                if (Servers.Count > 0 && SelectedServer is null)
                    SelectedServer = Servers[0];
                await RefreshPrintersList().ConfigureAwait(false);
                // Files are loaded only after the printer refresh has produced a printer slug.
                if (!string.IsNullOrEmpty(SelectedPrinterSlug))
                {
                    await LoadFilesFromServer().ConfigureAwait(false);
                }
            }
        }
        catch (Exception ex)
        {
            PrintCostCalculator3d.Models.EventLogger.EventManager.Instance.LogError(ex);
        }
        DispatchManager.Instance.Dispatch(()
            =>
        {
            // Clearing IsStartUp means the next appearance takes the settings-reload path.
            IsStartUp = false;
            SetBusy(false);
        });
    }
    #endregion

    #region On Changed
    partial void OnExpandExtendedViewChanged(bool value)
    {
        // Skipped while settings are loading, so restoring the value does not write it straight
        // back.
        if (!IsLoading)
        {
            SettingsApp.RepetierServerPro_ExpandExtendedView = value;
            TelmeNia.Maui.MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.RepetierServerPro_ExpandExtendedView);
        }
    }
    partial void OnFilterChanged(FilterGcodeModel? value)
    {
        if (value is not null)
            FilterListView();
    }
    /// <summary>
    /// Used space is total minus free; for example, total 1000 and free 250 give 750 used and 75
    /// percent, rounded here to two decimals.
    /// </summary>
    partial void OnFreeDiskSpaceChanged(long value)
    {
        UsedDiskspace = TotalDiskSpace - FreeDiskSpace;
        UsedDiskspacePercentage = Math.Round(Convert.ToDouble(UsedDiskspace) / Convert.ToDouble(TotalDiskSpace) * 100, 2);
    }
    /// <summary>
    /// Same as the free-space handler but without rounding the percentage.
    /// </summary>
    partial void OnTotalDiskSpaceChanged(long value)
    {
        UsedDiskspace = TotalDiskSpace - FreeDiskSpace;
        UsedDiskspacePercentage = Convert.ToDouble(UsedDiskspace) / Convert.ToDouble(TotalDiskSpace) * 100;
    }
    partial void OnCurrentPathChanged(string value)
    {
        // Only creates a filter when none is set.
        FilterListView();
    }
    partial void OnSelectedServerChanged(IPrint3dServerClient? value)
    {
        // The id is only assigned to the setting here; OnSelectedPrinterSlugChanged is what saves
        // it.
        if (value is not null && !IsLoading)
        {
            SettingsApp.PrintServer_LastUsedServer = value.Id.ToString();
        }
        DispatchManager.Instance.Dispatch(async () =>
        {
            // The printer list and slug are cleared before Refresh, so Refresh fetches printers
            // for the new server instead of reusing the old ones.
            PrintServerPrinters = [];
            SelectedPrinterSlug = string.Empty;
            await Refresh().ConfigureAwait(false);
        });
    }
    partial void OnSelectedPrinterSlugChanged(string value)
    {
        // Selecting a printer saves the id of its server as the last used server, which
        // LoadSettings reads back.
        if (!IsLoading && SelectedServer is not null)
        {
            SettingsApp.PrintServer_LastUsedServer = SelectedServer.Id.ToString();
            TelmeNia.Maui.MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.PrintServer_LastUsedServer);
        }
    }
    /// <summary>
    /// Changing the printer dispatches a Refresh, so files are reloaded for the new printer's slug;
    /// a null printer leaves the slug unchanged.
    /// </summary>
    partial void OnSelectedPrintServerPrinterChanged(IPrinter3d? value)
    {
        if (value is not null)
        {
            SelectedPrinterSlug = value.Slug;
            DispatchManager.Instance.Dispatch(Refresh);
        }
    }
    #endregion
}
