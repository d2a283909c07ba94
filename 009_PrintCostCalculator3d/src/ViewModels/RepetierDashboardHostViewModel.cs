/*
 * Hosts a tabbed dashboard for a Repetier print server. It loads persisted settings, binds one
 * RepetierClient chosen by server name, and opens one control-panel tab per printer slug.
 * OnViewVisibleAsync runs the usual sequence: settings load, then InitServer, then RefreshAction,
 * which fetches printers and external commands and connects the websocket. Refresh requests arrive
 * as string-token messages on WeakReferenceMessenger, and their handlers query the shared Instance
 * and store results in observable properties whose change hooks rebroadcast them to the tab views.
 * A DispatcherTimer works as a watchdog that rechecks the server and refreshes state and job info
 * for every open tab, and settings properties write back to the database only while IsLoading is
 * false.
 */
using TelmeNia.API.Repetier;
using TelmeNia.API.Repetier.Enum;
using TelmeNia.API.Repetier.Models;
using TelmeNia.Shared.Utility;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Dragablz;
using Firebase.Database.Query;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Xaml.Behaviors.Media;
using Newtonsoft.Json;
using PrintCostCalculator3d.Controls;
using PrintCostCalculator3d.DataBaseModels;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.FileIO;
using PrintCostCalculator3d.Models.Messaging;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using EventManager = PrintCostCalculator3d.Models.EventLogger.EventManager;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class RepetierDashboardHostViewModel : ViewModelBase
    {
        #region Private Variables

        /// <summary>
        /// Used to show the error, offline and printer-selection dialogs with this view model as
        /// their context; the constructor assigns it as its first step.
        /// </summary>
        readonly MahApps.Metro.Controls.Dialogs.IDialogCoordinator? _dialogCoordinator;
        /// <summary>
        /// Cancellation source swapped out by StopTimer. OnRestartTimer creates one before it calls
        /// StopTimer, so the null check there passes.
        /// </summary>
        CancellationTokenSource? cancellationTimer;
        /// <summary>
        /// Watchdog timer. InitServer sets its Tick handler and Interval, and
        /// OnWebSocketIntervalChanged updates its Interval in whole seconds. It is stopped by
        /// OnClose, by OnViewHide, and by a tick that finds the server offline.
        /// </summary>
        readonly System.Windows.Threading.DispatcherTimer _dispatcherTimer = new();
        /// <summary>
        /// Id passed to each new DragablzTabItem. AddTab and AddTabAction increment it before they
        /// show the dialog, so a cancelled selection still uses up a number.
        /// </summary>
        int _tabId = 0;
        /// <summary>
        /// Holds the expanded profile width. It is loaded from settings, saved here when the panel
        /// collapses, and restored when the panel expands again.
        /// </summary>
        double _tempProfileWidth = 0;
        /// <summary>
        /// Reentrancy guard. ResizeProfile clears it while it sets ProfileWidth or
        /// ExpandProfileView, so the change hooks of those two properties do not call ResizeProfile
        /// back.
        /// </summary>
        bool _canProfileWidthChange = true;
        #region Settings
        [ObservableProperty] bool isFirstStart = true;
        [ObservableProperty] bool isEdit = false;
        /// <summary>
        /// Copied from Instance.PingCounter on every websocket message and written to the warning
        /// log by each watchdog tick.
        /// </summary>
        [ObservableProperty] int pingCounter = 0;
        [ObservableProperty] bool showNote = true;
        [ObservableProperty] bool enableLogging = true;
        [ObservableProperty] bool showCurrentConnectionInfos = true;
        [ObservableProperty] bool isConnecting = false;
        [ObservableProperty] bool isOnline = false;
        /// <summary>
        /// Set from websocket text that mentions a session, or from a session-changed event.
        /// </summary>
        [ObservableProperty] EventSession? sessionId;
        /// <summary>
        /// Watchdog period in whole seconds. LoadDatabaseSettingsAction assigns it together with
        /// UpdateInterval from the same stored value, and its change hook persists it and retimes
        /// the timer.
        /// </summary>
        [ObservableProperty] int webSocketInterval = 0;
        [ObservableProperty] bool isListeningToWebsocket = false;
        [ObservableProperty] bool closeWebSocketWhenLeaving = false;
        [ObservableProperty] Guid lastUsedServerId = Guid.Empty;
        [ObservableProperty] string server = string.Empty;
        [ObservableProperty] ObservableCollection<RepetierClient> servers = [];
        /// <summary>
        /// Starts as RepetierClient.Instance. InitServer replaces it when Servers holds an entry
        /// whose ServerName equals Server.
        /// </summary>
        [ObservableProperty] RepetierClient instance = RepetierClient.Instance;
        [ObservableProperty] int updateInterval = GlobalStaticConfiguration.RepetierServerPro_DefaultUpdateInterval;
        [ObservableProperty] RepetierPrinterConfig serverSettings;

        /// <summary>
        /// The watchdog tick sets this to true when the server is online. OnRestartTimer clears it
        /// and checks it again after a delay.
        /// </summary>
        [ObservableProperty] bool fetchPrinterDataViaTimer = false;
        [ObservableProperty] RepetierCurrentPrintInfo currentJobInfo;
        [ObservableProperty] ObservableCollection<RepetierMessage> repetierMessages = [];
        [ObservableProperty] ObservableCollection<RepetierWebCallAction> webCalls = [];
        [ObservableProperty] ObservableCollection<RepetierModel> files = [];
        [ObservableProperty] ObservableCollection<string> modelGroups = [];
        [ObservableProperty] RepetierPrinterState currentPrinterState;
        [ObservableProperty] ObservableCollection<ExternalCommand> externalCommands = [];
        [ObservableProperty] string defaultPrinter = string.Empty;
        [ObservableProperty] ObservableCollection<RepetierPrinter> printers = [];
        [ObservableProperty] int selectedTabIndex = 0;
        [ObservableProperty] bool expandProfileView = false;
        /// <summary>
        /// Bound width of the profile panel. Its change hook persists widths that are not the
        /// collapsed width and keeps ExpandProfileView in step with the width.
        /// </summary>
        [ObservableProperty] GridLength profileWidth;
        #endregion
        #endregion

        #region Interface

        /// <summary>
        /// Dragablz inter-tab client tagged with the dashboard application name, used when tabs
        /// move between windows.
        /// </summary>
        public IInterTabClient InterTabClient { get; }
        /// <summary>
        /// Holds one entry per open printer. Header holds the printer slug, which AddTabByNameAsync
        /// uses to avoid duplicates and the watchdog passes to its refresh calls.
        /// </summary>
        public ObservableCollection<DragablzTabItem> TabItems { get; private set; }
        #endregion

        /// <summary>
        /// Every step runs inside one try, so a failure is logged and the steps after it are
        /// skipped. At this point Servers is still its empty initial collection, so InitServer
        /// matches nothing; the client is bound later by OnViewVisibleAsync, once settings are
        /// loaded.
        /// </summary>
        public RepetierDashboardHostViewModel(MahApps.Metro.Controls.Dialogs.IDialogCoordinator dialogCoordinator, string server)
        {
            try
            {
                #region Init

                _dialogCoordinator = dialogCoordinator;
                Server = server;
                IsLicenseValid = LicenseManager.LicensesIsValid;
                // Keeps IsLicenseValid current for RefreshDashboardCommand without polling
                // LicenseManager.
                LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
                InitServer();
                InterTabClient = new DragablzInterTabClient(ApplicationName.RepetierServerProDashboard);
                InitTabs();
                #endregion

                #region Messages
                // RegisterMessages must run once per instance, because the toolkit messenger
                // rejects a second registration of the same recipient, message type and token.
                RegisterMessages();
                #endregion
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex, false);
            }
        }

        #region Tabs
        /// <summary>
        /// Gives TabItems a fresh empty collection. Tabs are added afterwards through
        /// AddTabByNameAsync.
        /// </summary>
        void InitTabs()
        {
            try
            {
                TabItems = [];
                if (TabItems.Count > 0)
                {
                    if (TabItems[TabItems.Count - 1].View is RepetierServerProControlPanelView control)
                        System.Threading.Tasks.Task.Run(control.OnViewVisibleAsync);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex, false);
            }

        }
        #endregion

        #region Server

        /// <summary>
        /// Looks up the configured server by name. When no entry matches, Instance, its handlers
        /// and the timer are left untouched.
        /// </summary>
        void InitServer()
        {
            try
            {
                if (Servers?.FirstOrDefault(s => s.ServerName == Server) is RepetierClient server)
                {
                    if (this.Instance is not null)
                    {
                        this.Instance.Error -= Server_Error;
                        this.Instance.WebSocketDataReceived -= Server_WebSocketDataReceived;
                    }
                    this.Instance = server;
                    // Handlers are removed from the previous client before being added, so
                    // repeated calls from OnViewVisibleAsync do not stack them.
                    this.Instance.Error -= Server_Error;
                    this.Instance.WebSocketDataReceived -= Server_WebSocketDataReceived;
                    this.Instance.Error += Server_Error;
                    this.Instance.WebSocketDataReceived += Server_WebSocketDataReceived;
                    // Assigning LastUsedServerId persists it through OnLastUsedServerIdChanged,
                    // unless settings are being loaded.
                    LastUsedServerId = Instance.Id;
                    // Watch dog
                    _dispatcherTimer.Tick -= DispatcherTimer_Tick;
                    _dispatcherTimer.Tick += DispatcherTimer_Tick;
                    // WebSocketInterval counts seconds, so a value of 5 gives a tick every 5
                    // seconds.
                    _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, WebSocketInterval);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex, false);
            }
        }

        #endregion

        #region Messages

        /// <summary>
        /// Each lambda uses its recipient argument r instead of capturing this, so the messenger
        /// holds the view model only weakly. Delivery needs both the message type and the token
        /// string from Messages to match the sender's exactly.
        /// </summary>
        private void RegisterMessages()
        {
            WeakReferenceMessenger.Default.Register<RepetierDashboardHostViewModel, object, string>(this, Messages.OnRestartTimer.ToString(), async (r, m) => await r.OnRestartTimer(m));
            // Timer
            WeakReferenceMessenger.Default.Register<RepetierDashboardHostViewModel, object, string>(this, Messages.OnTimerStopped.ToString(), (r, m) => r.OnTimerStopped(m));
            WeakReferenceMessenger.Default.Register<RepetierDashboardHostViewModel, RepetierClient, string>(this, Messages.OnCheckServerConnection.ToString(), async (r, m) => await r.OnCheckServerConnection(m));

            // This handler forwards this view model, matching the RepetierDashboardHostViewModel
            // type of the OnRefreshData registration below. The messenger routes by exact type.
            WeakReferenceMessenger.Default.Register<RepetierDashboardHostViewModel, Tuple<RepetierClient, string>, string>(this, Messages.OnServerSettingsChanged.ToString(), (r, m) => r.OnServerSettingsChanged(m));
            WeakReferenceMessenger.Default.Register<RepetierDashboardHostViewModel, object, string>(this, Messages.OnRefreshSettings.ToString(), (r, m) => r.OnRefreshSettings(m));
            // OnServerSettingsChanged sends on this token, so a server settings change ends in a
            // full RefreshAction. Every host view model registered for this token receives it too.
            WeakReferenceMessenger.Default.Register<RepetierDashboardHostViewModel, RepetierDashboardHostViewModel, string>(this, Messages.OnRefreshData.ToString(), async (r, m) => await r.OnRefreshData(m));

            // These handlers and the four registrations below them receive a tuple of the client
            // and a printer slug.
            WeakReferenceMessenger.Default.Register<RepetierDashboardHostViewModel, Tuple<RepetierClient, string>, string>(this, Messages.OnRefreshPrinterState.ToString(), async (r, m) => await r.OnRefreshPrinterState(m));
            WeakReferenceMessenger.Default.Register<RepetierDashboardHostViewModel, Tuple<RepetierClient, string>, string>(this, Messages.OnRefreshMessages.ToString(), async (r, m) => await r.OnRefreshMessages(m));
            WeakReferenceMessenger.Default.Register<RepetierDashboardHostViewModel, Tuple<RepetierClient, string>, string>(this, Messages.OnRefreshWebCalls.ToString(), async (r, m) => await r.OnRefreshWebCalls(m));

            WeakReferenceMessenger.Default.Register<RepetierDashboardHostViewModel, Tuple<RepetierClient, string>, string>(this, Messages.OnRefreshCurrentJobInfo.ToString(), async (r, m) => await r.OnRefreshCurrentJobInfo(m));
            WeakReferenceMessenger.Default.Register<RepetierDashboardHostViewModel, Tuple<RepetierClient, string>, string>(this, Messages.OnRefreshFiles.ToString(), async (r, m) => await r.OnRefreshFiles(m));
            WeakReferenceMessenger.Default.Register<RepetierDashboardHostViewModel, Tuple<RepetierClient, string>, string>(this, Messages.OnRefreshPrintServerSettings.ToString(), async (r, m) => await r.OnRefreshPrintServerSettings(m));
            WeakReferenceMessenger.Default.Register<RepetierDashboardHostViewModel, RepetierClient, string>(this, Messages.OnRefreshConnectionSettings.ToString(), async (r, m) => await r.OnRefreshConnectionSettings(m));

            // Lets other views ask for the websocket to be reopened on the current Instance.
            WeakReferenceMessenger.Default.Register<RepetierDashboardHostViewModel, RepetierClient, string>(this, Messages.OnWebSocketReconnect.ToString(), (r, m) => r.OnWebSocketReconnect(m));

            WeakReferenceMessenger.Default.Register<RepetierDashboardHostViewModel, RepetierClient, string>(this, Messages.OnRefreshExternalCommands.ToString(), async (r, m) => await r.OnRefreshExternalCommands(m));
        }
        #endregion

        #region Events
        /// <summary>
        /// Keeps IsLicenseValid, and with it RefreshCommand_CanExecute, in step with license
        /// changes. A null argument is ignored.
        /// </summary>
        private void LicenseManager_OnLicenseStateChanged(object? sender, Models.Events.LicenseStateChangedEventArgs? e)
        {
            if (e is null)
                return;
            IsLicenseValid = e.IsLicenseValid;
        }
        /// <summary>
        /// Only logs the error, tagged with the RepetierServerPanel name; it does not change any
        /// connection state.
        /// </summary>
        private void Server_Error(object? sender, EventArgs e)
        {
            LogHelper.LogErrorFormatThreadSave(logger, Strings.EventExceptionOccurredFormated, nameof(RepetierServerPanel), e?.ToString());
        }
        /// <summary>
        /// Turns a server messages change into an OnRefreshMessages request for the printer named
        /// in the event. OnRefreshMessages here handles it, and so does any other registered
        /// recipient.
        /// </summary>
        private void Server_MessagesChanged(object? sender, RepetierMessagesChangedEventArgs e)
        {
            WeakReferenceMessenger.Default.Send(new Tuple<RepetierClient, string>(this.Instance, e.Printer), Messages.OnRefreshMessages.ToString());
        }
        /// <summary>
        /// Job changes reuse the same OnRefreshMessages token as Server_MessagesChanged.
        /// </summary>
        private void Server_JobsChanged(object? sender, RepetierJobsChangedEventArgs e)
        {
            WeakReferenceMessenger.Default.Send(new Tuple<RepetierClient, string>(this.Instance, e.Printer), Messages.OnRefreshMessages.ToString());
        }
        private void Server_JobFinished(object? sender, RepetierJobFinishedEventArgs e)
        {
        }

        /// <summary>
        /// The pattern match only guards against a null argument before the session is copied.
        /// </summary>
        private void Server_SessionChanged(object? sender, RepetierEventSessionChangedEventArgs e)
        {
            if (e is RepetierEventSessionChangedEventArgs session)
                this.SessionId = session.Sesson;
        }
        /// <summary>
        /// Called for every websocket message. It mirrors the client's listening flag and ping
        /// counter, then inspects the raw text.
        /// </summary>
        private void Server_WebSocketDataReceived(object? sender, RepetierWebsocketEventArgs e)
        {
            try
            {
                IsListeningToWebsocket = this.Instance?.IsListeningToWebsocket ?? false;
                PingCounter = this.Instance?.PingCounter ?? 0;
                if (e.Message is not null)
                {
                    string data = e.Message;
                    // Any message whose text contains "session" in any letter case is deserialized
                    // whole as an EventSession. A JSON error there is caught and logged below.
                    if (data.ToLower().Contains("session"))
                    {
                        SessionId = JsonConvert.DeserializeObject<EventSession>(data);
                    }
                    // Logging follows the stored RepetierServerPro_EnableLogging setting, which is
                    // read on each message with true as its default; the EnableLogging property is
                    // not used here.
                    if (DatabaseHandler.Instance.GetSettingsObject(ApplicationSettingsKey.RepetierServerPro_EnableLogging, true))
                        LogHelper.LogInfoFormatThreadSave(logger, Strings.EventWebSocketMessageReceivedFormated, data);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex, false);
            }

        }
        /// <summary>
        /// Declared async void because it is an event handler, and the try/catch keeps exceptions
        /// from escaping to the dispatcher. The checks run on the thread pool so the UI thread is
        /// not blocked while the server answers.
        /// </summary>
        private async void DispatcherTimer_Tick(object? sender, EventArgs e)
        {
            try
            {
                // Logs the current ping count as a warning on every tick while EnableLogging is
                // set.
                if (EnableLogging)
                    LogHelper.LogWarningFormatThreadSave(logger, Strings.EventWebSocketClosedFormated, PingCounter);
                await Task.Run(async () =>
                {
                    await this.Instance?.CheckOnlineAsync(10000);
                    // An offline result stops the timer instead of refreshing anything.
                    if (Instance.IsOnline)
                    {
                        FetchPrinterDataViaTimer = true;

                        List<Task> tasks = [];
                        // With two open tabs this starts four requests, one state refresh and one
                        // job-info refresh per printer slug, and then waits for all of them
                        // together.
                        foreach (DragablzTabItem item in TabItems)
                        {
                            string printer = item.Header;
                            tasks.Add(OnRefreshPrinterState(new(Instance, printer)));
                            tasks.Add(OnRefreshCurrentJobInfo(new(Instance, printer)));
                        }

                        await Task.WhenAll(tasks);
                    }
                    else _dispatcherTimer.Stop();
                });
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex, false);
            }
        }

        /// <summary>
        /// Cancels the client's outstanding requests and the timer token, then waits 250 ms.
        /// OnTimerStarted is sent only if FetchPrinterDataViaTimer is still false after that wait,
        /// so a watchdog tick that set it in the meantime suppresses the message. All exceptions
        /// are swallowed.
        /// </summary>
        private async Task OnRestartTimer(object instance)
        {
            try
            {
                // Creating the source first means the null check in StopTimer passes, so its
                // exchange-and-cancel always runs.
                this.cancellationTimer = new CancellationTokenSource();
                this.Instance.CancelCurrentRequests();
                StopTimer();
                FetchPrinterDataViaTimer = false;
                await Task.Delay(250);
                if (!FetchPrinterDataViaTimer)
                {
                    FetchPrinterDataViaTimer = true;
                    // A further 150 ms pause comes before the OnTimerStarted message, which
                    // carries Instance.
                    await Task.Delay(150);
                    WeakReferenceMessenger.Default.Send(Instance, Messages.OnTimerStarted.ToString());
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Cancels requests, closes the websocket and asks for a connection check. This class
        /// handles that OnCheckServerConnection message itself through CheckOnlineAsync.
        /// </summary>
        private void OnTimerStopped(object instance)
        {
            try
            {
                this.Instance.CancelCurrentRequests();
                this.Instance.DisconnectWebSocket();
                WeakReferenceMessenger.Default.Send(Instance, Messages.OnCheckServerConnection.ToString());
            }
            catch (Exception) { }
        }

        private async Task OnCheckServerConnection(object instance)
        {
            try
            {
                await this.Instance.CheckOnlineAsync(10000);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Handles the OnServerSettingsChanged message. It is separate from the generated partial
        /// hook of the same name, which takes a RepetierPrinterConfig, and it forwards into
        /// OnRefreshData.
        /// </summary>
        private void OnServerSettingsChanged(Tuple<RepetierClient, string> instance)
        {
            try
            {
                WeakReferenceMessenger.Default.Send(this, Messages.OnRefreshData.ToString());
            }
            catch (Exception) { }
        }
        private void OnSettingsChanged(object instance)
        {
        }
        /// <summary>
        /// Runs a full RefreshAction. That method logs its own errors, and this catch discards
        /// anything left over.
        /// </summary>
        private async Task OnRefreshData(RepetierDashboardHostViewModel instance)
        {
            try
            {
                await RefreshAction();
            }
            catch (Exception) { }
        }
        private void OnRefreshSettings(object instance)
        {
        }

        /// <summary>
        /// Loads models and model groups only when the client is ready and passes the online check.
        /// The results replace Files and ModelGroups, and the Files hook broadcasts OnFilesChanged.
        /// </summary>
        private async Task OnRefreshFiles(Tuple<RepetierClient, string> instance)
        {
            try
            {
                string printer = instance.Item2;
                if (Instance.IsReady)
                {
                    await Instance.CheckOnlineAsync(10000);
                    if (Instance.IsOnline)
                    {
                        Files = await Instance.GetModelsAsync(string.Empty, RepetierImageType.ImageOrDefault);
                        ModelGroups = await Instance.GetModelGroupsAsync();
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Uses the same readiness and online guard as OnRefreshFiles. The new list replaces
        /// ExternalCommands in full.
        /// </summary>
        private async Task OnRefreshExternalCommands(RepetierClient instance)
        {
            try
            {
                if (Instance.IsReady)
                {
                    await Instance.CheckOnlineAsync(10000);
                    if (Instance.IsOnline)
                    {
                        ExternalCommands = await Instance.GetExternalCommandsAsync();
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// The printer named in the message is first marked active on the server, before the
        /// readiness and online checks. The config fetched afterwards is stored in ServerSettings,
        /// whose hook sends OnPrintServerSettingsChanged.
        /// </summary>
        private async Task OnRefreshPrintServerSettings(Tuple<RepetierClient, string> instance)
        {
            try
            {
                string printer = instance.Item2;
                await Instance.SetPrinterActiveAsync(printer, true);
                if (Instance.IsReady)
                {
                    await Instance.CheckOnlineAsync(10000);
                    if (Instance.IsOnline)
                    {
                        ServerSettings = await Instance.GetPrinterConfigAsync(string.Empty);
                    }
                }
            }
            catch (Exception) { }
        }
        private async Task OnRefreshConnectionSettings(RepetierClient instance)
        {
            try
            {
                if (Instance.IsReady)
                {
                    await Instance.CheckOnlineAsync(10000);
                    if (Instance.IsOnline)
                    {
                        
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// This handler and the three below it skip the IsReady and online checks. A null message
        /// returns early, all four query this.Instance, and any errors are swallowed.
        /// </summary>
        private async Task OnRefreshMessages(Tuple<RepetierClient, string> instance)
        {
            try
            {
                if (instance is null) return;
                string printer = instance.Item2;
                RepetierMessages = await this.Instance.GetMessagesAsync(string.Empty);
            }
            catch (Exception) { }
        }

        private async Task OnRefreshWebCalls(Tuple<RepetierClient, string> instance)
        {
            try
            {
                if (instance is null) return;
                string printer = instance.Item2;
                WebCalls = await this.Instance.GetWebCallActionsAsync();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A null response leaves CurrentPrinterState unchanged. Otherwise its Printer part is
        /// stored and broadcast as OnPrinterStateChanged.
        /// </summary>
        private async Task OnRefreshPrinterState(Tuple<RepetierClient, string> instance)
        {
            try
            {
                if (instance is null) return;
                string printer = instance.Item2;
                var response = await this.Instance.GetStateObjectAsync(string.Empty);
                if (response is not null)
                    CurrentPrinterState = response.Printer;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Stores whatever the client returns, null included, and the hook broadcasts a changed
        /// value as OnCurrentJobInfoChanged.
        /// </summary>
        private async Task OnRefreshCurrentJobInfo(Tuple<RepetierClient, string> instance)
        {
            try
            {
                if (instance is null) return;
                string printer = instance.Item2;
                var response = await this.Instance.GetCurrentPrintInfoAsync();
                CurrentJobInfo = response;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Reconnects the websocket of this view model's Instance; the client carried by the
        /// message is not read.
        /// </summary>
        private void OnWebSocketReconnect(object instance)
        {
            try
            {
                this.Instance.ConnectWebSocket();
            }
            catch (Exception) { }
        }
        #endregion

        #region Commands

        /// <summary>
        /// The command properties are expression-bodied, so each read builds a new RelayCommand.
        /// </summary>
        public ICommand LoadDatabaseSettingsCommand => new RelayCommand(async (p) => { await LoadDatabaseSettingsAction(); });
        /// <summary>
        /// Raises IsBusyCounter on the UI thread, reads all dashboard settings in one dictionary
        /// call off the UI thread, then applies them on the UI thread. The decrement comes after
        /// the try/catch, so the counter returns to its starting value even on failure; only the
        /// outer catch shows an error dialog.
        /// </summary>
        private async Task LoadDatabaseSettingsAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() => { IsBusyCounter++; });
                await Task.Run(async () =>
                {
                    // Read Settings
                    Dictionary<ApplicationSettingsKey, object> settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync(
                        [
                            ApplicationSettingsKey.RepetierServerPro_Servers,
                            ApplicationSettingsKey.RepetierServerPro_ShowNote,
                            ApplicationSettingsKey.RepetierServerPro_FirstStart,

                            ApplicationSettingsKey.RepetierServerPro_ExpandView,
                            ApplicationSettingsKey.RepetierServerPro_ProfileWidth,
                            ApplicationSettingsKey.RepetierServerPro_LastPrinterSlug,
                            ApplicationSettingsKey.RepetierServerPro_ShowCurrentConnectionInfos,
                            ApplicationSettingsKey.RepetierServerPro_UpdateInterval,
                        ]);

                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // IsLoading suppresses the database writes in the settings change
                            // hooks, so applying stored values does not write them straight back.
                            IsLoading = true;

                            Servers = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_Servers, new ObservableCollection<RepetierClient>());
                            ShowNote = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_ShowNote, false);
                            IsFirstStart = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_FirstStart, false);

                            // ExpandProfileView is applied first, and its hook may call
                            // ResizeProfile. The explicit ProfileWidth that follows then settles
                            // the width: the stored width when expanded, otherwise the collapsed
                            // width.
                            ExpandProfileView = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_ExpandView, false);
                            _tempProfileWidth = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_ProfileWidth, 0.0);
                            // This assignment runs OnProfileWidthChanged, which calls
                            // ResizeProfile(true) and sets ExpandProfileView again from the
                            // resulting width.
                            ProfileWidth = ExpandProfileView ? new GridLength(_tempProfileWidth) : new GridLength(GlobalStaticConfiguration.GcodeMultiParser_WidthCollapsed);

                            // The remembered printer slug defaults to null. RefreshAction opens
                            // its tab when the slug matches a fetched printer.
                            DefaultPrinter = DatabaseHandler.GetSettingsObject<string>(settings, ApplicationSettingsKey.RepetierServerPro_LastPrinterSlug, null);

                            ShowCurrentConnectionInfos = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_ShowCurrentConnectionInfos, true);

                            // The chained assignment gives both properties the stored interval.
                            // Setting WebSocketInterval also retimes the watchdog through its
                            // hook.
                            UpdateInterval = WebSocketInterval = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_UpdateInterval, GlobalStaticConfiguration.RepetierServerPro_DefaultUpdateInterval);

                            IsLoading = false;
                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, nameof(RepetierDashboardHostViewModel));
                        }
                        catch (Exception ex)
                        {
                            LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                            EventManager.Instance.LogError(ex, false);
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex, false);
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() => { IsBusyCounter--; });
        }

        /// <summary>
        /// Enabled only while the license is valid; the refresh itself runs on the thread pool.
        /// </summary>
        public ICommand RefreshDashboardCommand => new RelayCommand(async (p) => { await Task.Run(RefreshAction); }, (p) => { return RefreshCommand_CanExecute(); });
        private bool RefreshCommand_CanExecute() => IsLicenseValid;

        /// <summary>
        /// Sets IsConnecting and raises IsBusyCounter. If the client is ready and online, it
        /// fetches printers and external commands off the UI thread and applies them on it. Both
        /// flags are reset after the try/catch, so a failed refresh does not leave the view busy.
        /// </summary>
        private async Task RefreshAction()
        {
            await DispatchManager.UpdateUIThreadSaveAsync(() => { IsConnecting = true; });
            await DispatchManager.UpdateUIThreadSaveAsync(() => { IsBusyCounter++; });
            try
            {
                if (Instance.IsReady)
                {
                    await Instance.CheckOnlineAsync(10000);
                    // IsOnline is written on the UI thread and read back on the next line.
                    await DispatchManager.UpdateUIThreadSaveAsync(() => { IsOnline = Instance.IsOnline; });
                    if (IsOnline)
                    {
                        ObservableCollection<RepetierPrinter> printers = await Instance.GetPrintersAsync();
                        ObservableCollection<ExternalCommand> externalCommands = await Instance.GetExternalCommandsAsync();
                        await DispatchManager.UpdateUIThreadSaveAsync(async () =>
                        {
                            Printers = printers;
                            ExternalCommands = externalCommands;
                            // When the remembered slug matches a fetched printer, its tab is
                            // opened or reused and then selected. An unknown slug opens nothing.
                            if (!string.IsNullOrEmpty(DefaultPrinter))
                            {
                                if (Printers.FirstOrDefault(p => p.Slug == DefaultPrinter) is RepetierPrinter selected)
                                {
                                    int index = await AddTabByNameAsync(selected.Slug);
                                    SelectedTabIndex = index;
                                }
                            }
                            // The websocket is connected only when the client is not already
                            // listening, so repeated refreshes skip the call.
                            if (!Instance.IsListeningToWebsocket)
                                Instance.ConnectWebSocket();
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex, false);
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() => { IsConnecting = false; });
            await DispatchManager.UpdateUIThreadSaveAsync(() => { IsBusyCounter--; });
        }

        public ICommand GoProCommand => new RelayCommand(async (p) => { await GoProAction(); });
        /// <summary>
        /// Opens GlobalStaticConfiguration.GoProUri through ConfirmExternalUriHelper, which
        /// receives this view model and the dialog coordinator.
        /// </summary>
        private async Task GoProAction()
        {
            try
            {
                await ConfirmExternalUriHelper.OpenExternalUriAsync(GlobalStaticConfiguration.GoProUri, this, _dialogCoordinator);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex, false);
            }
        }

        public ICommand OpenSettingsCommand => new RelayCommand((p) => { OpenSettingsAction(); });
        /// <summary>
        /// Static because it only redirects the app to the Repetier settings page.
        /// </summary>
        private static void OpenSettingsAction()
        {
            EventSystem.RedirectToSettings(SettingsViewName.Repetier);
        }
        public ICommand ConnectCommand => new RelayCommand(async (p) => { await Task.Run(ConnectAction); });
        /// <summary>
        /// Shows different dialogs for a client that is not configured and a server that is
        /// offline. An online server triggers OnViewVisibleAsync, which reloads settings, rebinds
        /// the client and refreshes.
        /// </summary>
        private async Task ConnectAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() => { IsBusyCounter++; });
                if (Instance.IsReady)
                {
                    await Instance.CheckOnlineAsync(10000);
                    if (Instance.IsOnline)
                    {
                        await OnViewVisibleAsync();
                    }
                    else await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProOfflineHeadline, Strings.DialogRepetierServerProOfflineContent);
                }
                else await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProNotConfiguredHeadline, Strings.DialogRepetierServerProNotConfiguredContent);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex, false);
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() => { IsBusyCounter--; });
        }

        public ICommand AddTabCommand => new RelayCommand(async (p) => { await AddTabAction(); });
        /// <summary>
        /// Shows a printer-selection dialog. The first callback hides it and opens or selects the
        /// tab for the chosen printer's slug on the UI thread; the second only hides it, without
        /// awaiting.
        /// </summary>
        private async Task AddTabAction()
        {
            try
            {
                _tabId++;
                CustomDialog dialog = new()
                {
                    Title = Strings.Printers,
                };
                RepetierPrinterSelectionDialogViewModel viewModel = new(
                async instance =>
                {
                    await _dialogCoordinator.HideMetroDialogAsync(this, dialog);
                    await DispatchManager.UpdateUIThreadSaveAsync(async () =>
                    {
                        int index = await AddTabByNameAsync(instance.SelectedPrinter.Slug);
                        SelectedTabIndex = index;
                    });
                },
                (instance) =>
                {
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, dialog);
                },
                this.Instance,
                _dialogCoordinator);

                dialog.Content = new ChooseRepetierPrinterDialogView() { DataContext = viewModel };
                await _dialogCoordinator.ShowMetroDialogAsync(this, dialog);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex, false);
            }

        }
        /// <summary>
        /// Returns the tab index for a printer slug and creates the tab when no tab has that
        /// Header. Example: with tabs a and b, adding c appends a tab and returns 2 once the new
        /// panel's OnViewVisibleAsync finishes on the thread pool; adding a returns 0 and creates
        /// nothing.
        /// </summary>
        private async Task<int> AddTabByNameAsync(string name)
        {
            if (TabItems.FirstOrDefault(i => i.Header == name) is null)
            {
                // The new panel gets the slug and the shared Instance, so every tab talks to the
                // same client.
                TabItems.Add(new DragablzTabItem(name, new RepetierServerProControlPanelView(name, this.Instance), _tabId));

                if (TabItems[TabItems.Count - 1].View is RepetierServerProControlPanelView control)
                    await Task.Run(control.OnViewVisibleAsync);
                return TabItems.Count - 1;
            }
            else return TabItems.IndexOf(TabItems.FirstOrDefault(i => i.Header == name));
        }
        public ItemActionCallback CloseItemCommand => new ItemActionCallback(CloseItemAction);
        /// <summary>
        /// When Dragablz invokes this callback for a tab, the control-panel view inside it gets
        /// CloseTab; content of any other type is ignored.
        /// </summary>
        private static void CloseItemAction(ItemActionCallbackArgs<TabablzControl> args)
        {
            try
            {
                if ((args.DragablzItem.Content as DragablzTabItem)?.View is RepetierServerProControlPanelView view)
                    view.CloseTab();
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex, false);
            }

        }

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        #endregion

        #region Methods

        /// <summary>
        /// With dueToChangedSize true, the width has moved, and ExpandProfileView becomes true when
        /// the width differs from the collapsed width by more than FloatPointFix. With false, the
        /// expand flag has moved: expanding restores _tempProfileWidth, or the default expanded
        /// width when the saved value equals the collapsed width, and collapsing saves the current
        /// width first. Example: collapsing at 400 saves 400, and expanding later restores 400.
        /// </summary>
        private void ResizeProfile(bool dueToChangedSize)
        {
            // Cleared for the duration of the call so that the property assignments below do not
            // call ResizeProfile again through the change hooks.
            _canProfileWidthChange = false;
            if (dueToChangedSize)
            {
                ExpandProfileView = Math.Abs(ProfileWidth.Value - GlobalStaticConfiguration.Repetier_WidthCollapsed) > GlobalStaticConfiguration.FloatPointFix;
            }
            else
            {
                if (ExpandProfileView)
                    ProfileWidth = Math.Abs(_tempProfileWidth - GlobalStaticConfiguration.Repetier_WidthCollapsed) < GlobalStaticConfiguration.FloatPointFix ? new(GlobalStaticConfiguration.Repetier_DefaultWidthExpanded) : new(_tempProfileWidth);
                else
                {
                    _tempProfileWidth = ProfileWidth.Value;
                    ProfileWidth = new(GlobalStaticConfiguration.Repetier_WidthCollapsed);
                }
            }
            _canProfileWidthChange = true;
        }

        private void InitRepetierServerPro(string Printer = "")
        {
            Instance = RepetierClient.Instance;
        }

        /// <summary>
        /// Swaps a fresh source into cancellationTimer atomically and cancels the previous one. It
        /// does nothing while no source exists yet.
        /// </summary>
        private void StopTimer()
        {
            try
            {
                if (cancellationTimer == null)
                    return;
                Interlocked.Exchange(ref cancellationTimer, new())?.Cancel();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Uses the same dialog flow as AddTabAction, but applies the selection through
        /// Application.Current.Dispatcher and uses null-conditional access on the selected printer.
        /// </summary>
        public async Task AddTab(string? host = null)
        {
            try
            {
                _tabId++;
                CustomDialog dialog = new()
                {
                    Title = Strings.Printers,
                };
                RepetierPrinterSelectionDialogViewModel viewModel = new(
                async (instance) =>
                {
                    await _dialogCoordinator.HideMetroDialogAsync(this, dialog);
                    await System.Windows.Application.Current.Dispatcher.InvokeAsync(async () =>
                    {
                        int index = await AddTabByNameAsync(instance?.SelectedPrinter?.Slug);
                        SelectedTabIndex = index;
                    });
                },
                (instance) =>
                {
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, dialog);
                },
                this.Instance,
                _dialogCoordinator);

                dialog.Content = new ChooseRepetierPrinterDialogView() { DataContext = viewModel };
                await _dialogCoordinator.ShowMetroDialogAsync(this, dialog);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex, false);
            }
        }
        #endregion

        #region Property Changed

        /// <summary>
        /// This hook and the other settings hooks below persist the new value unless IsLoading is
        /// set, so values applied from the database are not written back.
        /// </summary>
        partial void OnIsFirstStartChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_FirstStart, value, false);
        }

        partial void OnShowNoteChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_ShowNote, value, false);
        }

        partial void OnEnableLoggingChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_EnableLogging, value, false);
        }

        partial void OnShowCurrentConnectionInfosChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_ShowCurrentConnectionInfos, value, false);
        }

        /// <summary>
        /// Besides persisting the value under the UpdateInterval key, updates the watchdog period
        /// in seconds at once.
        /// </summary>
        partial void OnWebSocketIntervalChanged(int value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_UpdateInterval, value, false);
            if (_dispatcherTimer is not null)
                _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, value);
        }

        partial void OnLastUsedServerIdChanged(Guid value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_LastUsedServerId, value, false);
        }

        /// <summary>
        /// This hook and the broadcast hooks below run only on a real change, because the generated
        /// setters skip equal values. They forward the new value to other views under their own
        /// token, and they fire during loading too.
        /// </summary>
        partial void OnServerSettingsChanged(RepetierPrinterConfig value)
        {
            WeakReferenceMessenger.Default.Send(value, Messages.OnPrintServerSettingsChanged.ToString());
        }

        partial void OnRepetierMessagesChanged(ObservableCollection<RepetierMessage> value)
        {
            WeakReferenceMessenger.Default.Send(value, Messages.OnMessagesChanged.ToString());
        }

        partial void OnWebCallsChanged(ObservableCollection<RepetierWebCallAction> value)
        {
            WeakReferenceMessenger.Default.Send(value, Messages.OnWebCallsChanged.ToString());
        }

        partial void OnFilesChanged(ObservableCollection<RepetierModel> value)
        {
            WeakReferenceMessenger.Default.Send(value, Messages.OnFilesChanged.ToString());
        }

        partial void OnCurrentJobInfoChanged(RepetierCurrentPrintInfo value)
        {
            WeakReferenceMessenger.Default.Send(value, Messages.OnCurrentJobInfoChanged.ToString());
        }

        partial void OnCurrentPrinterStateChanged(RepetierPrinterState value)
        {
            WeakReferenceMessenger.Default.Send(value, Messages.OnPrinterStateChanged.ToString());
        }

        partial void OnDefaultPrinterChanged(string value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_LastPrinterSlug, value, false);
        }

        /// <summary>
        /// Persists the flag, then resizes the panel unless ResizeProfile itself caused this
        /// change.
        /// </summary>
        partial void OnExpandProfileViewChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_ExpandView, value, false);
            if (_canProfileWidthChange)
                ResizeProfile(false);
        }

        /// <summary>
        /// A width equal to the collapsed width is never saved here, so the stored width is one
        /// that can be restored on expand.
        /// </summary>
        partial void OnProfileWidthChanged(GridLength value)
        {
            if (!IsLoading && Math.Abs(value.Value - GlobalStaticConfiguration.Repetier_WidthCollapsed) > GlobalStaticConfiguration.FloatPointFix)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_ProfileWidth, value.Value, false);
            if (_canProfileWidthChange)
                ResizeProfile(true);
        }
        #endregion

        /// <summary>
        /// The order matters. Settings must be loaded before InitServer can find the server in
        /// Servers, and InitServer must bind the client before RefreshAction queries it. InitServer
        /// runs on the UI thread because it sets bound properties and the DispatcherTimer.
        /// </summary>
        public async Task OnViewVisibleAsync()
        {
            // Always run the loading of Task on anotehr thread
            await Task.Run(async () =>
            {
                await LoadDatabaseSettingsAction();
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    InitServer();
                    // Raised explicitly so that bindings re-read the license state each time the
                    // view is shown.
                    OnPropertyChanged(nameof(IsLicenseValid));
                });
                await RefreshAction();
            });
        }

        /// <summary>
        /// Stops only the watchdog timer.
        /// </summary>
        public void OnClose()
        {
            _dispatcherTimer?.Stop();
        }

        /// <summary>
        /// Stops the watchdog on hide only when CloseWebSocketWhenLeaving is set; otherwise the
        /// timer keeps running as it was.
        /// </summary>
        public void OnViewHide()
        {
            if (!CloseWebSocketWhenLeaving) return;
            _dispatcherTimer?.Stop();
        }
    }
}
