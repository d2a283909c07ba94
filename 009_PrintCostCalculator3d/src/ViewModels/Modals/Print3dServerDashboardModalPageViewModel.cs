/*
 * View model for a modal dashboard that shows one remote 3D print server: its files, file groups,
 * printers, webcams, active toolhead and heaters. Navigation passes a client id, which is matched
 * against AvailableServers to pick the Client. Picking a Client refreshes the server in the
 * background, then on the UI thread subscribes to its toolhead and heater events and copies its
 * collections into the bindable properties. A filter change, a page load or a later appearance
 * queues a refresh, and disappearing stops the server client without waiting for it.
 */
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Settings;
using Syncfusion.Maui.DataSource;
using System.Collections;
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Print3dServer.Core.Events;
using TelmeNia.API.Print3dServer.Core.Interfaces;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class Print3dServerDashboardModalPageViewModel : AppViewModel, IQueryAttributable {
    #region Properties

    #region Attributes
    [ObservableProperty]
    public partial bool HasChanges { get; set; } = false;

    [ObservableProperty]
    public partial bool IsEdit { get; set; } = false;

    [ObservableProperty]
    bool showAdditionalAttributes = true;
    /// <summary>
    /// The IsLoading guard keeps LoadSettings from writing the stored value straight back to
    /// settings while it copies that value in.
    /// </summary>
    partial void OnShowAdditionalAttributesChanged(bool value) {
        if (IsLoading) return;
        SettingsApp.Material_ShowAdditionalAttributes = value;
        MauiSettingsGeneric<SettingsApp>.SaveSetting<bool>(setting => SettingsApp.Material_ShowAdditionalAttributes);
    }

    [ObservableProperty]
    Guid clientId = Guid.Empty;
    /// <summary>
    /// If no server has this id, or AvailableServers is null, Client becomes null and
    /// OnClientChanged does nothing.
    /// </summary>
    partial void OnClientIdChanged(Guid value) {
        Client = AvailableServers?.FirstOrDefault(s => s.Id == value);
    }

    [ObservableProperty]
    public partial IPrint3dServerClient? Client { get; set; } = null;
    /// <summary>
    /// The UI-thread step reads Client again rather than using value, so handlers and collections
    /// come from whichever client is current when the dispatch runs. Each non-null assignment
    /// attaches the handlers again.
    /// </summary>
    partial void OnClientChanged(IPrint3dServerClient? value) {
        if (value != null) {
            Task.Run(async () => {
                await RefreshServerAsync(value);

                await DispatchManager.Instance.DispatchAsync(() => {
                    if (Client != null) {
                        Client.ToolheadChanged += Client_ToolheadChanged;
                        Client.HeaterChanged += Client_HeaterChanged;
                        Gcodes = Client.Files;
                        GcodeGroups = Client.Groups;
                        RemotePrinters = Client.Printers;
                        WebCams = Client.WebCams;
                        ActiveToolhead = Client.ActiveToolhead;
                    }
                });
            });
        }
    }

    /// <summary>
    /// Only heated-bed and heated-chamber updates are stored. Any other heater type is ignored.
    /// </summary>
    private void Client_HeaterChanged(object? sender, HeaterChangedEventArgs e) {
        DispatchManager.Instance.Dispatch(() => {

            switch (e.Type) {
                case Printer3dHeaterType.HeatedBed:
                    ActiveHeatedBed = e.Heater;
                    break;
                case Printer3dHeaterType.HeatedChamber:
                    ActiveHeatedChamber = e.Heater;
                    break;
            }
        });
    }
    private void Client_ToolheadChanged(object? sender, ToolheadChangedEventArgs e) {
        DispatchManager.Instance.Dispatch(() => {
            ActiveToolhead = e.Toolhead;
        });
    }

    [ObservableProperty]
    public partial Print3dServerTarget Target { get; set; }

    [ObservableProperty]
    public partial FilterGcodeModel? Filter { get; set; } = new() {
        Identifier = FilterIdentifier.PrintServerFiles
    };
    /// <summary>
    /// Any assignment of Filter, including one from navigation, leads to a refresh through
    /// FilterListView.
    /// </summary>
    partial void OnFilterChanged(FilterGcodeModel? value) {
        FilterListView();
    }

    #endregion

    #region General

    [ObservableProperty]
    public partial IToolhead? ActiveToolhead { get; set; } = null;

    [ObservableProperty]
    public partial IHeaterComponent? ActiveHeatedBed { get; set; } = null;

    [ObservableProperty]
    public partial IHeaterComponent? ActiveHeatedChamber { get; set; } = null;

    [ObservableProperty]
    public partial IPrint3dJobStatus? ActiveJob { get; set; } = null;

    [ObservableProperty]
    public partial byte[] ActivePrintImage { get; set; } = [];

    [ObservableProperty]
    public partial ObservableCollection<IWebCamConfig> WebCams { get; set; } = [];

    [ObservableProperty]
    public partial ObservableCollection<IPrinter3d> RemotePrinters { get; set; } = [];


    #endregion

    #region Files

    [ObservableProperty]
    public partial ObservableCollection<IGcode> Gcodes { get; set; } = [];

    [ObservableProperty]
    public partial ObservableCollection<IGcodeGroup> GcodeGroups { get; set; } = [];

    [ObservableProperty]
    public partial IList SelectedGcodeList { get; set; } = new ArrayList();

    /// <summary>
    /// Starts descending by FileName. ExecuteSort flips this direction.
    /// </summary>
    [ObservableProperty]
    public partial SortDescriptor DefaultSortDescriptor { get; set; } = new SortDescriptor() { Direction = Syncfusion.Maui.DataSource.ListSortDirection.Descending, PropertyName = "FileName" };

    #endregion

    #endregion

    #region Constructor
    public Print3dServerDashboardModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider) {
        Dispatcher = dispatcher;
        Provider = provider;

        LoadSettings();
    }
    /// <summary>
    /// Sets IsLoading around the copy so OnShowAdditionalAttributesChanged skips saving.
    /// </summary>
    void LoadSettings() {
        base.LoadSettings();
        IsLoading = true;
        ShowAdditionalAttributes = SettingsApp.Material_ShowAdditionalAttributes;
        IsLoading = false;
    }
    #endregion

    #region Commands
    [RelayCommand]
    Task<bool> GoBack() => Back();


    [RelayCommand]
    async Task Refresh() {
        try {
            await DispatchManager.Instance.DispatchAsync(() => {
                SetBusy(true);
                IsRefreshing = true;
            });
            // With no client, only the busy flags toggle.
            if (Client != null) {
                await RefreshServerAsync(Client);

                await DispatchManager.Instance.DispatchAsync(() => {
                    Gcodes = Client.Files;
                    GcodeGroups = Client.Groups;
                    RemotePrinters = Client.Printers;
                    WebCams = Client.WebCams;
                    ActiveToolhead = Client.ActiveToolhead;
                });
            }
        } catch (Exception exc) {
            EventManager.Instance.LogError(exc, false);
        }
        await DispatchManager.Instance.DispatchAsync(() => {
            SetBusy(false);
            IsRefreshing = false;
        });
    }

    [RelayCommand]
    void ClearFilter() {
        try {
            DispatchManager.Instance.Dispatch(() => {
                SetBusy();
                Filter = new() {
                    Identifier = FilterIdentifier.PrintServers,
                    IsActive = false,
                };
            });
        } catch (Exception exc) {
            EventManager.Instance.LogError(exc, false);
        }
        SetBusy(false, Dispatcher);
    }

    [RelayCommand]
    void ExecuteSort() {
        try {
            SetBusy(true, Dispatcher);
            // If the descriptor is null, it counts as descending, so the next sort is ascending.
            bool IsAcending = false;
            if (DefaultSortDescriptor != null) {
                IsAcending = DefaultSortDescriptor.Direction == Syncfusion.Maui.DataSource.ListSortDirection.Ascending;
            }
            DispatchManager.Instance.Dispatch(() => {
                // A new descriptor is assigned so the property raises a change notification.
                // Example: starting from Descending, IsAcending is false, so the new direction is
                // Ascending, and the next call goes back to Descending. The sort field stays
                // FileName.
                DefaultSortDescriptor = new SortDescriptor() {
                    PropertyName = "FileName",
                    Direction = IsAcending ? Syncfusion.Maui.DataSource.ListSortDirection.Descending : Syncfusion.Maui.DataSource.ListSortDirection.Ascending
                };
            });
        } catch (Exception exc) {
            EventManager.Instance.LogError(exc, false);
        }
        SetBusy(false, Dispatcher);
    }
    #endregion

    #region Methods
    /// <summary>
    /// A null filter is replaced by an inactive default before the refresh is queued on a
    /// background thread.
    /// </summary>
    void FilterListView() {
        if (Filter == null) {
            Filter = new FilterGcodeModel() {
                Identifier = FilterIdentifier.PrintServerFiles,
                IsActive = false
            };
        }
        Task.Run(Refresh);
    }
    #endregion

    #region QueryAttributable
    /// <summary>
    /// Each value is applied only when its key is present and the value has the expected type.
    /// Setting ClientId selects and loads the matching client, and setting Filter queues a refresh.
    /// The explicit notifications fire even when the value is unchanged.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query) {
        // Transfer data
        if (query.TryGetValue("target", out object? _target) && _target is Print3dServerTarget target) {
            Target = target;
            OnPropertyChanged(nameof(Target));
        }
        if (query.TryGetValue("client_id", out object? _clientId) && _clientId is Guid clientId) {
            ClientId = clientId;
            OnPropertyChanged(nameof(ClientId));
        }
        if (query.TryGetValue("filter-printserverfiles", out object? _filter) && _filter is FilterGcodeModel filter) {
            Filter = filter;
            OnPropertyChanged(nameof(Filter));
        }
    }
    #endregion

    #region Events
    public void Pages_Loaded(object? sender, EventArgs e) {
        // Fire-and-forget, so the Loaded event returns at once and errors are handled inside
        // OnLoadedAsync.
        _ = Task.Run(OnLoadedAsync);
    }
    async Task OnLoadedAsync() {
        try {
            SetBusy(true, Dispatcher);

            // When shared data has changed, a full Refresh replaces the collections and the flag
            // is reset with a new refresh time. Otherwise settings and instance data are reloaded,
            // and only the server status is refreshed.
            if (AppData.DataChanged) {
                await Task.Run(Refresh);
                AppData.DataChanged = false;
                AppData.LastRefresh = DateTime.Now;
            } else {
                LoadSettings();

                await DispatchManager.Instance.DispatchAsync(UpdateFromInstanceData);

                // Covers a client id that arrived before AvailableServers held the matching
                // server.
                if (Client == null && ClientId != Guid.Empty) {
                    Client = AvailableServers.FirstOrDefault(s => s.Id == ClientId);
                }
                await RefreshServerAsync(Client);
            }

            await base.OnLoadedAsync();
        } catch (Exception exc) {
            EventManager.Instance.LogError(exc, true);
        }
        // Outside the try, so the busy state is cleared after a logged failure too.
        SetBusy(false, Dispatcher);
    }

    /// <summary>
    /// Busy is set and cleared again right away, because the load runs in the background and
    /// manages its own busy state.
    /// </summary>
    public void OnAppearing() {
        try {
            base.OnAppearing();
            
            SetBusy(true, Dispatcher);
            // While IsStartUp is set, no load is started from here. Both flags are then cleared on
            // the UI thread, so later appearances reload settings and data.
            if (!IsStartUp) {
                LoadSettings();
                _ = Task.Run(OnLoadedAsync);
            }
            DispatchManager.Instance.Dispatch(() => {
                IsStartingUp = false;
                IsStartUp = false;
            });
        } catch (Exception exc) {
            EventManager.Instance.LogError(exc, true);
        }
        SetBusy(false, Dispatcher);
    }

    public void OnDisappearing() {
        base.OnDisappearing();
        // The stop runs in the background and is not awaited, so the page closes without waiting
        // for the server client to stop.
        if (Client != null) {
            _ = Task.Run(async () => {
                await StopServerAsync(Client);
            });
        }

    }

    #endregion
}
