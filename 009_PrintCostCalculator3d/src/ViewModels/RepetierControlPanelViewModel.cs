/*
 * Runs the WPF control panel for one printer on a Repetier server. It shows the printer's state,
 * job progress, messages, webcams and stored models, and sends temperature, fan, speed, flow,
 * print and delete requests through RepetierClient. Data arrives either as messenger broadcasts
 * wired in RegisterMessages or from the fetch actions, which check readiness and connectivity,
 * call the server and apply results on the UI thread; both paths end in the same On...Changed
 * methods. OnViewVisibleAsync loads stored settings, then ConnectAction starts a two-second
 * polling timer that OnViewHide, OnClose or a printer switch stops. Display options are stored
 * from their change hooks unless IsLoading is set.
 */
using TelmeNia.API.Repetier;
using TelmeNia.API.Repetier.Events;
using TelmeNia.API.Repetier.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.IconPacks;
using Microsoft.Win32;
using Newtonsoft.Json;
using PrintCostCalculator3d.CustomMessages;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.GCodeAnalyser;
using PrintCostCalculator3d.Models.Messaging;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.ViewModels.AssetsManagement;
using PrintCostCalculator3d.Views;
using PrintCostCalculator3d.Views.AssetsManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Serialization;
using EventManager = PrintCostCalculator3d.Models.EventLogger.EventManager;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class RepetierControlPanelViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// Shows the confirmations, error messages and custom dialogs of this class; every call
        /// passes this view model as the dialog context, so dialogs appear in whichever view is
        /// bound to it.
        /// </summary>
        private readonly IDialogCoordinator _dialogCoordinator;

        /// <summary>
        /// Stored in the settings database from the generated hook. The IsLoading check keeps
        /// values applied by LoadDatabaseSettingsAction from being written straight back. The
        /// generated setter calls the hook only when the new value differs from the old one.
        /// </summary>
        [ObservableProperty]
        private bool _isFirstStart = true;
        partial void OnIsFirstStartChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_FirstStart, value);
        }

        [ObservableProperty]
        private bool _printerIsOnline = true;

        /// <summary>
        /// Polling timer that ticks every two seconds once ConnectAction starts it. Because it is a
        /// DispatcherTimer, Tick runs on the UI thread, so the refresh handlers it calls can set
        /// bound properties directly.
        /// </summary>
        DispatcherTimer _dispatcherTimer = new();

        /// <summary>
        /// Decides whether OnViewVisibleAsync shows the remote-control note. Choosing the note's
        /// negative button sets it to false, and the hook then stores that choice.
        /// </summary>
        [ObservableProperty]
        private bool _showNote = true;
        partial void OnShowNoteChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_ShowNote, value);
        }

        /// <summary>
        /// Copied from CurrentJobInfo.Done in OnCurrentJobInfoChangedMsg, with no scaling applied.
        /// </summary>
        [ObservableProperty]
        private double _progress;

        [ObservableProperty]
        private double _remainingPrintTime;

        /// <summary>
        /// Computed rather than stored: with a null collection the lifted comparison null &gt; 0
        /// yields false. NotifyPropertyChangedFor raises its change when the collection is
        /// replaced, and Messages_CollectionChanged raises it when items change in the collection
        /// subscribed at construction.
        /// </summary>
        public bool HasMessages => RepetierMessages?.Count > 0;

        /// <summary>
        /// Last session received through the OnSessionIdChanged broadcast; OnSessionIdChangedMsg
        /// copies its Session value into Server.
        /// </summary>
        [ObservableProperty]
        private EventSession _sessionId = null;

        /// <summary>
        /// Whether the profile side panel is expanded. The hook stores the value and, unless
        /// ResizeProfile itself caused the change, calls ResizeProfile(false) to derive
        /// ProfileWidth from the new state.
        /// </summary>
        [ObservableProperty]
        private bool _expandProfileView = false;
        partial void OnExpandProfileViewChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_Panel_ExpandView, value);
            // Skipped while ResizeProfile is already running, because that call is setting the
            // width itself.
            if (_canProfileWidthChange)
                ResizeProfile(false);
        }
        /// <summary>
        /// Remembers the last expanded width, so collapsing and re-expanding restores it. It is
        /// read from storage in LoadDatabaseSettingsAction and saved in ResizeProfile just before
        /// collapsing.
        /// </summary>
        double _tempProfileWidth = 0;
        /// <summary>
        /// Re-entrancy guard. ResizeProfile clears it while it assigns ExpandProfileView or
        /// ProfileWidth, so the two change hooks do not call back into each other without end.
        /// </summary>
        bool _canProfileWidthChange = true;

        /// <summary>
        /// A width is stored only when it differs from the collapsed width by more than
        /// FloatPointFix, so collapsing never overwrites the saved expanded width. Example:
        /// dragging the panel to 320 stores 320 and, through ResizeProfile(true), sets
        /// ExpandProfileView to true. Collapsing then assigns the collapsed width, which is not
        /// stored.
        /// </summary>
        [ObservableProperty]
        private GridLength _profileWidth;
        partial void OnProfileWidthChanged(GridLength value)
        {
            if (!IsLoading && Math.Abs(value.Value - GlobalStaticConfiguration.RepetierServerPro_Panel_WidthCollapsed) > GlobalStaticConfiguration.FloatPointFix)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_Panel_ProfileWidth, value.Value);
            // Skipped while ResizeProfile runs, which is how its own width assignments avoid
            // calling it again.
            if (_canProfileWidthChange)
                ResizeProfile(true);
        }

        /// <summary>
        /// Client used for every request. Methods dereference it without a null check, so it must
        /// be set before any command or refresh runs. OnRefreshData replaces it with
        /// RepetierClient.Instance.
        /// </summary>
        [ObservableProperty]
        private RepetierClient _server = null;

        [ObservableProperty]
        private bool _isOnline = true;

        /// <summary>
        /// Latest state snapshot for the printer; OnPrinterStateChanged spreads it into the
        /// separate bindable properties below.
        /// </summary>
        [ObservableProperty]
        private RepetierPrinterState _printersState = null;

        /// <summary>
        /// Printer configuration; its Webcams list feeds WebCams in OnPrintServerSettingsChanged.
        /// </summary>
        [ObservableProperty]
        private RepetierPrinterConfig _serverSettings = null;

        [ObservableProperty]
        private bool _hasWebCams = false;

        /// <summary>
        /// Rebuilt from ServerSettings.Webcams each time settings arrive. When the list has at
        /// least one camera, SelectedWebCam is then set to its first entry.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<RepetierPrinterConfigWebcam> _webCams = new();

        [ObservableProperty]
        private RepetierPrinterConfigWebcam _selectedWebCam = null;

        [ObservableProperty]
        private byte[] _thumb = Array.Empty<byte>();

        /// <summary>
        /// Index into Extruders chosen in the view; the hook moves SelectedExtruder to it. An index
        /// past the end leaves the previous selection in place (see SetSelectedExtruder).
        /// </summary>
        [ObservableProperty]
        private int _currentExtruder = 0;
        partial void OnCurrentExtruderChanged(int value)
        {
            SetSelectedExtruder(value);
        }

        [ObservableProperty]
        private RepetierPrinterHeaterComponent _selectedExtruder = null;

        /// <summary>
        /// Replaced with a fresh copy of PrintersState.Extruder on every state update, so views
        /// bound to it see a new collection rather than edits in place.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<RepetierPrinterHeaterComponent> _extruders = new();


        /// <summary>
        /// Index into HeatedBeds; only index 0 also copies the bed's target into SetHeatbedTemp.
        /// </summary>
        [ObservableProperty]
        private int _currentHeatedBed = 0;
        partial void OnCurrentHeatedBedChanged(int value)
        {
            SetSelectedHeatedBed(value);
        }

        [ObservableProperty]
        private RepetierPrinterHeaterComponent _selectedHeatedBed = null;

        [ObservableProperty]
        private ObservableCollection<RepetierPrinterHeaterComponent> _heatedBeds = new();

        /// <summary>
        /// Index into HeatedChambers; as with beds, only index 0 copies the target temperature into
        /// SetHeatedChamberTemp.
        /// </summary>
        [ObservableProperty]
        private int _currentHeatedChamber = 0;
        partial void OnCurrentHeatedChamberChanged(int value)
        {
            SetSelectedHeatedChamber(value);
        }

        [ObservableProperty]
        private RepetierPrinterHeaterComponent _selectedHeatedChamber = null;

        [ObservableProperty]
        private ObservableCollection<RepetierPrinterHeaterComponent> _heatedChambers = new();

        /// <summary>
        /// Index into Fans; only index 0 copies the fan speed into SetFanSpeed, whose hook in turn
        /// reaches SetFanCommand.
        /// </summary>
        [ObservableProperty]
        private int _currentFan = 0;
        partial void OnCurrentFanChanged(int value)
        {
            SetSelectedFan(value);
        }

        [ObservableProperty]
        private RepetierPrinterFan _selectedFan = null;

        [ObservableProperty]
        private ObservableCollection<RepetierPrinterFan> _fans = new();

        /// <summary>
        /// Starts as an inactive placeholder with job id 0, so bindings have an object before the
        /// first job info arrives. OnCurrentJobInfoChangedMsg replaces it only with non-null
        /// values.
        /// </summary>
        [ObservableProperty]
        private RepetierCurrentPrintInfo _currentJobInfo = new RepetierCurrentPrintInfo { 
            Active = false,
            Jobid = 0,
        };        

        /// <summary>
        /// The homing flags and the X, Y and Z positions are copied as they are from each state
        /// update, with no unit conversion.
        /// </summary>
        [ObservableProperty]
        private bool _hasXHome;

        [ObservableProperty]
        private bool _hasYHome;

        [ObservableProperty]
        private bool _hasZHome;

        [ObservableProperty]
        private long _x;
        [ObservableProperty]
        private long _y;
        [ObservableProperty]
        private long _z;
        [ObservableProperty]
        private bool _powerOn;
        [ObservableProperty]
        private bool _rec;
        [ObservableProperty]
        private bool _volumetric;
        [ObservableProperty]
        private bool _sdCardMounted;

        /// <summary>
        /// True when the current job id is above 0; IsPaused comes straight from the job info's
        /// Paused flag.
        /// </summary>
        [ObservableProperty]
        private bool _isPrinting;

        [ObservableProperty]
        private bool _isPaused;

        [ObservableProperty]
        private RepetierPrinterState _currentPrinterState;

        [ObservableProperty]
        private int _fanSpeed;

        [ObservableProperty]
        private int _selectedStepSize = 1;

        [ObservableProperty]
        ObservableCollection<string> _steps = new()
        {
            "0.1",
            "1",
            "10",
            "100",
        };

        [ObservableProperty]
        private double _distanceMovement = 10;

        /// <summary>
        /// Derived in OnPrinterStateChanged: true with two or more extruders. HasHeatedBed and
        /// HasHeatedChamber are true with at least one entry in their lists.
        /// </summary>
        [ObservableProperty]
        private bool _hasDoubleExtruder;

        [ObservableProperty]
        private bool _hasHeatedChamber;
        [ObservableProperty]
        private bool _hasHeatedBed;
        /// <summary>
        /// Target temperatures edited in the view. SetExtruderTemp belongs to extruder 0 and
        /// SetExtruderTemp2 to extruder 1. SetSelectedExtruder refreshes them from the printer's
        /// TempSet, and SetExtruderTempAction sends them after converting to int.
        /// </summary>
        [ObservableProperty]
        private long _setExtruderTemp;

        [ObservableProperty]
        private long _setExtruderTemp2;
        /// <summary>
        /// Set to SetHeatbedTemp after the server accepts a bed request, not from a state read.
        /// </summary>
        [ObservableProperty]
        private long _heatbedTemp;
        [ObservableProperty]
        private long _setHeatbedTemp;
        [ObservableProperty]
        private long _heatedChamberTemp;
        [ObservableProperty]
        private long _setHeatedChamberTemp;
        /// <summary>
        /// Set by SetFanAction after the server accepts a speed: true for any speed above 0.
        /// </summary>
        [ObservableProperty]
        private bool _isFanRunning;
        /// <summary>
        /// Unlike the other targets, a change here sends the request at once, because the hook
        /// executes SetFanCommand. When SetSelectedFan copies the printer's speed in, SetFanAction
        /// finds SelectedFan.Speed equal to the new value and returns without a request, so state
        /// updates do not echo back to the server.
        /// </summary>
        [ObservableProperty]
        private int _setFanSpeed;
        partial void OnSetFanSpeedChanged(int value)
        {
            if (SetFanCommand.CanExecute(null))
                SetFanCommand.Execute(null);
        }

        /// <summary>
        /// SpeedMultiplier and FlowMultiplier mirror the printer, starting at 100.
        /// SetSpeedMultiplier and SetFlowMultiplier hold the user's targets, which are copied
        /// across only after the server accepts them.
        /// </summary>
        [ObservableProperty]
        private long _speedMultiplier = 100;
        [ObservableProperty]
        private int _setSpeedMultiplier = 100;

        [ObservableProperty]
        private long _flowMultiplier = 100;
        [ObservableProperty]
        private int _setFlowMultiplier = 100;

        /// <summary>
        /// True while RefreshModelListAction is fetching models and groups; it is cleared outside
        /// that method's try.
        /// </summary>
        [ObservableProperty]
        private bool _isLoadingFiles;

        /// <summary>
        /// Model files stored on the server for this printer. Replacing the collection does not
        /// fire Models_CollectionChanged, since that handler is attached to the first instance
        /// only. Each path that replaces Files therefore calls CreateModelViewInfos itself.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<RepetierModel> _files = new();

        [ObservableProperty]
        private ObservableCollection<string> _modelGroups = new();

        /// <summary>
        /// Set by OnFilesChangedMsg when the broadcast file list is empty.
        /// </summary>
        [ObservableProperty]
        private bool _currentPathIsEmpty;

        [ObservableProperty]
        private string _currentPath = string.Empty;

        [ObservableProperty]
        private RepetierMessage _selectedMessage = null;

        /// <summary>
        /// Holds only messages whose Slug equals Printer; OnMessagesChanged rebuilds it from each
        /// full server list.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(HasMessages))]
        private ObservableCollection<RepetierMessage> _repetierMessages = new();

        /// <summary>
        /// Searched by exact command name in the restart and shutdown actions.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ExternalCommand> _externalCommands = new();

        /// <summary>
        /// Taken straight from the server's NumExtruder and ActiveExtruder fields, independent of
        /// how many entries Extruders holds.
        /// </summary>
        [ObservableProperty]
        private long _numberOfExtruders = 0;

        [ObservableProperty]
        private long _activeExtruder = 0;
        [ObservableProperty]
        private long _layer;
        [ObservableProperty]
        private long _lights;
        [ObservableProperty]
        private long _debugLevel;

        /// <summary>
        /// Slug of the printer this panel controls. Every server call and the message filter use
        /// it, and SelectedPrinterChangedAction changes it.
        /// </summary>
        [ObservableProperty]
        private string _printer = string.Empty;

        /// <summary>
        /// Visibility toggle for a panel section, stored from its hook under the same IsLoading
        /// rule as ShowNote; the toggle below works the same way.
        /// </summary>
        [ObservableProperty]
        private bool _showCurrentPrintInfos = true;
        partial void OnShowCurrentPrintInfosChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_ShowCurrentPrintInfos, value);
        }

        [ObservableProperty]
        private bool _showCurrentConnectionInfos = true;
        partial void OnShowCurrentConnectionInfosChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_ShowCurrentConnectionInfos, value);
        }

        /// <summary>
        /// Also forced to false by OnPrintServerSettingsChanged when the printer has no webcams.
        /// That write is stored too unless IsLoading is set.
        /// </summary>
        [ObservableProperty]
        private bool _showWebCam = true;
        partial void OnShowWebCamChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_ShowWebCam, value);
        }

        [ObservableProperty]
        private bool _isPrinterOnline = true;

        /// <summary>
        /// Printers reported by the server. RefreshPrinterListAction replaces the collection and
        /// then calls CreatePrinterViewInfos explicitly, for the same reason as Files.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<RepetierPrinter> _printers = new();

        [ObservableProperty]
        private RepetierPrinterViewInfo _printerView;

        /// <summary>
        /// Grouped and sorted view built by CreatePrinterViewInfos; each rebuild replaces the view
        /// object entirely.
        /// </summary>
        [ObservableProperty]
        private ICollectionView _printerViews;

        [ObservableProperty]
        private RepetierPrinterViewInfo _selectedPrinterView;

        [ObservableProperty]
        private IList _selectedPrintersView = new ArrayList();

        [ObservableProperty]
        private RepetierModelViewInfo _modelView;

        [ObservableProperty]
        private ICollectionView _modelViews;

        [ObservableProperty]
        private RepetierModelViewInfo _selectedModelView;

        /// <summary>
        /// Read by DeleteSelectedModelsAction, which expects every item to be a
        /// RepetierModelViewInfo.
        /// </summary>
        [ObservableProperty]
        private IList _selectedModelsView = new ArrayList();

        /// <summary>
        /// Search text for models. The hook refreshes the current view and installs a filter that
        /// keeps items whose Name contains the text. string.Contains is ordinal and case-sensitive,
        /// so "Part" does not match "part.gcode", and an empty string matches every item.
        /// </summary>
        [ObservableProperty]
        string _searchModel = string.Empty;
        partial void OnSearchModelChanged(string value)
        {
            ModelViews?.Refresh();
            ICollectionView view = CollectionViewSource.GetDefaultView(ModelViews);
            // Replaces any earlier filter. The lambda captures this call's value, so each
            // keystroke installs a filter for the latest text.
            view.Filter = o =>
            {
                if (o is not RepetierModelViewInfo mView)
                    return false;
                return mView.Name.Contains(value);
            };
        }

        /// <summary>
        /// Search text for printers, handled like SearchModel: the filter accepts only
        /// PrinterViewInfo items whose Name contains the text, case-sensitively.
        /// </summary>
        [ObservableProperty]
        string _searchPrinter = string.Empty;
        partial void OnSearchPrinterChanged(string value)
        {
            PrinterViews?.Refresh();
            ICollectionView view = CollectionViewSource.GetDefaultView(PrinterViews);
            view.Filter = o =>
            {
                if (o is not PrinterViewInfo pView)
                    return false;
                return pView.Name.Contains(value);
            };
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Wires collaborators and events in a fixed order. The timer gets its handler and interval
        /// but is not started here. Collection handlers are attached before the first
        /// CreateModelViewInfos and CreatePrinterViewInfos calls, so empty views exist before any
        /// data arrives. Messenger registration comes last.
        /// </summary>
        public RepetierControlPanelViewModel(IDialogCoordinator dialog, string printer, RepetierClient server)
        {
            _dialogCoordinator = dialog;
            Printer = printer;
            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
            Server = server;

            _dispatcherTimer.Tick += DispatcherTimer_Tick;
            // TimeSpan(days, hours, minutes, seconds): the arguments 0, 0, 0, 2 give two seconds
            // between ticks.
            _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 2);

            RepetierMessages.CollectionChanged += Messages_CollectionChanged;

            Files.CollectionChanged += Models_CollectionChanged;
            CreateModelViewInfos();

            Printers.CollectionChanged += Printers_CollectionChanged;
            CreatePrinterViewInfos();

            RegisterMessages();
            LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventViewInitFormated, GetType().Name));
        }
        #endregion

        #region Messaging
        /// <summary>
        /// Each registration is keyed on the payload type plus a string token made from a Messages
        /// enum name, so only broadcasts sent with that exact token and payload type reach the
        /// handler. The lambdas get the recipient as r instead of capturing this, so they add no
        /// strong reference beside the messenger's weak one.
        /// </summary>
        void RegisterMessages()
        {
            WeakReferenceMessenger.Default.Register<RepetierControlPanelViewModel, RepetierCurrentPrintInfo, String>(this, Messages.OnCurrentJobInfoChanged.ToString(), (r, m) =>
            {
                r.OnCurrentJobInfoChangedMsg(m);
            });

            WeakReferenceMessenger.Default.Register<RepetierControlPanelViewModel, ObservableCollection<RepetierModel>, String>(this, Messages.OnFilesChanged.ToString(), (r, m) =>
            {
                r.OnFilesChangedMsg(m);
            });

            WeakReferenceMessenger.Default.Register<RepetierControlPanelViewModel, RepetierPrinterConfig, String>(this, Messages.OnPrintServerSettingsChanged.ToString(), (r, m) =>
            {
                r.OnPrintServerSettingsChanged(m);
            });

            WeakReferenceMessenger.Default.Register<RepetierControlPanelViewModel, RepetierPrinterState, String>(this, Messages.OnPrinterStateChanged.ToString(), (r, m) =>
            {
                r.OnPrinterStateChanged(m);
            });

            WeakReferenceMessenger.Default.Register<RepetierControlPanelViewModel, ObservableCollection<RepetierMessage>, String>(this, Messages.OnMessagesChanged.ToString(), (r, m) =>
            {
                r.OnMessagesChanged(m);
            });

            WeakReferenceMessenger.Default.Register<RepetierControlPanelViewModel, EventSession, String>(this, Messages.OnSessionIdChanged.ToString(), (r, m) =>
            {
                r.OnSessionIdChangedMsg(m);
            });

            // The messenger's handler type returns void, so this async lambda runs as async void.
            // The broadcast returns once the refresh has started, not when it ends.
            WeakReferenceMessenger.Default.Register<RepetierControlPanelViewModel, RepetierClient, String>(this, Messages.OnRefreshData.ToString(), async (r, m) =>
            {
                await r.OnRefreshData(m);
            });

            WeakReferenceMessenger.Default.Register<RepetierControlPanelViewModel, RepetierClient, String>(this, Messages.OnRefreshSettings.ToString(), (r, m) =>
            {
                r.OnRefreshSettings(m);
            });
        }

        /// <summary>
        /// Raised for adds, removes and resets on the collection subscribed in the constructor, and
        /// forwarded as property changes so bindings recompute HasMessages.
        /// </summary>
        private void Messages_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(RepetierMessages));
            OnPropertyChanged(nameof(HasMessages));
        }

        /// <summary>
        /// Rebuilds the whole grouped printer view on any change to the subscribed Printers
        /// collection, so even a single added item costs a full rebuild.
        /// </summary>
        private void Printers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            CreatePrinterViewInfos(); 
        }
        private void Models_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            CreateModelViewInfos();
        }

        private void OnRefreshSettings(object instance)
        {

        }

        /// <summary>
        /// Ignores the payload: it takes the client from RepetierClient.Instance and then runs a
        /// full dashboard refresh. Any failure is swallowed.
        /// </summary>
        private async Task OnRefreshData(RepetierClient instance)
        {
            try
            {
                Server = RepetierClient.Instance;
                await RefreshDashboardAction();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// A null payload is ignored, keeping the last job info. Otherwise the flags are derived: a
        /// Jobid of 0 means not printing, Online 0 means offline, and a missing RemainingPrintTime
        /// becomes 0. Example: Jobid 17, Online 1 and Done 42.5 give IsPrinting true,
        /// IsPrinterOnline true and Progress 42.5.
        /// </summary>
        private void OnCurrentJobInfoChangedMsg(RepetierCurrentPrintInfo instance)
        {
            try
            {
                if (instance != null)
                {
                    CurrentJobInfo = instance;
                    if (CurrentJobInfo == null)
                    {
                        IsPrinterOnline = false;
                        IsPrinting = false;
                        IsPaused = false;
                        Progress = 0d;
                        RemainingPrintTime = 0d;
                    }
                    else
                    {
                        IsPrinting = CurrentJobInfo.Jobid > 0;
                        IsPrinterOnline = CurrentJobInfo.Online > 0;
                        Progress = CurrentJobInfo.Done;
                        RemainingPrintTime = CurrentJobInfo.RemainingPrintTime ?? 0d;
                        IsPaused = CurrentJobInfo.Paused;
                    }

                    // Raised explicitly because the generated setter stays silent when IsPrinting
                    // already holds the same value; this notifies bindings on every update.
                    OnPropertyChanged(nameof(IsPrinting));
                }
            }
            catch (Exception)
            {
                // Not important
            }
        }

        /// <summary>
        /// A null snapshot is ignored. The collections are copied first and the selection helpers
        /// run afterwards, so each Current... index is resolved against the new lists. A null list
        /// inside the snapshot makes the ObservableCollection constructor throw; the catch swallows
        /// it, and the properties after that point keep their old values.
        /// </summary>
        private void OnPrinterStateChanged(RepetierPrinterState stateObject)
        {
            try 
            {
                if (stateObject == null)
                    return;
                PrintersState = stateObject;
                if(PrintersState != null)
                { 
                    // new(...) copies the items into a new collection, so the view never holds the
                    // snapshot's own list objects.
                    Extruders = new(PrintersState.Extruder);
                    HeatedBeds = new(PrintersState.HeatedBeds);
                    HeatedChambers = new(PrintersState.HeatedChambers);
                    Fans = new(PrintersState.Fans);

                    FlowMultiplier = PrintersState.FlowMultiply;
                    SpeedMultiplier = PrintersState.SpeedMultiply;

                    HasXHome = PrintersState.HasXHome;
                    HasYHome = PrintersState.HasYHome;
                    HasZHome = PrintersState.HasZHome;

                    X = PrintersState.X;
                    Y = PrintersState.Y;
                    Z = PrintersState.Z;
                    PowerOn = PrintersState.PowerOn;
                    Lights = PrintersState.Lights;
                    Layer = PrintersState.Layer;

                    ActiveExtruder = PrintersState.ActiveExtruder;
                    NumberOfExtruders = PrintersState.NumExtruder;

                    DebugLevel = PrintersState.DebugLevel;

                    SdCardMounted = PrintersState.SdcardMounted;
                    Rec = PrintersState.Rec;

                    // Selects again by index after the lists are replaced, because the previously
                    // selected objects belong to the old snapshot.
                    SetSelectedExtruder(CurrentExtruder);
                    HasDoubleExtruder = Extruders != null && Extruders.Count > 1;
                    SetSelectedHeatedBed(CurrentHeatedBed);
                    HasHeatedBed = HeatedBeds != null && HeatedBeds.Count > 0;
                    SetSelectedHeatedChamber(CurrentHeatedChamber);
                    HasHeatedChamber = HeatedChambers != null && HeatedChambers.Count > 0;
                    SetSelectedFan(CurrentFan);
                }
            }
            catch (Exception)
            {
                // Not important, and likely to occur during reboot
            }
        }

        /// <summary>
        /// Takes the server's full message list and keeps only the messages for this printer.
        /// Example: with Printer "a" and messages slugged "a" and "b", only the first is kept. A
        /// null list leaves the current messages unchanged.
        /// </summary>
        private void OnMessagesChanged(ObservableCollection<RepetierMessage> messages)
        {
            try
            {
                if (messages == null)
                    return;

                RepetierMessages = new(
                    messages.Where((message) => message.Slug == Printer)
                    );
            }
            catch (Exception)
            {
                // Not important, and likely to occur during reboot
            }
        }

        private void OnFilesChangedMsg(ObservableCollection<RepetierModel> files)
        {
            try
            {
                if (files == null)
                    return;
                // Assigns the broadcast instance itself, not a copy. Because replacing Files fires
                // no CollectionChanged, the view is rebuilt explicitly on the next line.
                Files = files;


                CreateModelViewInfos();
                CurrentPathIsEmpty = Files.Count == 0;
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format("Messaging: Exception => {0}", ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        /// <summary>
        /// A null payload keeps the old settings. Otherwise the webcam list is copied, the first
        /// camera is selected, and ShowWebCam is turned off when there is none.
        /// </summary>
        private void OnPrintServerSettingsChanged(RepetierPrinterConfig settings)
        {
            try
            {
                if (settings == null)
                    return;
                ServerSettings = settings;

                if (ServerSettings != null)
                {
                    WebCams = new(ServerSettings.Webcams);
                    if(WebCams.Count > 0)
                        SelectedWebCam = WebCams[0];
                    HasWebCams = WebCams != null && WebCams.Count > 0;
                    if (!HasWebCams)
                        ShowWebCam = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format("Messaging: Exception => {0}", ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        /// <summary>
        /// Stores the session. When a client is present, it writes the Session into that client and
        /// publishes the client as RepetierClient.Instance, so code reading the shared instance
        /// uses the same session.
        /// </summary>
        private void OnSessionIdChangedMsg(EventSession instance)
        {
            try
            {
                SessionId = instance;

                if (SessionId != null && Server != null)
                {
                    Server.SessionId = SessionId.Session;
                    RepetierClient.Instance = Server;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format("Messaging: Exception => {0}", ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Keeps ExpandProfileView and ProfileWidth consistent. With dueToChangedSize true, the
        /// width decides the expanded flag. With false, the flag decides the width: expanding
        /// restores _tempProfileWidth, and collapsing saves the current width before assigning the
        /// collapsed one. The guard stays cleared for the whole body, so the hooks fired by these
        /// assignments skip ResizeProfile.
        /// </summary>
        private void ResizeProfile(bool dueToChangedSize)
        {
            _canProfileWidthChange = false;
            if (dueToChangedSize)
            {
                ExpandProfileView =
                    Math.Abs(ProfileWidth.Value - GlobalStaticConfiguration.RepetierServerPro_Panel_WidthCollapsed) > GlobalStaticConfiguration.FloatPointFix;
            }
            else
            {
                if (ExpandProfileView)
                {
                    // Example: with collapsed width C and _tempProfileWidth 300, expanding sets
                    // 300. If _tempProfileWidth equals C within FloatPointFix, the default
                    // expanded width is used instead, so the panel never expands to its collapsed
                    // size.
                    ProfileWidth =
                        Math.Abs(_tempProfileWidth - GlobalStaticConfiguration.RepetierServerPro_Panel_WidthCollapsed) < GlobalStaticConfiguration.FloatPointFix
                        ? new GridLength(GlobalStaticConfiguration.RepetierServerPro_Panel_DefaultWidthExpanded)
                        : new GridLength(_tempProfileWidth);
                }
                else
                {
                    _tempProfileWidth = ProfileWidth.Value;
                    ProfileWidth = new GridLength(GlobalStaticConfiguration.RepetierServerPro_Panel_WidthCollapsed);
                }
            }
            _canProfileWidthChange = true;
        }

        /// <summary>
        /// Runs synchronously on the UI thread through Dispatcher.Invoke, because it creates Canvas
        /// and icon elements, which belong to the thread that creates them. It wraps each model in
        /// a view info, takes a ToList snapshot, and groups and sorts the resulting view by
        /// GroupName. The view shows Files as it was at the time of this call.
        /// </summary>
        private void CreateModelViewInfos()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ModelViews = new CollectionViewSource() { Source = Files.Select((m) => new RepetierModelViewInfo()
                {
                    Name = m.Name,
                    Model = m,
                    Icon = new Canvas() { Children = { new PackIconMaterial() { Kind = PackIconMaterialKind.File } } },
                    GroupName = m.Group,
                }).ToList() }.View;

                // Sorting on the grouping property keeps the groups in ascending name order in the
                // new view.
                ModelViews.SortDescriptions.Add(new SortDescription(nameof(RepetierModelViewInfo.GroupName), ListSortDirection.Ascending));
                ModelViews.GroupDescriptions.Add(new PropertyGroupDescription(nameof(RepetierModelViewInfo.GroupName)));
            });
        }

        /// <summary>
        /// Same pattern for printers, except that every printer is placed in the Misc group, so the
        /// view shows a single group.
        /// </summary>
        private void CreatePrinterViewInfos()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {      
                PrinterViews = new CollectionViewSource() { Source = Printers.Select((p) => new RepetierPrinterViewInfo()
                {
                    Name = p.Name,
                    Printer = p,
                    Icon = new Canvas() { Children = { new PackIconMaterial() { Kind = PackIconMaterialKind.Printer3d } } },
                    Group = RepetierPrinterViewManager.Group.Misc,
                }).ToList() }.View;

                PrinterViews.SortDescriptions.Add(new SortDescription(nameof(RepetierPrinterViewInfo.Group), ListSortDirection.Ascending));
                PrinterViews.GroupDescriptions.Add(new PropertyGroupDescription(nameof(RepetierPrinterViewInfo.Group)));
            });
        }

        /// <summary>
        /// Refresh used by the timer: there is no readiness or online check, and failures are
        /// swallowed. A dropped connection therefore leaves the last values on screen until a poll
        /// succeeds.
        /// </summary>
        private async Task OnRefreshPrinterState()
        {
            try 
            {
                RepetierPrinterState state = await Server.GetStateForPrinterAsync(Printer);
                if (state != null)
                {
                    OnPrinterStateChanged(state);
                }
            }
            catch (Exception)
            {
                // Not important
            }
        }

        /// <summary>
        /// Unlike the state refresh, this passes a null result on, and OnCurrentJobInfoChangedMsg
        /// then ignores it.
        /// </summary>
        private async Task OnRefreshCurrentJobInfo()
        {
            try
            {
                var state = await Server.GetCurrentPrintInfoForPrinterAsync(Printer);
                OnCurrentJobInfoChangedMsg(state);
            }
            catch (Exception)
            {
                // Not important
            }
        }

        private async Task OnRefreshMessages()
        {
            try 
            {
                var messages = await Server.GetMessagesAsync(Printer);
                OnMessagesChanged(messages);
            }
            catch (Exception)
            {
                // Not important
            }
        }
        #endregion

        #region ICommand & Action

        #region BusyMessages
        /// <summary>
        /// A new RelayCommand is built on every read of this property, as with every command
        /// property in this class.
        /// </summary>
        public ICommand LoadDatabaseSettingsCommand => new RelayCommand(async (p) => { await LoadDatabaseSettingsAction(); });
        /// <summary>
        /// Reads all panel settings in one query on a worker thread, then applies them on the UI
        /// thread with IsLoading set, so the change hooks do not write them back. IsBusyCounter is
        /// raised first and lowered at the end outside the try, so it is also decremented on
        /// failure.
        /// </summary>
        private async Task LoadDatabaseSettingsAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() => { ++IsBusyCounter; }, false);
                await Task.Run(async () =>
                {
                    // One call fetches all seven keys; each value is then read from the returned
                    // dictionary.
                    var settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync(new()
                    {
                        ApplicationSettingsKey.RepetierServerPro_ShowNote,
                        ApplicationSettingsKey.RepetierServerPro_FirstStart,
                        ApplicationSettingsKey.RepetierServerPro_Panel_ExpandView,
                        ApplicationSettingsKey.RepetierServerPro_Panel_ProfileWidth,
                        ApplicationSettingsKey.RepetierServerPro_ShowCurrentConnectionInfos,
                        ApplicationSettingsKey.RepetierServerPro_ShowCurrentPrintInfos,
                        ApplicationSettingsKey.RepetierServerPro_ShowWebCam,                      
                    });
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            IsLoading = true;

                            ShowNote = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_ShowNote, false);
                            IsFirstStart = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_FirstStart, false);
                            // Setting ExpandProfileView still runs ResizeProfile through its hook,
                            // because IsLoading only blocks storing. The ProfileWidth assignment
                            // two lines down runs after _tempProfileWidth has been read, and that
                            // assignment decides the final width.
                            ExpandProfileView = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_Panel_ExpandView, false);
                            _tempProfileWidth = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_Panel_ProfileWidth, 0d);
                            ProfileWidth = ExpandProfileView ? new GridLength(_tempProfileWidth) : new GridLength(GlobalStaticConfiguration.GcodeMultiParser_WidthCollapsed);

                            ShowCurrentConnectionInfos = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_ShowCurrentConnectionInfos, true);
                            ShowCurrentPrintInfos = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_ShowCurrentPrintInfos, true);
                            ShowWebCam = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.RepetierServerPro_ShowWebCam, false);

                            // Cleared as soon as all values are applied, so later changes made by
                            // the user are stored again.
                            IsLoading = false;

                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, nameof(RepetierControlPanelViewModel));
                        }
                        catch (Exception ex)
                        {
                            LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                            EventManager.Instance.LogError(ex);
                        }
                    },false);
                });
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() => { --IsBusyCounter; }, false);
        }
        #endregion

        /// <summary>
        /// Runs the refresh on a worker thread; each fetch sends its own UI updates to the
        /// dispatcher.
        /// </summary>
        public ICommand RefreshDashboardCommand => new RelayCommand(async (p) => 
        { 
            await Task.Run(async () => { await RefreshDashboardAction(); });
        });
        /// <summary>
        /// Starts the five fetches together and waits for all of them. Each catches its own errors,
        /// so one failed fetch does not stop the others from applying their results. The busy
        /// counter and IsRefreshing are reset outside the try, so they stay balanced.
        /// </summary>
        private async Task RefreshDashboardAction()
        {
            await DispatchManager.UpdateUIThreadSaveAsync(() => { ++IsBusyCounter; IsRefreshing = true; }, false);
            try
            {        
                await Task.WhenAll(
                    FetchSettingsAction(),
                    FetchCurrentPrintInfoAction(),
                    FetchPrinterStateAction(),
                    RefreshMessagesAction(),
                    RefreshModelListAction()
                    );
            }
            catch (Exception ex)
            {

                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() => { IsRefreshing = false;  --IsBusyCounter; }, false);
        }

        public ICommand RefreshSettingsCommand => new RelayCommand(async (p) =>
        {
            await FetchSettingsAction();
        });
        /// <summary>
        /// Pattern shared by the fetch actions: return quietly when the client is not ready,
        /// refresh the online flag, and query only when online. The result is applied inside a
        /// UI-thread dispatch with its own catch, so an error there is logged instead of lost.
        /// </summary>
        private async Task FetchSettingsAction()
        {
            try
            {
                if (Server.IsReady)
                {
                    await Server.CheckOnlineAsync();
                    if (Server.IsOnline)
                    {
                        RepetierPrinterConfig serverSettings = await Server.GetPrinterConfigAsync(Printer);
                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            try
                            {
                                // The assignment and the call store the same object. The setter
                                // inside the call sees no change and stays silent, while the call
                                // rebuilds the webcam list.
                                ServerSettings = serverSettings;
                                OnPrintServerSettingsChanged(ServerSettings);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                                EventManager.Instance.LogError(ex);
                            }

                        }, false);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        public ICommand FetchCurrentPrintInfoCommand => new RelayCommand(async (p) =>
        {
            await FetchCurrentPrintInfoAction();
        });
        /// <summary>
        /// Hands the result, null or not, to OnCurrentJobInfoChangedMsg on the UI thread.
        /// </summary>
        private async Task FetchCurrentPrintInfoAction()
        {
            try
            {
                if (Server.IsReady)
                {
                    await Server.CheckOnlineAsync();
                    if (Server.IsOnline)
                    {
                        RepetierCurrentPrintInfo state = await Server.GetCurrentPrintInfoForPrinterAsync(Printer);
                        await DispatchManager.UpdateUIThreadSaveAsync(() => 
                        {
                            try
                            {
                                OnCurrentJobInfoChangedMsg(state); 
                            }
                            catch (Exception ex)
                            {
                                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                                EventManager.Instance.LogError(ex);
                            }

                        }, false);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        public ICommand FetchPrinterStateCommand => new RelayCommand(async (p) =>
        {
            await FetchPrinterStateAction();
        });
        /// <summary>
        /// The server returns a wrapper; only its Printer part is applied, and a null wrapper skips
        /// the UI update.
        /// </summary>
        private async Task FetchPrinterStateAction()
        {
            try
            {
                if (Server.IsReady)
                {
                    await Server.CheckOnlineAsync();
                    if (Server.IsOnline)
                    {
                        RepetierPrinterStateRespone state = await Server.GetStateObjectForPrinterAsync(Printer);
                        if (state != null)
                        {
                            await DispatchManager.UpdateUIThreadSaveAsync(() => 
                            {
                                try
                                {
                                    OnPrinterStateChanged(state.Printer); 
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                                    EventManager.Instance.LogError(ex);
                                }
                            
                            }, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        public ICommand RefreshMessagesCommand => new RelayCommand(async (p) =>
        {
            await RefreshMessagesAction();
        });
        /// <summary>
        /// Sets IsRefreshing itself and clears it at the end, outside the try, even when the server
        /// is not ready. When it runs inside RefreshDashboardAction, it clears the flag when it
        /// ends, separately from the dashboard's own reset.
        /// </summary>
        private async Task RefreshMessagesAction()
        {
            try
            {
                if (Server.IsReady)
                {

                    await DispatchManager.UpdateUIThreadSaveAsync(() => { IsRefreshing = true; }, false);
                    await Server.CheckOnlineAsync();
                    if (Server.IsOnline)
                    {
                        ObservableCollection<RepetierMessage> messages = await Server.GetMessagesAsync(Printer);

                        await DispatchManager.UpdateUIThreadSaveAsync(() => 
                        {
                            try
                            {
                                OnMessagesChanged(messages);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                                EventManager.Instance.LogError(ex);
                            }
                        }, false);

                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() => { IsRefreshing = false;}, false);
        }

        #region RefreshModelList
        public ICommand RefreshModelListCommand => new RelayCommand(async (p) => 
        {
            await Task.Run(async () => { await RefreshModelListAction(); });
        });
        /// <summary>
        /// Loads this printer's models and all model groups, then replaces both collections and
        /// rebuilds the view on the UI thread. Unlike the other fetches, it shows a dialog when the
        /// server is offline or not configured. That includes calls from RefreshDashboardAction and
        /// the reloads after deleting or uploading models.
        /// </summary>
        private async Task RefreshModelListAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() => { ++IsBusyCounter; IsLoadingFiles = true; }, false);
                if (Server.IsReady)
                {
                    await Server.CheckOnlineAsync();
                    if (Server.IsOnline)
                    {
                        ObservableCollection<RepetierModel> files = await Server.GetModelsAsync(Printer, TelmeNia.API.Repetier.Enum.RepetierImageType.Original);
                        ObservableCollection<string> modelGroups = await Server.GetModelGroupsAsync();

                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            Files = files;
                            ModelGroups = modelGroups;
                            CreateModelViewInfos();

                        }, false);
                    }
                    else
                        await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProOfflineHeadline, Strings.DialogRepetierServerProOfflineContent);
                }
                else
                    await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProNotConfiguredHeadline, Strings.DialogRepetierServerProNotConfiguredContent);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() => { IsLoadingFiles = false;  --IsBusyCounter; }, false);
        }
        #endregion

        public ICommand OnDropFilesCommand => new RelayCommand(async (p) => { await OnDropFilesAction(p); });
        /// <summary>
        /// Accepts only file drops and keeps paths whose lower-cased extension appears in
        /// Gcode_ValidFileTypes; for example, "Part.GCODE" is checked as ".gcode". If any paths
        /// remain, they open the upload dialog preloaded with them; otherwise the drop does
        /// nothing.
        /// </summary>
        private async Task OnDropFilesAction(object p)
        {
            try
            {
                DragEventArgs e = p as DragEventArgs;

                if (p != null && e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                    List<string> validFiles = files.Where(file => GlobalStaticConfiguration.Gcode_ValidFileTypes.Contains(Path.GetExtension(file).ToLower())).ToList();
                    if (validFiles.Count > 0)
                    {
                        try { await OpenAndSendGcodeFileAction(validFiles); }
                        catch (Exception ex)
                        {
                            LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                            EventManager.Instance.LogError(ex);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        #region PrinterCommands

        public ICommand EmergencyStopPrintCommand => new RelayCommand(async (p) => { await EmergencyStopPrintAction(); });
        /// <summary>
        /// Sends the emergency stop without an online check, so the request is attempted even when
        /// the last check found the server offline.
        /// </summary>
        private async Task EmergencyStopPrintAction()
        {
            if (Server.IsReady)
                await Server.SendEmergencyStop();
            else
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProNotConfiguredHeadline, Strings.DialogRepetierServerProNotConfiguredContent);
        }



        public ICommand SetSpeedCommand => new RelayCommand(async (p) => { await SetSpeedAction(); });
        /// <summary>
        /// Sends only when the target differs from the printer's current value, and mirrors it
        /// locally only on success. Example: with SpeedMultiplier 100 and a target of 120, it sends
        /// 120; on true, SpeedMultiplier becomes 120, so a second click sends nothing.
        /// </summary>
        private async Task SetSpeedAction()
        {
            if (Server.IsReady)
            {
                if (SpeedMultiplier == SetSpeedMultiplier)
                    return;
                if(await Server.SetSpeedMultiplierAsync(SetSpeedMultiplier))
                    await DispatchManager.UpdateUIThreadSaveAsync(() => { SpeedMultiplier = SetSpeedMultiplier; }, false);
            }
            else
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProNotConfiguredHeadline, Strings.DialogRepetierServerProNotConfiguredContent);
        }

        public ICommand SetFlowCommand => new RelayCommand(async (p) => { await SetFlowAction(); });
        /// <summary>
        /// Same flow as SetSpeedAction, applied to the flow multiplier.
        /// </summary>
        private async Task SetFlowAction()
        {
            if (Server.IsReady)
            {
                if (FlowMultiplier == SetFlowMultiplier)
                    return;
                if (await Server.SetFlowMultiplierAsync(SetFlowMultiplier))
                    await DispatchManager.UpdateUIThreadSaveAsync(() => { FlowMultiplier = SetFlowMultiplier; }, false);
            }
            else
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProNotConfiguredHeadline, Strings.DialogRepetierServerProNotConfiguredContent);
        }

        public ICommand SetExtruderTempCommand => new RelayCommand(async (p) => { await SetExtruderTempAction(p); });
        /// <summary>
        /// The command parameter is the extruder index as a string. A failed parse leaves index 0,
        /// so a null or non-numeric parameter targets the first extruder; "-1" is skipped and
        /// indices above 1 do nothing. Extruder 0 is compared with SelectedExtruder, and extruder 1
        /// with Extruders[1] when that entry exists. With fewer extruders, the request for index 1
        /// is sent unconditionally.
        /// </summary>
        private async Task SetExtruderTempAction(object parameter)
        {
            if (Server.IsReady)
            {
                _ = int.TryParse(parameter as string, out int index);
                if (index >= 0)
                {
                    if (index == 0)
                    {
                        if (SetExtruderTemp == SelectedExtruder.TempSet)
                            return;
                        // Convert.ToInt32 throws OverflowException for a long target outside the
                        // int range.
                        await Server.SetExtruderTemperatureAsync(index, Convert.ToInt32(SetExtruderTemp));
                    }
                    else if (index == 1)
                    {
                        if (Extruders.Count > 1 && SetExtruderTemp2 == Extruders[1].TempSet)
                            return;
                        await Server.SetExtruderTemperatureAsync(index, Convert.ToInt32(SetExtruderTemp2));
                    }
                }
            }
            else
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProNotConfiguredHeadline, Strings.DialogRepetierServerProNotConfiguredContent);
        }

        public ICommand SetHeatbedTempCommand => new RelayCommand(async (p) => { await SetHeatbedTempAction(); });
        /// <summary>
        /// The bed index is fixed at 0, so the request always goes to the first bed. The
        /// unchanged-value check compares with SelectedHeatedBed, and on success HeatbedTemp is set
        /// to the target.
        /// </summary>
        private async Task SetHeatbedTempAction()
        {
            if (Server.IsReady)
            {
                int index = 0;
                if (index >= 0)
                {
                    if (SetHeatbedTemp == SelectedHeatedBed.TempSet)
                        return;
                    if (await Server.SetBedTemperatureAsync(index, Convert.ToInt32(SetHeatbedTemp)))
                        await DispatchManager.UpdateUIThreadSaveAsync(() => { HeatbedTemp = SetHeatbedTemp; }, false);
                }
            }
            else
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProNotConfiguredHeadline, Strings.DialogRepetierServerProNotConfiguredContent);
        }

        public ICommand SetHeatedChamberTempCommand => new RelayCommand(async (p) => { await SetHeatedChamberTempAction(); });
        /// <summary>
        /// Same flow for the heated chamber: index 0, a skip when the value is unchanged, and
        /// HeatedChamberTemp updated only on success.
        /// </summary>
        private async Task SetHeatedChamberTempAction()
        {
            if (Server.IsReady)
            {
                int index = 0;
                if (index >= 0)
                {
                    if (SetHeatedChamberTemp == SelectedHeatedChamber.TempSet)
                        return;
                    if (await Server.SetChamberTemperatureAsync(index, Convert.ToInt32(SetHeatedChamberTemp)))
                        await DispatchManager.UpdateUIThreadSaveAsync(() => { HeatedChamberTemp = SetHeatedChamberTemp; }, false);
                }
            }
            else
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProNotConfiguredHeadline, Strings.DialogRepetierServerProNotConfiguredContent);
        }

        public ICommand SetFanCommand => new RelayCommand(async (p) => { await SetFanAction(); });
        /// <summary>
        /// Usually reached from OnSetFanSpeedChanged. The equality check against SelectedFan.Speed
        /// is what stops state-driven updates from being sent again. On acceptance, FanSpeed and
        /// IsFanRunning follow the new speed. If the client is not ready, the method returns
        /// without a dialog.
        /// </summary>
        private async Task SetFanAction()
        {
            if (Server.IsReady)
            {
                int index = 0;
                if (index >= 0)
                {
                    if (SelectedFan.Speed == SetFanSpeed)
                        return;
                    if (await Server.SetFanSpeedAsync(index, SetFanSpeed, true))
                        await DispatchManager.UpdateUIThreadSaveAsync(() => { FanSpeed = SetFanSpeed; IsFanRunning = FanSpeed > 0 ? true : false; }, false);
                }
                else
                    await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProNotConfiguredHeadline, Strings.DialogRepetierServerProNotConfiguredContent);
            }
        }


        #endregion

        #region Models
        public ICommand DeleteModelFromTemplateCommand => new RelayCommand(async (p) => { await DeleteModelFromTemplateAction(p); });
        /// <summary>
        /// The item template passes the model itself. Deletion asks first, and the list is reloaded
        /// afterwards so the deleted entry disappears.
        /// </summary>
        private async Task DeleteModelFromTemplateAction(object obj)
        {
            if (obj is not RepetierModel model)
                return;

            if (await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierDeleteModelsHeadline, Strings.DialogRepetierDeleteModelsContent, MessageDialogStyle.AffirmativeAndNegative) == MessageDialogResult.Affirmative)
            {
                await Server.DeleteModelFromServerAsync(model);
                await RefreshModelListAction();
            }
        }

        public ICommand PrintModelFromTemplateCommand => new RelayCommand(async (p) => { await PrintModelFromTemplateAction(p); });
        /// <summary>
        /// The confirmation shows the model name; on yes, the model is copied to the print queue
        /// with the flag set to true.
        /// </summary>
        private async Task PrintModelFromTemplateAction(object obj)
        {
            if (obj is not RepetierModel model)
                return;

            if (await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierPrintModelHeadline, string.Format(Strings.DialogRepetierPrintModelFormatedContent, model.Name), MessageDialogStyle.AffirmativeAndNegative) == MessageDialogResult.Affirmative)
                await Server.CopyModelToPrintQueueAsync(model, true);
        }

        public ICommand PrintModelCommand => new RelayCommand(async (p) => { await PrintModelAction(); });
        /// <summary>
        /// Uses the model behind the selected view item. With nothing selected, it returns without
        /// a dialog.
        /// </summary>
        private async Task PrintModelAction()
        {
            var model = SelectedModelView?.Model;
            if (model == null)
                return;

            if (await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierPrintModelHeadline, string.Format(Strings.DialogRepetierPrintModelFormatedContent, model.Name), MessageDialogStyle.AffirmativeAndNegative) == MessageDialogResult.Affirmative)
                await Server.CopyModelToPrintQueueAsync(model, true);
        }
        #endregion


        #region Messages
        public ICommand OpenMessageFromTemplateCommand => new RelayCommand(async (p) => { await OpenMessageFromTemplateAction(p); });
        /// <summary>
        /// Builds a MahApps custom dialog around RepetierMessageDialogViewModel. The execute
        /// callback closes the dialog, removes the message, and reloads messages only when removal
        /// reports success; cancel just closes it. Both callbacks capture _dialog, which is fully
        /// set up before either can run.
        /// </summary>
        private async Task OpenMessageFromTemplateAction(object obj)
        {
            try
            {
                if (obj is not RepetierMessage message)
                    return;

                CustomDialog _dialog = new() { Title = Strings.Message };


                RepetierMessageDialogViewModel viewModel = new(
                    execute: async (instance) =>
                    {
                        await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                        if(await Server.RemoveMessageAsync(message, false))
                            await RefreshMessagesAction();
                    }, 
                    cancel: (instance) =>
                    {
                        // Not awaited, so the cancel callback returns before the dialog has
                        // finished hiding.
                        _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                    }, 
                    model: message);

                _dialog.Content = new RepetierServerMessageDialogView { DataContext = viewModel };
                await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }


        public ICommand DeleteMessageFromTemplateCommand => new RelayCommand(async (p) => { await DeleteMessageFromTemplateAction(p); });
        /// <summary>
        /// Reloads the list only when the server reports a successful removal, so a failed removal
        /// leaves the list as it was.
        /// </summary>
        private async Task DeleteMessageFromTemplateAction(object obj)
        {
            if (obj is not RepetierMessage message)
                return;
            if (await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierDeleteMessageHeadline, Strings.DialogRepetierDeleteMessageContent, MessageDialogStyle.AffirmativeAndNegative) == MessageDialogResult.Affirmative)
            {
                if (await Server.RemoveMessageAsync(message, false))
                    await RefreshMessagesAction();
            }
        }
        #endregion

        public ICommand OpenWebCamCommand => new RelayCommand(async (p) => { await OpenWebCamAction(); });
        /// <summary>
        /// Asks whether to download the webcam-capable version and, on yes, opens
        /// downloadWebCamVersionUri through ConfirmExternalUriHelper, discarding its returned task.
        /// </summary>
        private async Task OpenWebCamAction()
        {
            try
            {
                if (await _dialogCoordinator.ShowMessageAsync(this,
                    Strings.DialogDownloadWebCamVersionHeadline,
                    Strings.DialogDownloadWebCamVersionContent, MessageDialogStyle.AffirmativeAndNegative,
                    new MetroDialogSettings() { AffirmativeButtonText = Strings.Download, NegativeButtonText = Strings.Cancel }) == MessageDialogResult.Affirmative)
                {
                    _ = ConfirmExternalUriHelper.OpenExternalUri(GlobalStaticConfiguration.downloadWebCamVersionUri);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        #region Controls
        public ICommand ConnectCommand => new RelayCommand(async (p) => { await ConnectAction(); });
        /// <summary>
        /// Marks the printer active on an online server, then starts the polling timer and runs a
        /// full refresh, but only when the timer was not already running; a second connect during
        /// polling does not refresh again. Dialogs report an offline or unconfigured server, and
        /// the busy counter is lowered outside the try.
        /// </summary>
        private async Task ConnectAction()
        {
            await DispatchManager.UpdateUIThreadSaveAsync(() => { ++IsBusyCounter; }, false);
            try
            {
                if (Server.IsReady)
                {
                    await Server.CheckOnlineAsync();
                    if (Server.IsOnline)
                    {
                        await Server.SetPrinterActiveAsync(Printer, true);
                        if (!_dispatcherTimer.IsEnabled)
                        {
                            _dispatcherTimer.Start();
                            await RefreshDashboardAction();
                        }
                    }
                    else
                        await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProOfflineHeadline, Strings.DialogRepetierServerProOfflineContent);
                }
                else
                    await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProNotConfiguredHeadline, Strings.DialogRepetierServerProNotConfiguredContent);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() => { --IsBusyCounter; }, false);
        }

        public ICommand OpenRepetierServerProCommand => new RelayCommand(async (p) => { await OpenRepetierServerProAction(); });
        /// <summary>
        /// Opens the server's web address through ConfirmExternalUriHelper. An exception thrown by
        /// that call is reported with the offline dialog rather than logged.
        /// </summary>
        private async Task OpenRepetierServerProAction()
        {
            await DispatchManager.UpdateUIThreadSaveAsync(() => { ++IsBusyCounter; }, false);
            try
            {
                if (Server.IsReady)
                {
                    try
                    {
                        _ = ConfirmExternalUriHelper.OpenExternalUri(Server.FullWebAddress);
                    }
                    catch (Exception)
                    {
                        await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProOfflineHeadline, Strings.DialogRepetierServerProOfflineContent);
                    }
                }
                else
                    await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProNotConfiguredHeadline, Strings.DialogRepetierServerProNotConfiguredContent);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() => { --IsBusyCounter; }, false);
        }
        #endregion
        #region PrintQueue
        public ICommand DeleteSelectedModelsCommand => new RelayCommand(async (p) => { await DeleteSelectedModelsAction(); });
        /// <summary>
        /// Deletes each selected model in turn and reloads the list once at the end. Every selected
        /// item must be a RepetierModelViewInfo; any other item throws, and the catch logs it,
        /// which ends the loop before the reload.
        /// </summary>
        private async Task DeleteSelectedModelsAction()
        {
            try
            {
                if (await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierDeleteModelsHeadline, Strings.DialogRepetierDeleteModelsContent, MessageDialogStyle.AffirmativeAndNegative) == MessageDialogResult.Affirmative)
                {
                    foreach (object m in SelectedModelsView)
                    {
                        RepetierModel model = (m as RepetierModelViewInfo).Model;
                        await Server.DeleteModelFromServerAsync(model);
                    }
                    await RefreshModelListAction();
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }
        #endregion

        public ICommand RefreshPrinterListCommand => new RelayCommand(async (p) => { await RefreshPrinterListAction(); });
        /// <summary>
        /// Reads Server.IsOnline without calling CheckOnlineAsync first, so it acts on the online
        /// state left by the last check.
        /// </summary>
        private async Task RefreshPrinterListAction()
        {
            await DispatchManager.UpdateUIThreadSaveAsync(() => { ++IsBusyCounter; }, false);
            try
            {
                if (Server.IsReady)
                {
                    if (Server.IsOnline)
                    {
                        ObservableCollection<RepetierPrinter> printers = await Server.GetPrintersAsync();

                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            Printers = printers;
                            CreatePrinterViewInfos();

                        }, false);
                    }
                    else
                        await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProOfflineHeadline, Strings.DialogRepetierServerProOfflineContent);
                }
                else
                    await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProNotConfiguredHeadline, Strings.DialogRepetierServerProNotConfiguredContent);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() => { --IsBusyCounter; }, false);
        }

        public ICommand OpenAndSendGcodeFileCommand => new RelayCommand(async (p) =>
        {
            await OpenAndSendGcodeFileAction(p);
        });
        /// <summary>
        /// With a non-empty list of paths, it wraps each path as a _File named after its file name;
        /// otherwise the dialog receives null instead of an empty collection. Confirming and
        /// cancelling both close the dialog and reload the model list, so uploads made before
        /// cancelling still appear.
        /// </summary>
        private async Task OpenAndSendGcodeFileAction(object parameter)
        {
            try
            {
                ObservableCollection<_File> files = new();
                if (parameter is List<string> l && l.Count() > 0)
                {
                    files = new(l.Select(f => new _File
                    {
                        FileName = Path.GetFileName(f),
                        FilePath = f
                    }).ToList());
                }

                CustomDialog _dialog = new() { Title = Strings.UploadFiles };

                RepetierUploadModelDialogViewModel viewModel = new(
                    execute: async (instance) =>
                    {
                        await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                        await RefreshModelListAction();
                    },
                    cancel: async (instance) =>
                    {
                        await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                        await RefreshModelListAction();
                    },
                    dialogCoordinator: _dialogCoordinator,
                    slug: Printer, 
                    files: files.Count > 0 ? files : null);

                _dialog.Content = new RepetierServerUploadModelDialogView { DataContext = viewModel };
                await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        #region Ribbon
        public ICommand SelectedPrinterChangedCommand => new RelayCommand(async (p) => { await SelectedPrinterChangedAction(p); });
        /// <summary>
        /// Stops polling, stores the new slug as the last used printer, switches Printer, and
        /// reruns the visible-view sequence. ConnectAction then finds the timer stopped, so it
        /// restarts polling and refreshes the dashboard for the new printer.
        /// </summary>
        private async Task SelectedPrinterChangedAction(object p)
        {
            try
            {
                if (p is RepetierPrinterViewInfo pInfo)
                {
                    _dispatcherTimer.Stop();
                    DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_LastPrinterSlug, pInfo.Printer.Slug);
                    Printer = pInfo.Printer.Slug;
                    await OnViewVisibleAsync();
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        public ICommand RestartRepetierServerProCommand => new RelayCommand(async (p) => { await RestartRepetierServerProAction(); });
        private async Task RestartRepetierServerProAction()
        {
            try
            {
                if(await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerRestartHeadline, Strings.DialogRepetierServerRestartContent, MessageDialogStyle.AffirmativeAndNegative) == MessageDialogResult.Affirmative)
                {
                    // Runs the external command named "Reboot Server" if ExternalCommands contains
                    // it; if not, the confirmed request does nothing.
                    ExternalCommand command = ExternalCommands.FirstOrDefault((command) => command.Name == "Reboot Server");
                    if (command != null)
                        await Server.RunExternalCommandAsync(command);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        public ICommand ShutdownRepetierServerProCommand => new RelayCommand(async (p) => { await ShutdownRepetierServerProAction(); });
        private async Task ShutdownRepetierServerProAction()
        {
            try
            {
                if (await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerShutdownHeadline, Strings.DialogRepetierServerShutdownContent, MessageDialogStyle.AffirmativeAndNegative) == MessageDialogResult.Affirmative)
                {
                    // Same lookup for "Shutdown Server"; after running the command, the online
                    // flag is checked again.
                    ExternalCommand command = ExternalCommands.FirstOrDefault((command) => command.Name == "Shutdown Server");
                    if (command != null)
                    {
                        await Server.RunExternalCommandAsync(command);
                        await Server.CheckOnlineAsync();
                    }
                        
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }
        #endregion
        #endregion
        #region EventHandler
        /// <summary>
        /// A null event argument is ignored; otherwise the license flag follows the event.
        /// </summary>
        private void LicenseManager_OnLicenseStateChanged(object sender, Models.Events.LicenseStateChangedEventArgs e)
        {
            if (e == null)
                return;
            IsLicenseValid = e.IsLicenseValid;
        }

        /// <summary>
        /// async void because it is an event handler; the try catches faults from the awaited
        /// refreshes so none reach the dispatcher. State and job info are polled in parallel on
        /// each tick. The timer does not wait for them, so a new tick can start before the previous
        /// polls finish.
        /// </summary>
        private async void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                await Task.WhenAll(
                    OnRefreshPrinterState(),
                    OnRefreshCurrentJobInfo()
                    );
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        /// <summary>
        /// Selects by index only when the index is within Extruders. An index past the end keeps
        /// the previous selection, and an empty list installs a zero-temperature placeholder so
        /// bindings never see null. Example: with two extruders, index 1 selects Extruders[1] and
        /// sets SetExtruderTemp2; index 3 changes nothing; a negative index throws in the indexer
        /// and is logged.
        /// </summary>
        private void SetSelectedExtruder(int extruder)
        {
            try
            {
                if (Extruders.Count > 0 && extruder < Extruders.Count)
                {
                    SelectedExtruder = Extruders[extruder];
                    switch (extruder)
                    {
                        case 0:
                            if (SetExtruderTemp != SelectedExtruder.TempSet)
                                SetExtruderTemp = SelectedExtruder.TempSet;
                            break;
                        case 1:
                            if (SetExtruderTemp2 != SelectedExtruder.TempSet)
                                SetExtruderTemp2 = SelectedExtruder.TempSet;
                            break;
                    }
                }
                else if (Extruders.Count == 0)
                    SelectedExtruder = new() { TempRead = 0, TempSet = 0 };
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        /// <summary>
        /// Same selection rules as SetSelectedExtruder; only the first bed updates SetHeatbedTemp.
        /// </summary>
        private void SetSelectedHeatedBed(int bed)
        {
            try
            {
                if (HeatedBeds.Count > 0 && bed < HeatedBeds.Count)
                {
                    SelectedHeatedBed = HeatedBeds[bed];
                    if (bed == 0 && SetHeatbedTemp != SelectedHeatedBed.TempSet)
                        SetHeatbedTemp = SelectedHeatedBed.TempSet;

                }
                else if (HeatedBeds.Count == 0)
                    SelectedHeatedBed = new() { TempRead = 0, TempSet = 0 };
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        /// <summary>
        /// Same selection rules again; only the first chamber updates SetHeatedChamberTemp.
        /// </summary>
        private void SetSelectedHeatedChamber(int chamber)
        {
            try
            {
                if (HeatedChambers.Count > 0 && chamber < HeatedChambers.Count)
                {
                    SelectedHeatedChamber = HeatedChambers[chamber];
                    if (chamber == 0 && SetHeatedChamberTemp != SelectedHeatedChamber.TempSet)
                        SetHeatedChamberTemp = SelectedHeatedChamber.TempSet;
                }
                else if (HeatedChambers.Count == 0)
                    SelectedHeatedChamber = new() { TempRead = 0, TempSet = 0 };
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        /// <summary>
        /// Same selection rules. Copying the speed into SetFanSpeed fires its hook and with it
        /// SetFanCommand; SetFanAction then finds the speeds equal and sends nothing. The empty
        /// placeholder sets only Voltage.
        /// </summary>
        private void SetSelectedFan(int fan)
        {
            try
            {
                if (Fans.Count > 0 && fan < Fans.Count)
                {
                    SelectedFan = Fans[fan];
                    if (fan == 0 && SetFanSpeed != SelectedFan.Speed)
                        SetFanSpeed = SelectedFan.Speed;
                }
                else if (Fans.Count == 0)
                    SelectedFan = new() { Voltage = 0 };
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }
        #endregion

        #region PageLoadedHandling
        /// <summary>
        /// Stops polling when the panel closes.
        /// </summary>
        public void OnClose()
        {
            _dispatcherTimer?.Stop();
        }

        /// <summary>
        /// Runs the load sequence off the UI thread in a fixed order. Stored settings come first,
        /// so ShowNote is known. Then ConnectAction starts polling and refreshes the dashboard.
        /// Finally, on the UI thread, the license flag is announced again and, if ShowNote is set,
        /// the note appears. Choosing its negative button clears ShowNote, and the hook stores that
        /// because IsLoading is false by then.
        /// </summary>
        public async Task OnViewVisibleAsync()
        {
            await Task.Run(async () =>
            {
                await LoadDatabaseSettingsAction();
                await ConnectAction();

                await DispatchManager.UpdateUIThreadSaveAsync(async () =>
                {
                    OnPropertyChanged(nameof(IsLicenseValid));
                    if (ShowNote)
                    {
                        if (await _dialogCoordinator.ShowMessageAsync(this,
                            Strings.DialogRemoteControlPrintersHeadline,
                            $"{string.Format(Strings.DialogRemoteControlPrintersFormatContent, Strings.RepetierServerPro)}",
                            MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings() { AffirmativeButtonText = Strings.Understood, NegativeButtonText = Strings.UnderstoodAndDontShowAgain }) == MessageDialogResult.Negative)
                            ShowNote = false;
                    }
                }, false);
            });
        }

        /// <summary>
        /// Stops polling while the view is hidden; OnViewVisibleAsync restarts it through
        /// ConnectAction.
        /// </summary>
        public void OnViewHide()
        {
            _dispatcherTimer?.Stop();
        }
        #endregion
    }
}
