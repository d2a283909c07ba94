/*
 * Lets the user pick a printer from a Repetier Server Pro client and remembers the choice as a
 * slug string. The constructor wires the Save and Cancel callbacks and then starts a background
 * task in a fixed order. It first loads the last used printer slug from the database into Printer.
 * Only then does it check the client and fetch the printer list, so the list can reselect that
 * slug. Printer (the slug) and SelectedPrinter (the object) form the shared selection state. Bound
 * properties are changed through DispatchManager on the UI thread.
 */
using MahApps.Metro.Controls.Dialogs;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using PrintCostCalculator3d.Models.Events;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Resources.Localization;
using TelmeNia.API.Repetier;
using TelmeNia.API.Repetier.Models;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class RepetierPrinterSelectionDialogViewModel : ViewModelBase
    {
        #region Members or private

        readonly IDialogCoordinator _dialogCoordinator;

        #endregion

        #region Constructors

        /// <summary>
        /// The callbacks receive this instance, so the caller reads Printer or SelectedPrinter
        /// after Save.
        /// </summary>
        public RepetierPrinterSelectionDialogViewModel(Action<RepetierPrinterSelectionDialogViewModel> saveCommand, Action<RepetierPrinterSelectionDialogViewModel> cancelHandler, RepetierClient instance, IDialogCoordinator dialogCoordinator)
        {
            _dialogCoordinator = dialogCoordinator;
            SaveCommand = new RelayCommand(p =>
            {
                saveCommand.Invoke(this);
            });
            CancelCommand = new RelayCommand(p =>
            {
                cancelHandler.Invoke(this);
            });

            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
            // Fire-and-forget, so the constructor returns before anything is loaded. Settings load
            // first so that Printer already holds the saved slug when the printer list is matched
            // against it.
            Task.Run(async () =>
            {
                await OnDialogVisibleAsync();
                await InitRepetierServerPro(instance);
            });
        }

        private void LicenseManager_OnLicenseStateChanged(object? sender, LicenseStateChangedEventArgs e)
        {
            if (e is null) return;
            if (e is not null) IsLicenseValid = e.IsLicenseValid;
        }

        /// <summary>
        /// Copies readiness and online state from the client into bindable properties. It loads
        /// printers only when the online check succeeds, and logs any exception without rethrowing
        /// it.
        /// </summary>
        async Task InitRepetierServerPro(RepetierClient instance)
        {
            try
            {
                RepetierServerPro = instance;
                IsReady = RepetierServerPro.IsReady;
                await RepetierServerPro.CheckOnlineAsync(10000);
                IsOnline = RepetierServerPro.IsOnline;
                if (IsOnline)
                {
                    await LoadPrinterListAction();
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc, false);
            }
        }
        #endregion

        #region Command
        public ICommand LoadDatabaseSettingsCommand
        {
            get
            {
                return new RelayCommand(async p =>
                {
                    await LoadDatabaseSettingsAction();
                });
            }
        }
        /// <summary>
        /// Reads only the saved printer slug. IsBusyCounter is incremented here and decremented
        /// after the try/catch, so the count also returns after a caught failure.
        /// </summary>
        private async Task LoadDatabaseSettingsAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                }, false);
                await Task.Run(async () =>
                {
                    Dictionary<ApplicationSettingsKey, object>? settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync(new()
                    {
                        ApplicationSettingsKey.RepetierServerPro_LastPrinterSlug,
                        
                    });
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            IsLoading = true;

                            // If the key is missing, Printer becomes null rather than an empty
                            // string.
                            Printer = DatabaseHandler.GetSettingsObject<string>(settings, ApplicationSettingsKey.RepetierServerPro_LastPrinterSlug, null);

                            IsLoading = false;
                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, nameof(RepetierPrinterSelectionDialogViewModel));
                        }
                        catch (Exception exc)
                        {
                            LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                            EventManager.Instance.LogError(exc, false);
                        }
                    }, false);
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc, false);
                // Only failures outside the inner UI-thread block reach this dialog, because the
                // inner catch handles its own exceptions silently.
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            }, false);
        }

        public ICommand SelectedPrinterChangedCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    SelectedPrinterChangedAction(p);
                });
            }
        }
        /// <summary>
        /// Parameters of any other type are ignored. SelectedPrinter itself is not changed here,
        /// only the slug.
        /// </summary>
        private void SelectedPrinterChangedAction(object p)
        {
            if (p is RepetierPrinterInfo info)
                Printer = info.Slug;
        }        
        public ICommand LoadPrinterListCommand
        {
            get
            {
                return new RelayCommand(async p =>
                {
                    await LoadPrinterListAction();
                });
            }
        }
        /// <summary>
        /// Also serves the refresh command. It rechecks the online state on every call instead of
        /// trusting IsOnline.
        /// </summary>
        private async Task LoadPrinterListAction()
        {
            try
            {
                // A missing or not-ready client ends the refresh without any message.
                if(RepetierServerPro is null || !RepetierServerPro.IsReady)
                {
                    return;
                }
                await RepetierServerPro.CheckOnlineAsync(10000);
                if (RepetierServerPro.IsOnline)
                {
                    ObservableCollection<RepetierPrinter> printers = await RepetierServerPro.GetPrintersAsync();
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        
                        // The collection is replaced as a whole, not merged, so bindings see a new
                        // instance.
                        Printers = printers;
                        if(Printers?.Count > 0)
                        {
                            // The saved slug wins, then the first printer with Online > 0,
                            // otherwise null. For example, with Printer "a" and the list [b
                            // (Online 1), a (Online 0)], a is chosen. With Printer "x" and no
                            // printer online, the result is null.
                            SelectedPrinter = Printers.FirstOrDefault(printer=>printer.Slug == Printer) ?? Printers.FirstOrDefault(printer => printer.Online > 0);
                            // Keeps the slug in step with the chosen object, which can clear
                            // Printer to null.
                            Printer = SelectedPrinter?.Slug;
                        }
                        
                    }, false);
                    // Skips the offline dialog below, which is shown only when the online check
                    // fails.
                    return;
                }
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRepetierServerProOfflineHeadline, Strings.DialogRepetierServerProOfflineContent);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc, false);
            }
        }

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }

        #endregion

        #region Functions
        /// <summary>
        /// Runs the settings load, then raises a change for IsLicenseValid so bindings pick up the
        /// license state set in the constructor.
        /// </summary>
        private async Task OnDialogVisibleAsync()
        {
            await Task.Run(async () =>
            {
                
                await LoadDatabaseSettingsAction();
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    OnPropertyChanged(nameof(IsLicenseValid));
                }, false);
            });
        }
        #endregion

        #region Properties

        #region RepetierServerPro

        /// <summary>
        /// Set from the instance passed to the constructor; LoadPrinterListAction treats null as
        /// "nothing to load".
        /// </summary>
        [ObservableProperty]
        RepetierClient? repetierServerPro;
        #endregion

        #region Dialog


        [ObservableProperty]
        bool isReady;

        
        [ObservableProperty]
        bool isOnline;
        #endregion

        #region ServerSettings
        
        [ObservableProperty]
        string ip = string.Empty;

        /// <summary>
        /// Starts from the global default port.
        /// </summary>
        [ObservableProperty]
        int port = GlobalStaticConfiguration.RepetierServerPro_DefaultPort;

        [ObservableProperty]
        string api = string.Empty;

        [ObservableProperty]
        bool secureConnection;

        /// <summary>
        /// Assigned only when a printer list is loaded, and may be null if nothing matches.
        /// </summary>
        [ObservableProperty]
        RepetierPrinter selectedPrinter;

        #endregion

        [ObservableProperty]
        ObservableCollection<RepetierPrinter> printers = new();

        /// <summary>
        /// Holds the slug of the saved or chosen printer, not a display name.
        /// </summary>
        [ObservableProperty]
        string printer = string.Empty;

        #endregion
    }
}
