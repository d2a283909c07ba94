/*
 * Backs a dialog for entering or editing a Repetier Server Pro connection. The constructor fills
 * the observable fields from an existing client, or from a blank client with the default port, and
 * wires save and cancel to callbacks supplied by the caller. Both commands hand back the view
 * model itself, so the caller reads the edited fields from it. License validity is copied at
 * construction and then kept current through the license manager's state event.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class RepetierServerProNewServerDialogViewModel : Utilities.ViewModelBase
    {
        #region Properties
        readonly MahApps.Metro.Controls.Dialogs.IDialogCoordinator _dialogCoordinator;

        [ObservableProperty]
        Guid id = Guid.NewGuid();

        [ObservableProperty]
        string serverName = string.Empty;

        [ObservableProperty]
        string address = string.Empty;

        [ObservableProperty]
        int port = GlobalStaticConfiguration.RepetierServerPro_DefaultPort;

        [ObservableProperty]
        string aPI = string.Empty;

        [ObservableProperty]
        string printerSlug = string.Empty;

        [ObservableProperty]
        bool sSL;

        [ObservableProperty]
        bool isEdit;
        #endregion

        #region Commands
        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        #endregion
        #region Constructor
        public RepetierServerProNewServerDialogViewModel(Action<RepetierServerProNewServerDialogViewModel> saveCommand, Action<RepetierServerProNewServerDialogViewModel> cancelHandler, MahApps.Metro.Controls.Dialogs.IDialogCoordinator dialogCoordinator, TelmeNia.API.Repetier.RepetierClient server = null)
        {
            #region Commands
            // The command parameter is ignored, and each callback receives this instance rather
            // than a copy of its values.
            SaveCommand = new Utilities.RelayCommand((p) => { saveCommand(this); });
            CancelCommand = new Utilities.RelayCommand((p) => { cancelHandler(this); });
            #endregion
            _dialogCoordinator = dialogCoordinator;

            IsLoading = true;
            LoadSettings();
            IsLoading = false;

            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;

            // -- Init viewmodel --
            IsEdit = server != null;
            try
            {
                // Edit mode depends only on whether a client was passed in. Without one, a new
                // client carrying the default port is loaded, so the fields start from that port
                // instead of zero.
                LoadItem(server ?? new TelmeNia.API.Repetier.RepetierClient()
                {
                    Port = GlobalStaticConfiguration.RepetierServerPro_DefaultPort
                });
                Utilities.LogHelper.LogInfoThreadSave(logger, string.Format(Resources.Localization.Strings.EventViewInitFormated, this.GetType().Name));
            }
            catch (Exception exc)
            {
                // A failure while loading is logged and not rethrown, so the dialog still opens
                // with whatever fields were set before the exception.
                Utilities.LogHelper.LogErrorThreadSave(logger, string.Format(Resources.Localization.Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                Models.EventLogger.EventManager.Instance.LogError(exc, false);
            }
        }

        private void LoadSettings()
        {

        }
        #endregion

        #region LicenseManager

        private void LicenseManager_OnLicenseStateChanged(object sender, Models.Events.LicenseStateChangedEventArgs e)
        {
            // A null event argument leaves the current license state unchanged.
            if (e is null) return;
            IsLicenseValid = e.IsLicenseValid;
        }
        #endregion
        #region Methods
        void LoadItem(TelmeNia.API.Repetier.RepetierClient server)
        {
            // When the incoming Id is empty, the Guid generated when the field was initialized is
            // kept, so the dialog still holds a fresh identifier for that server.
            if (server != null && server.Id != Guid.Empty)
            {
                this.Id = server.Id;
            }
            // The generated property setters raise change notifications, so each assignment
            // updates the bound dialog fields.
            this.ServerName = server.ServerName;
            this.Address = server.ServerAddress;
            this.API = server.ApiKey;
            this.SSL = server.IsSecure;
            this.Port = server.Port;
        }
        #endregion
    }
}
