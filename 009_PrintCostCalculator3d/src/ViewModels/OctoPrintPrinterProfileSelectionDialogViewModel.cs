/*
 * Lets the user pick one printer profile from an OctoPrint server inside a dialog. The constructor
 * wires the save and cancel callbacks and the license flag, then starts InitOctoPrintAsync on a
 * background task. That task stores the client, checks whether it is online and, if so, loads the
 * profile list through LoadPrinterListAction. The loader updates Printers, SelectedPrinter,
 * IsLoadingPrinters and ErrorMessage through DispatchManager. SelectedPrinterChangedCommand copies
 * the chosen profile's Id into Printer, which callers read from the view model handed to their
 * save callback.
 */
using TelmeNia.API.OctoPrint;
using TelmeNia.API.OctoPrint.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.Events;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class OctoPrintPrinterProfileSelectionDialogViewModel : ViewModelBase
    {
        #region Events
        private readonly IDialogCoordinator _dialogCoordinator;
        #endregion
        public OctoPrintPrinterProfileSelectionDialogViewModel(Action<OctoPrintPrinterProfileSelectionDialogViewModel> saveCommand, Action<OctoPrintPrinterProfileSelectionDialogViewModel> cancelHandler, OctoPrintClient instance, IDialogCoordinator dialogCoordinator)
        {
            SaveCommand = new RelayCommand((p) => { saveCommand.Invoke(this); });
            CancelCommand = new RelayCommand((p) => { cancelHandler.Invoke(this); });
            _dialogCoordinator = dialogCoordinator;
            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
            // The task is not awaited, so the constructor returns before the server is checked;
            // failures are caught and logged inside InitOctoPrintAsync.
            _ = Task.Run(async () =>
            {
                await InitOctoPrintAsync(instance);
            });
        }

        private void LicenseManager_OnLicenseStateChanged(object? sender, LicenseStateChangedEventArgs? e)
        {
            if (e == null)
                return;
            IsLicenseValid = e.IsLicenseValid;
        }

        private async Task InitOctoPrintAsync(OctoPrintClient instance)
        {
            try
            {
                OctoPrintServer = instance;
                IsReady = OctoPrintServer.IsReady;
                await OctoPrintServer.CheckOnlineAsync(10000);
                IsOnline = OctoPrintServer.IsOnline;
                // When the server is offline, no list is loaded and no dialog is shown here;
                // LoadPrinterListCommand can run the load again later.
                if (IsOnline)
                {
                    await LoadPrinterListAction();
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }

        public ICommand SelectedPrinterChangedCommand
        {
            // Each read of this property builds a new RelayCommand around the same action.
            get { return new RelayCommand((p) => { SelectedPrinterChangedAction(p); }); }
        }
        void SelectedPrinterChangedAction(object? p)
        {
            // Parameters that are not an OctoPrintPrinter are ignored, leaving Printer unchanged.
            if (p is OctoPrintPrinter printer)
                Printer = printer.Id;
        }

        public ICommand LoadPrinterListCommand
        {
            get { return new RelayCommand(async (p) => { await LoadPrinterListAction(); }); }
        }
        private async Task LoadPrinterListAction()
        {
            try
            {
                // Returning here skips both loading-flag updates, so IsLoadingPrinters is left
                // untouched when the client is unset or not ready.
                if (OctoPrintServer == null || !OctoPrintServer.IsReady)
                    return;

                // This method can run on the background task started by the constructor, so bound
                // properties are set through DispatchManager.
                await DispatchManager.UpdateUIThreadSaveAsync(() => IsLoadingPrinters = true);

                await OctoPrintServer.CheckOnlineAsync(10000);
                if (OctoPrintServer.IsOnline)
                {
                    try
                    {
                        var printerList = await OctoPrintServer.GetAllPrinterProfilesAsync();

                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            // The fetched collection replaces the old one and its first profile is
                            // preselected; an empty or null list leaves SelectedPrinter as it was.
                            Printers = printerList;
                            if (Printers?.Count > 0)
                                SelectedPrinter = Printers[0];
                        });
                    }
                    catch (Exception exc)
                    {
                        // A failed fetch only records and logs the message; execution then
                        // continues to clear the loading flag below.
                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            ErrorMessage = exc.Message;
                        });
                        LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                        EventManager.Instance.LogError(exc);
                    }
                }
                else
                {
                    await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogOctoPrintServerOfflineHeadline, Strings.DialogOctoPrintServerOfflineContent);
                }
                await DispatchManager.UpdateUIThreadSaveAsync(() => IsLoadingPrinters = false);
            }
            catch (Exception exc)
            {
                // Reaching this catch skips the reset that follows the online check, so the
                // loading flag is cleared here together with the error text.
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    ErrorMessage = exc.Message;
                    IsLoadingPrinters = false;
                });
            }
        }

        #region Commands
        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        #endregion

        #region Async tasks
        public async Task OnViewVisibleAsync()
        {
            await Task.Run(async () =>
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    // Raising the change again makes bindings re-read IsLicenseValid each time the
                    // view becomes visible.
                    OnPropertyChanged(nameof(IsLicenseValid));
                });
            });
        }
        public void OnViewHide()
        {
        }
        #endregion

        // Properties
        [ObservableProperty]
        OctoPrintClient octoPrintServer;

        [ObservableProperty]
        bool isReady = false;
        [ObservableProperty]
        bool isOnline = false;

        [ObservableProperty]
        OctoPrintPrinter selectedPrinter;

        [ObservableProperty]
        ObservableCollection<OctoPrintPrinter> printers = new();

        [ObservableProperty]
        string printer = string.Empty;

        [ObservableProperty]
        string errorMessage = string.Empty;
    }
}
