/*
 * Backs a dialog for choosing one server client from a list the caller supplies, preselecting its
 * first entry. The save and cancel commands hand this view model to caller-supplied callbacks, so
 * the caller reads SelectedServer and decides what each button does. IsLicenseValid is copied once
 * at construction and then updated from the license state-change event.
 */
using TelmeNia.API.OctoPrint;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Models.Events;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class OctoPrintServerSelectionDialogViewModel : ViewModelBase
    {
        readonly IDialogCoordinator _dialogCoordinator;
        [ObservableProperty]
        OctoPrintClient selectedServer;
        [ObservableProperty]
        ObservableCollection<OctoPrintClient> servers = [];

        [ObservableProperty]
        string errorMessage = string.Empty;

        public OctoPrintServerSelectionDialogViewModel(
            Action<OctoPrintServerSelectionDialogViewModel> saveCommand,
            Action<OctoPrintServerSelectionDialogViewModel> cancelHandler,
            ObservableCollection<OctoPrintClient> ServerList,
            IDialogCoordinator dialogCoordinator
            )
        {
            // Both commands ignore their parameter and pass this instance to the caller's
            // callback, so the caller can read SelectedServer or ErrorMessage from it.
            SaveCommand = new RelayCommand((p) => saveCommand(this));
            CancelCommand = new RelayCommand((p) => cancelHandler(this));
            _dialogCoordinator = dialogCoordinator;

            // Licensing
            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;

            // Init
            Servers = ServerList;
            // A null list yields null through ?., and an empty list also yields null through
            // FirstOrDefault, so SelectedServer can start empty.
            SelectedServer = Servers?.FirstOrDefault();
        }

        private void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs e)
        {
            // A null argument is ignored, and the previous license state is kept.
            if (e == null)
                return;
            IsLicenseValid = e.IsLicenseValid;
        }

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
    }
}
