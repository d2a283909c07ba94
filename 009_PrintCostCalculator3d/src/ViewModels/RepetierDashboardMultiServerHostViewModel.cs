/*
 * Hosts one dashboard tab per selected Repetier server and keeps the server list and a few page
 * settings in the application database. Settings are read in one batch off the UI thread and
 * applied on it with IsLoading set, so the property change hooks and the collection handler save
 * later user changes without writing back what was just read. Tabs are opened through a server
 * selection dialog or, when the view becomes visible, for the last used or first server. Each tab
 * is keyed by server name, so choosing a server again selects its tab instead of adding one.
 */
using TelmeNia.Utility;
using TelmeNia.Enums;

namespace PrintCostCalculator3d.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Dragablz;
    using MahApps.Metro.Controls.Dialogs;

    using CommunityToolkit.Mvvm.ComponentModel;
    using PrintCostCalculator3d.Controls;
    using PrintCostCalculator3d.Utilities;
    using PrintCostCalculator3d.Enums;
    using PrintCostCalculator3d.Models.Dispatch;
    using PrintCostCalculator3d.Models.Events;
    using PrintCostCalculator3d.Views;
    using PrintCostCalculator3d.Views.Dialogs;
    using PrintCostCalculator3d.Models.Database;
    using PrintCostCalculator3d.Models.EventLogger;
    using PrintCostCalculator3d.Resources.Localization;

    using TelmeNia.API.Repetier;
    using TelmeNia.API.Repetier.Core;
    using TelmeNia.API.Repetier.Utility;
    using TelmeNia.API.Repetier.Interfaces;
    using TelmeNia.API.Repetier.Utility.EventArgs;
    using TelmeNia.API.Repetier.Models.Socket.Messages;

    using Syncfusion.Windows.Controls.Input;
    using Notification = Models.UI.Notification;
    using PrintCostCalculator3d.Models;
    using System.Windows.Threading;

    public partial class RepetierDashboardMultiServerHostViewModel : ViewModelBase
    {
        #region Variables
        readonly DispatcherTimer _dispatcherTimer = new();

        /// <summary>
        /// Used for the server selection dialog, the error message box and the external link
        /// confirmation; each call passes this view model as the dialog context.
        /// </summary>
        private readonly IDialogCoordinator _dialogCoordinator;

        [ObservableProperty]
        bool isEdit;

        [ObservableProperty]
        bool isStartup = true;

        [ObservableProperty]
        bool hasServers = default;

        [ObservableProperty]
        int pingCounter = default;


        [ObservableProperty]
        bool isFirstStart = true;
        partial void OnIsFirstStartChanged(bool value)
        {
            // The guard keeps values applied by LoadDatabaseSettingsAction from being written
            // straight back to the database they came from.
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_FirstStart, value, false);
            }
        }

        [ObservableProperty]
        bool isInitialView = true;

        [ObservableProperty]
        bool showNote = true;
        /// <summary>
        /// The toolkit calls this only when the value really changes, and saves it only outside a
        /// settings load.
        /// </summary>
        partial void OnShowNoteChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_ShowNote, value, false);
            }
        }

        [ObservableProperty]
        Guid lastUsedServerId = Guid.Empty;
        /// <summary>
        /// Saved outside loads only, so the id read from the database is not written back on
        /// startup.
        /// </summary>
        partial void OnLastUsedServerIdChanged(Guid value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_LastUsedServerId, value, false);
            }
        }

        [ObservableProperty]
        ObservableCollection<RepetierClient> servers = [];
        /// <summary>
        /// Runs when the whole collection is replaced; adds and removes inside the collection are
        /// saved by Servers_CollectionChanged instead.
        /// </summary>
        partial void OnServersChanged(ObservableCollection<RepetierClient> value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_Servers, value, false);
            }
        }

        /// <summary>
        /// Raised by one each time the selection dialog opens, whether or not a tab is then added,
        /// and handed to the next DragablzTabItem created.
        /// </summary>
        int _tabId = 0;

        [ObservableProperty]
        int selectedTabIndex = 0;

        #endregion

        #region Properties

        public IInterTabClient InterTabClient { get; }
        public ObservableCollection<DragablzTabItem> TabItems { get; }

        #endregion

        #region Constructors
        public RepetierDashboardMultiServerHostViewModel(IDialogCoordinator dialogCoordinator)
        {
            // Failures during construction are logged and reported rather than rethrown.
            try
            {
                IsLicenseValid = LicenseManager.LicensesIsValid;
                LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
                // Subscribes to the collection instance created by the field initializer; the
                // settings load moves this handler to the loaded instance.
                Servers.CollectionChanged += Servers_CollectionChanged;

                _dialogCoordinator = dialogCoordinator;

                InterTabClient = new DragablzInterTabClient("RepetierServerMultiServerDashboard");
                TabItems = [];
            }
            catch (Exception exc)
            {
                #region Localization
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated,
                        exc.TargetSite, exc.Message));
                #endregion
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Writes the whole current list on every add, remove, replace or reset; unlike the
        /// property hooks it does not check IsLoading.
        /// </summary>
        private void Servers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_Servers, Servers, false);
        }

        private void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs e)
        {
            // Event args without a value are ignored and the current license state is kept.
            if (e is null) return;
            IsLicenseValid = e.IsLicenseValid;
        }

        /// <summary>
        /// Opens the server selection dialog; the tab itself is created only from the dialog's
        /// confirm callback.
        /// </summary>
        public async Task AddTab(string host = null)
        {
            try
            {
                _tabId++;
                // The dialog instance is captured by both callbacks so they hide exactly the
                // dialog shown here.
                CustomDialog _dialog = new()
                {
                    Title = Strings.Servers,
                };
                // The first callback handles a confirmed selection and the second a cancel; the
                // dialog lists the current Servers collection.
                RepetierServerSelectionDialogViewModel pvm = new(
                    async (instance) =>
                    {
                        // The dialog is hidden before the tab is built, so the new dashboard shows
                        // without the overlay.
                        await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                        // Tab views are WPF controls, so they are created on the UI thread.
                        await DispatchManager.UpdateUIThreadSaveAsync(
                            async () =>
                            {
                                // The selected server's name is the tab key; AddTabByNameAsync
                                // returns an existing tab's index for a name already open.
                                int selectedIndex = await AddTabByNameAsync(instance.SelectedServer.ServerName);
                                SelectedTabIndex = selectedIndex;
                            });
                    }, async (instance) =>
                    {
                        await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                    },
                    Servers,
                    _dialogCoordinator
                    );
                _dialog.Content = new RepetierServerSelectionDialogView() { DataContext = pvm };

                await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception exc)
            {
                #region Localization
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated,
                        exc.TargetSite, exc.Message));
                #endregion
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Looks up a tab by header and adds one only when none matches. With tabs "A" and "B",
        /// name "C" adds a third tab and returns 2, while name "A" adds nothing and returns 0.
        /// </summary>
        async Task<int> AddTabByNameAsync(string name)
        {
            DragablzTabItem existingItem = TabItems.FirstOrDefault(i => i.Header == name);

            if (existingItem == null)
            {
                // The view receives the server name and the item receives the current _tabId.
                TabItems.Add(new DragablzTabItem(name, new RepetierDashboardHostView(name: name), _tabId));
                // The new item is the last one, so its index is Count - 1.
                if (TabItems[TabItems.Count - 1].View is RepetierDashboardHostView view)
                {
                    // Starts the new dashboard right away, since it appears without the host's
                    // visibility handling.
                    await view.OnViewVisibleAsync();
                }
                return TabItems.Count - 1;
            }
            else
            {
                return TabItems.IndexOf(existingItem);
            }
        }
        #endregion

        #region Commands
        public ICommand LoadDatabaseSettingsCommand
        {
            // A new RelayCommand is built each time the getter is read.
            get => new RelayCommand(async (p) =>
            {
                await LoadDatabaseSettingsAction();
            });
        }
        /// <summary>
        /// Fetches the page's settings keys in one database call and applies servers, last used id,
        /// note flag and first start flag.
        /// </summary>
        async Task LoadDatabaseSettingsAction()
        {
            try
            {
                // Raising the busy counter on the UI thread shows the busy state while loading;
                // the matching decrement sits after the catch so it also runs after a failure.
                await DispatchManager.UpdateUIThreadSaveAsync(() => { IsBusyCounter++; });
                // The database read runs on a worker thread so the UI stays responsive.
                await Task.Run(async () =>
                {
                    Dictionary<ApplicationSettingsKey, object> settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync([
                            ApplicationSettingsKey.RepetierServerPro_Servers,
                            ApplicationSettingsKey.RepetierServerPro_LastUsedServerId,
                            ApplicationSettingsKey.RepetierServerPro_LastPrinterSlug,
                            ApplicationSettingsKey.RepetierServerPro_ShowNote,
                            ApplicationSettingsKey.RepetierServerPro_FirstStart,
                            ApplicationSettingsKey.RepetierServerPro_UpdateInterval,
                        ]);
                    // The values feed bound properties and an observable collection, so they are
                    // applied on the UI thread.
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // Stops the property change hooks from saving while the loaded values
                            // are assigned.
                            IsLoading = true;
                            // Replacing the collection moves the CollectionChanged subscription
                            // from the previous collection to the loaded one, so adds and removes
                            // on the loaded list are saved through it.
                            if (Servers is not null) Servers.CollectionChanged -= Servers_CollectionChanged;
                            Servers = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_Servers, new ObservableCollection<RepetierClient>());
                            if (Servers is not null) Servers.CollectionChanged += Servers_CollectionChanged;
                            // A null list compares as false here, so a null or empty list both
                            // give HasServers false; three servers give true.
                            HasServers = Servers?.Count > 0;

                            LastUsedServerId = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_LastUsedServerId, Guid.Empty);
                            // When a key is missing the default false replaces the field's initial
                            // true.
                            ShowNote = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_ShowNote, false);

                            IsFirstStart = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_FirstStart, false);
                            IsLoading = false;
                            #region Localization
                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, nameof(RepetierDashboardMultiServerHostViewModel));
                            #endregion
                        }
                        catch (Exception exc)
                        {
                            #region Localization
                            LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated,
                                    exc.TargetSite, exc.Message));
                            #endregion
                            EventManager.Instance.LogError(exc);
                        }
                    });
                });
            }
            catch (Exception exc)
            {
                #region Localization
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated,
                        exc.TargetSite, exc.Message));
                #endregion
                EventManager.Instance.LogError(exc);
                // Only errors outside the inner UI-thread block reach this catch and are also
                // shown to the user.
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() => { IsBusyCounter--; });
        }


        public ICommand GoProCommand
        {
            get => new RelayCommand(async (p) =>
            {
                await GoProAction();
            });
        }
        private async Task GoProAction()
        {
            try
            {
                // The helper is given the dialog coordinator and this context for opening the
                // external link.
                await ConfirmExternalUriHelper.OpenExternalUriAsync(
                    GlobalStaticConfiguration.GoProUri,
                    this,
                    _dialogCoordinator
                    );
            }
            catch (Exception exc)
            {
                #region Localization
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated,
                        exc.TargetSite, exc.Message));
                #endregion
                EventManager.Instance.LogError(exc);
            }
        }


        public ICommand OpenSettingsCommand
        {
            get => new RelayCommand((p) =>
            {
                OpenSettingsAction();
            });
        }
        /// <summary>
        /// Navigates to the Repetier page of the settings view; it uses no instance state, hence
        /// static.
        /// </summary>
        private static void OpenSettingsAction()
        {
            EventSystem.RedirectToSettings(
                SettingsViewName.Repetier
                );
        }

        public ICommand AddTabCommand
        {
            get => new RelayCommand(async (p) =>
            {
                await AddTabAction();
            });
        }
        /// <summary>
        /// Same flow as AddTab: the selection dialog is shown and the tab is added or selected from
        /// the confirm callback.
        /// </summary>
        private async Task AddTabAction()
        {
            try
            {
                _tabId++;
                CustomDialog _dialog = new()
                {
                    Title = Strings.Servers,
                };
                RepetierServerSelectionDialogViewModel pvm = new(
                    async (instance) =>
                    {
                        await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                        await DispatchManager.UpdateUIThreadSaveAsync(
                            async () =>
                            {
                                int selectedIndex = await AddTabByNameAsync(instance.SelectedServer.ServerName);
                                SelectedTabIndex = selectedIndex;
                            });
                    }, (instance) =>
                    {
                        // Cancelling only hides the dialog; no tab is added, though _tabId was
                        // already raised.
                        _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                    },
                    Servers,
                    _dialogCoordinator
                    );
                _dialog.Content = new RepetierServerSelectionDialogView() { DataContext = pvm };
                await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception exc)
            {
                #region Localization
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated,
                        exc.TargetSite, exc.Message));
                #endregion
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Handed to the Dragablz tab control as its close-item callback.
        /// </summary>
        public ItemActionCallback CloseItemCommand
        {
            get => CloseItemAction;
        }

        static void CloseItemAction(ItemActionCallbackArgs<TabablzControl> args)
        {
            try
            {
                // Only tab items whose view is a RepetierDashboardHostView are asked to close; any
                // other content is left as is.
                if (((args.DragablzItem.Content as DragablzTabItem)?.View as RepetierDashboardHostView) is RepetierDashboardHostView view)
                {
                    // Lets the hosted dashboard run its own tab closing.
                    view.CloseTab();
                }
            }
            catch (Exception exc)
            {
                #region Localization
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated,
                        exc.TargetSite, exc.Message));
                #endregion
                EventManager.Instance.LogError(exc);
            }
        }

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        #endregion

        #region Overrides
        /// <summary>
        /// Loads the settings first, then opens the starting tab, so the server list and last used
        /// id are current before a tab is chosen.
        /// </summary>
        public async Task OnViewVisibleAsync()
        {
            await Task.Run(async () =>
            {
                await LoadDatabaseSettingsAction();

                await DispatchManager.UpdateUIThreadSaveAsync(
                    async () =>
                    {
                        // Raises a change for IsLicenseValid so bindings read the value current at
                        // display time.
                        OnPropertyChanged(nameof(IsLicenseValid));

                        string server = string.Empty;
                        // A stored id picks the server with that id, else the first server is
                        // used. If the id matches no server the name is null and no tab opens;
                        // with no stored id and servers "A" and "B", "A" opens.
                        if (LastUsedServerId != Guid.Empty)
                        {
                            server = Servers?.FirstOrDefault(server => server.Id == LastUsedServerId)?.ServerName;
                        }
                        else if (Servers.Count > 0)
                        {
                            server = Servers?.FirstOrDefault()?.ServerName;
                        }
                        if (!string.IsNullOrEmpty(server))
                        {
                            // An already open tab for the server is selected instead of
                            // duplicated.
                            SelectedTabIndex = await AddTabByNameAsync(server);
                        }
                    },
                    false);
            });
        }
        public void OnViewHide()
        {
            // Stops the page's dispatcher timer when the view is hidden.
            _dispatcherTimer?.Stop();
        }
        #endregion
    }
}
