/*
 * Hosts a tabbed dashboard with one tab per chosen OctoPrint server and keeps the server list and
 * a few flags in the settings database. Loading reads the stored settings on a worker thread, then
 * applies them on the UI thread while IsLoading is set, so the change hooks don't write the same
 * values straight back. Outside a load, replacing Servers, changing ShowNote or IsFirstStart, and
 * any add or remove on the current Servers collection each trigger a fire-and-forget save. Tabs
 * are added through a server-selection dialog that either opens a new dashboard view or jumps to
 * the tab already open for that address.
 */
namespace PrintCostCalculator3d.ViewModels
{
    using TelmeNia.API.OctoPrint;
    using CommunityToolkit.Mvvm.ComponentModel;
    using log4net;
    using MahApps.Metro.Controls.Dialogs;
    using PrintCostCalculator3d.Controls;
    using PrintCostCalculator3d.Enums;
    using PrintCostCalculator3d.Models;
    using PrintCostCalculator3d.Models.Database;
    using PrintCostCalculator3d.Models.Dispatch;
    using PrintCostCalculator3d.Models.EventLogger;
    using PrintCostCalculator3d.Models.Events;
    using PrintCostCalculator3d.Resources.Localization;
    using PrintCostCalculator3d.Utilities;
    using PrintCostCalculator3d.Views;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;

    public partial class OctoPrintDashboardMultiServerHostViewModel : ViewModelBase
    {
        #region Private Properties
        /// <summary>
        /// Used both to show and hide the server-selection dialog and to show the error message
        /// when loading fails; it is set only in the constructor.
        /// </summary>
        readonly IDialogCoordinator _dialogCoordinator;

        /// <summary>
        /// Only ever stopped here, in OnViewHide; nothing in this class starts it.
        /// </summary>
        readonly DispatcherTimer _dispatcherTimer = new();
        #endregion

        #region Observeable Properties

        [ObservableProperty]
        bool isEdit;

        [ObservableProperty]
        bool isStartup = true;

        [ObservableProperty]
        bool hasServers;

        [ObservableProperty]
        int pingCounter;
        #endregion

        #region Constructor
        /// <summary>
        /// Exceptions are logged rather than rethrown, so a failure here still produces an
        /// instance, possibly with TabItems or InterTabClient left null.
        /// </summary>
        public OctoPrintDashboardMultiServerHostViewModel(IDialogCoordinator dialogCoordinator) // for dialogs
        {
            try
            {
                _dialogCoordinator = dialogCoordinator;

                // Copies the current license state first; the subscription on the next line keeps
                // it current afterwards.
                IsLicenseValid = LicenseManager.LicensesIsValid;
                LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
                // The handler is attached to the collection that exists now. When a load later
                // swaps Servers for a new instance, the handler moves to that instance in
                // OnServersChanging and OnServersChanged.
                Servers.CollectionChanged += OctoPrintServers_CollectionChanged;

                // The string is passed as-is to the tab client; it is not used anywhere else in
                // this class.
                InterTabClient = new DragablzInterTabClient("OctoPrintMultiServerDashboard");
                TabItems = new ObservableCollection<DragablzTabItem>();
                if (TabItems.Count > 0)
                {
                    if (TabItems[^1].View is OctoPrintDashboardHostView v)
                        _ = Task.Run(v.OnViewVisibleAsync);
                }
                else if (Servers.Count == 1)
                {
                    // The tab header is the server address, and the add-tab flows later compare
                    // against that header to find duplicates.
                    TabItems.Add(
                        new(
                            Servers[0].ServerAddress, 
                            new OctoPrintDashboardHostView(Servers[0].ServerAddress),
                            _tabId
                        )
                    );
                    if (TabItems[^1].View is OctoPrintDashboardHostView v2)
                        _ = Task.Run(v2.OnViewVisibleAsync);
                }
            }
            catch (Exception ex)
            {
                
                // Logs the failing method and message, then passes the full exception to the event
                // log without awaiting it.
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                _ = EventManager.Instance.LogError(ex);
            }
        }

