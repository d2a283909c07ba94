/*
 * Backs a dialog for picking one Repetier server from a list the caller supplies. The constructor
 * shows that list and preselects its first entry. Save and cancel pass this view model to the
 * caller's callbacks, which read SelectedServer from it. License validity is copied at start and
 * then updated through the license manager event.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class RepetierServerSelectionDialogViewModel : Utilities.ViewModelBase
    {
        #region Properties
        readonly MahApps.Metro.Controls.Dialogs.IDialogCoordinator _dialogCoordinator;

        [ObservableProperty]
        TelmeNia.API.Repetier.RepetierClient selectedServer;

        [ObservableProperty]
        ObservableCollection<TelmeNia.API.Repetier.RepetierClient> servers = new();

        [ObservableProperty]
        string errorMessage = string.Empty;
        #endregion
        #region Commands
        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        #endregion

        #region Constructor
        public RepetierServerSelectionDialogViewModel(Action<RepetierServerSelectionDialogViewModel> saveCommand, Action<RepetierServerSelectionDialogViewModel> cancelHandler, ObservableCollection<TelmeNia.API.Repetier.RepetierClient> ServerList, MahApps.Metro.Controls.Dialogs.IDialogCoordinator dialogCoordinator)
        {
            #region Commands
            // The command parameter is unused, and each callback receives this instance.
            SaveCommand = new Utilities.RelayCommand((p) => { saveCommand(this); });
            CancelCommand = new Utilities.RelayCommand((p) => { cancelHandler(this); });
            #endregion
            _dialogCoordinator = dialogCoordinator;

            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
            // -- Init values --
            this.Servers = ServerList;
            // Servers holds the caller's own collection instance, so later changes to it appear in
            // the dialog. The first server is preselected, or null when the list is null or empty.
            this.SelectedServer = Servers?.FirstOrDefault();
        }
        #endregion

        #region LicenseManager

        private void LicenseManager_OnLicenseStateChanged(object sender, Models.Events.LicenseStateChangedEventArgs e)
        {
            // A null event argument is ignored, which keeps the last known license state.
            if (e is null) return;
            IsLicenseValid = e.IsLicenseValid;
        }
        #endregion
    }
}
