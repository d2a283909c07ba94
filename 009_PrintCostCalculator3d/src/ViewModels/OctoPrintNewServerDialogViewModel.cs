/*
 * Holds the editable fields of an OctoPrint server entry for a dialog, copied either from an
 * existing client or from a new client set to the default port. The constructor wires the save and
 * cancel commands to callbacks supplied by the caller. It reads the current license state,
 * subscribes to changes in it, and then copies the client's values into observable properties
 * through LoadItem. Callers read the finished values from the view model that is passed to their
 * callbacks.
 */
using TelmeNia.API.OctoPrint;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Models.Events;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class OctoPrintNewServerDialogViewModel : ViewModelBase
    {
        #region Events
        private readonly IDialogCoordinator _dialogCoordinator;
        #endregion
        public OctoPrintNewServerDialogViewModel(Action<OctoPrintNewServerDialogViewModel> saveCommand, Action<OctoPrintNewServerDialogViewModel> cancelHandler, IDialogCoordinator dialogCoordinator, OctoPrintClient? server = null)
        {
            // Both commands ignore the command parameter and hand this view model to the callback,
            // so the caller reads the entered values from it.
            SaveCommand = new RelayCommand((p) => { saveCommand.Invoke(this); });
            CancelCommand = new RelayCommand((p) => { cancelHandler.Invoke(this); });

            _dialogCoordinator = dialogCoordinator;
            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;

            // Edit or add new?
            IsEdit = server is not null;

            try
            {
                OctoPrintClient item = server ?? new()
                {
                    Port = GlobalStaticConfiguration.OctoPrint_DefaultPort,
                };
                // Field initializers have already run at this point, so any property that LoadItem
                // does not overwrite keeps its default, such as the freshly generated Id.
                LoadItem(item);

                LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventViewInitFormated, GetType().Name));
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }

        private void LicenseManager_OnLicenseStateChanged(object? sender, LicenseStateChangedEventArgs? e)
        {
            // A null argument leaves the current license flag unchanged.
            if (e == null)
                return;
            IsLicenseValid = e.IsLicenseValid;
        }
        private void LoadItem(OctoPrintClient server)
        {
            // A non-empty Id from the passed client replaces the generated one, so editing keeps
            // the same identity; if the client's Id is Guid.Empty, the Id generated by the field
            // initializer stays.
            if (server is not null && server.Id != Guid.Empty)
            {
                Id = server.Id;
            }
            ServerName = server.ServerName;
            Address = server.ServerAddress;
            API = server.ApiKey;
            SSL = server.IsSecure;
            Port = server.Port;
        }

        // Commands
        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }

        // Properties
        [ObservableProperty]
        bool isEdit = false;
        [ObservableProperty]
        Guid id = Guid.NewGuid();

        [ObservableProperty]
        string serverName = string.Empty;

        [ObservableProperty]
        string address = string.Empty;

        [ObservableProperty]
        int port = GlobalStaticConfiguration.OctoPrint_DefaultPort;

        [ObservableProperty]
        string aPI = string.Empty;

        [ObservableProperty]
        string printerSlug = string.Empty;

        [ObservableProperty]
        bool sSL = false;
    }
}