        /// <summary>
        /// Saves the whole collection on every add, remove or replace, whatever the action. Unlike
        /// the property hooks it does not check IsLoading.
        /// </summary>
        private void OctoPrintServers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _ = DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.OctoPrint_Servers, Servers);
        }

        private void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs e)
        {
            // Events without arguments are ignored, so the last known license state stays.
            if (e is null)
                return;
            IsLicenseValid = e.IsLicenseValid;
        }
        #endregion

        #region Tabs
        /// <summary>
        /// Incremented each time a selection dialog opens, even if the user cancels. Example: open
        /// the dialog and cancel, then open it again and pick a server; the new tab gets id 2, not
        /// 1.
        /// </summary>
        int _tabId = 0;

        [ObservableProperty]
        int selectedTabIndex;

        public Dragablz.IInterTabClient InterTabClient { get; }

        public ObservableCollection<DragablzTabItem> TabItems { get; }

        /// <summary>
        /// Shows the selection dialog and returns once it is shown. The tab is created later, in
        /// the confirm callback, not when this method returns.
        /// </summary>
        public async Task AddTab(string host = null)
        {
            try
            {
                _tabId++;

                CustomDialog _dialog = new()
                {
                    Title = Strings.Servers
                };

                OctoPrintServerSelectionDialogViewModel _dialogVM = new(async (instance) =>
                {
                    // Hides the dialog before any tab work, so the dashboard is visible while the
                    // new view starts.
                    await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);

                    // Header equality with the address is the only duplicate check. Picking a
                    // server whose tab is already open selects that tab instead of adding a second
                    // one.
                    DragablzTabItem tabItem = TabItems?.FirstOrDefault(i => i.Header == instance.SelectedServer.ServerAddress);
                    
                    if(tabItem is null)
                    {
                        TabItems?.Add(
                            new(
                                instance.SelectedServer.ServerAddress,
                                new OctoPrintDashboardHostView(instance.SelectedServer.ServerAddress),
                                _tabId
                            )
                        );
                        // The new view is started before the selection moves to it, so
                        // SelectedTabIndex changes only after OnViewVisibleAsync has finished.
                        if (TabItems?[^1].View is OctoPrintDashboardHostView v2)
                            await v2.OnViewVisibleAsync();
                        SelectedTabIndex = TabItems.Count - 1;
                    }
                    else
                    {
                        // Falls back to index 0 only when TabItems is null.
                        SelectedTabIndex = TabItems?.IndexOf(tabItem) ?? 0;
                    }
                }, async (instance) =>
                {
                    await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                }, Servers, _dialogCoordinator);

                _dialog.Content = new OctoPrintServerSelectionDialogView()
                {
                    DataContext = _dialogVM,
                };

                await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception ex)
            {
                
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                _ = EventManager.Instance.LogError(ex);
            }

        }

        public Dragablz.ItemActionCallback CloseItemCommand
        {
            get
            {
                return CloseItemAction;
            }
        }
        /// <summary>
        /// Called by the Dragablz control when a tab is closed. It only tells an OctoPrint host
        /// view to close; other tab content is left as it is.
        /// </summary>
        private static void CloseItemAction(Dragablz.ItemActionCallbackArgs<Dragablz.TabablzControl> args)
        {
            try
            {
                if (args.DragablzItem.Content is DragablzTabItem tabItem)
                {
                    if (tabItem.View is OctoPrintDashboardHostView instance)
                        instance.CloseTab();
                }
            }
            catch (Exception ex)
            {
                
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                _ = EventManager.Instance.LogError(ex);
            }
        }
        #endregion

        #region Observeable properties

        [ObservableProperty]
        ObservableCollection<OctoPrintClient> servers = new();
        /// <summary>
        /// Detaches the save handler from the outgoing collection, so edits to a replaced list no
        /// longer save.
        /// </summary>
        partial void OnServersChanging(ObservableCollection<OctoPrintClient> value)
        {
            if (Servers is not null)
                Servers.CollectionChanged -= OctoPrintServers_CollectionChanged;
        }
        /// <summary>
        /// Moves the save handler to the new collection. A whole-list replacement outside a load is
        /// saved directly, because replacing the list raises no CollectionChanged event.
        /// </summary>
        partial void OnServersChanged(ObservableCollection<OctoPrintClient> value)
        {
            if (value is not null)
                value.CollectionChanged += OctoPrintServers_CollectionChanged;
            if (!IsLoading)
            {
                _ = DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.OctoPrint_Servers, value);
            }
        }

        [ObservableProperty]
        bool isFirstStart = true;
        /// <summary>
        /// Skipped during a load, so a value just read from the database is not written back.
        /// </summary>
        partial void OnIsFirstStartChanged(bool value)
        {
            if (!IsLoading)
            {
                _ = DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.OctoPrint_FirstStart, value);
            }
        }

        [ObservableProperty]
        bool isInitialView = true;

        [ObservableProperty]
        bool showNote = true;
        partial void OnShowNoteChanged(bool value)
        {
            if (!IsLoading)
            {
                _ = DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.OctoPrint_ShowNote, value);
            }
        }
        #endregion

        #region Commands

        #region LoadDatabaseSettings

        /// <summary>
        /// A new RelayCommand is built on each get. Each run awaits the load.
        /// </summary>
        public ICommand LoadDatabaseSettingsCommand
        {
            get
            {
                return new RelayCommand(async p => await LoadDatabaseSettingsAction());
            }
        }
        /// <summary>
        /// Wraps the load in an IsBusyCounter increment and decrement, both made on the UI thread.
        /// The decrement sits after the try/catch, so it runs on success and on a caught exception.
        /// </summary>
        private async Task LoadDatabaseSettingsAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });
                await Task.Run(async () =>
                {
                    // Reads all four keys in one call. Example: if only OctoPrint_Servers is
                    // stored, the defaults below apply to the other keys.
                    Dictionary<ApplicationSettingsKey, object> settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync(new List<ApplicationSettingsKey>() {
                        ApplicationSettingsKey.OctoPrint_Servers,
                        ApplicationSettingsKey.OctoPrint_ShowNote,
                        ApplicationSettingsKey.OctoPrint_FirstStart,
                        ApplicationSettingsKey.OctoPrint_UpdateInterval,
                        });

                    // Property assignments go through the UI thread because the hooks and the
                    // bound collections belong to it.
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // Setting IsLoading stops OnServersChanged, OnShowNoteChanged and
                            // OnIsFirstStartChanged from saving during the assignments below.
                            IsLoading = true;

                            // A missing key yields a new empty collection. OnServersChanged
                            // attaches the save handler to it, and later add/remove saves run even
                            // while IsLoading is set.
                            Servers = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.OctoPrint_Servers, new ObservableCollection<OctoPrintClient>());
                            // HasServers is computed here only, from the list just loaded.
                            HasServers = Servers?.Count > 0;
                            
                            // When the key is missing, ShowNote and IsFirstStart default to false
                            // here, even though their fields start as true.
                            ShowNote = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.OctoPrint_ShowNote, false);

                            IsFirstStart = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.OctoPrint_FirstStart, false);

                            IsLoading = false;

                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, "OctoPrintDashboardMultiServerHostViewModel");
                        }
                        catch (Exception ex)
                        {
                            LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                            _ = EventManager.Instance.LogError(ex);
                        }
                    });    
                });
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                _ = EventManager.Instance.LogError(ex);
                // Only failures outside the UI-thread block reach here and show a dialog; failures
                // inside that block are only logged.
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            });
        }
        #endregion

        #region GoPro

        public ICommand GoProCommand
        {
            get
            {
                return new RelayCommand(async p => await GoProAction());
            }
        }
        private async Task GoProAction()
        {
            try
            {
                // Opening the external link goes through the confirmation helper, which gets this
                // view model and the dialog coordinator.
                await ConfirmExternalUriHelper.OpenExternalUriAsync(GlobalStaticConfiguration.GoProUri, this, _dialogCoordinator);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                _ = EventManager.Instance.LogError(ex);
            }
        }
        #endregion

        #region OpenSettings

        public ICommand OpenSettingsCommand
        {
            get
            {
                return new RelayCommand((p) => OpenSettingsAction());
            }
        }
        /// <summary>
        /// Static because it needs no instance state; it only asks the app to switch to the
        /// OctoPrint settings page.
        /// </summary>
        private static void OpenSettingsAction()
        {
            EventSystem.RedirectToSettings(SettingsViewName.OctoPrint);
        }
        #endregion

        #region AddInstance

        public ICommand AddTabCommand
        {
            get
            {
                return new RelayCommand(async p => await AddTabAction());
            }
        }
        /// <summary>
        /// Works like AddTab except for two points. The cancel callback starts the hide without
        /// awaiting it, and an existing tab is selected by IndexOf with no null fallback.
        /// </summary>
        private async Task AddTabAction()
        {
            try
            {
                _tabId++;

                CustomDialog _dialog = new()
                {
                    Title = Strings.Servers
                };

                OctoPrintServerSelectionDialogViewModel _dialogVM = new(async (instance) =>
                {
                    await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);

                    DragablzTabItem tabItem = TabItems.FirstOrDefault(i => i.Header == instance.SelectedServer.ServerAddress);

                    if (tabItem is null)
                    {
                        TabItems.Add(
                            new(
                                instance.SelectedServer.ServerAddress,
                                new OctoPrintDashboardHostView(instance.SelectedServer.ServerAddress),
                                _tabId
                            )
                        );
                        if (TabItems[^1].View is OctoPrintDashboardHostView v2)
                            await v2.OnViewVisibleAsync();
                        SelectedTabIndex = TabItems.Count - 1;
                    }
                    else
                    {
                        // tabItem came from TabItems just above, so IndexOf finds it and never
                        // returns -1 here.
                        SelectedTabIndex = TabItems.IndexOf(tabItem);
                    }
                }, (instance) =>
                {
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                }, Servers, _dialogCoordinator);

                _dialog.Content = new OctoPrintServerSelectionDialogView()
                {
                    DataContext = _dialogVM,
                };

                await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                _ = EventManager.Instance.LogError(ex);
            }

        }
        #endregion

        #region Save

        /// <summary>
        /// Get-only with no initializer and nothing in this class assigns it, so it stays null.
        /// </summary>
        public ICommand SaveCommand
        {
            get;
        }
        #endregion

        #region Cancel
        public ICommand CancelCommand
        {
            get;
        }
        #endregion
        #endregion

        #region Functions
        /// <summary>
        /// Runs the full load, then raises the IsLicenseValid change on the UI thread so bindings
        /// re-read the license state once loading is done.
        /// </summary>
        public async Task OnViewVisibleAsync()
        {
            await Task.Run(async () =>
            {
                await LoadDatabaseSettingsAction();
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    OnPropertyChanged(nameof(IsLicenseValid));
                });
            });
        }
        /// <summary>
        /// The null-conditional is never needed: the timer is readonly and created when the field
        /// is initialized.
        /// </summary>
        public void OnViewHide()
        {
            _dispatcherTimer?.Stop();
        }
        #endregion
    }
}
