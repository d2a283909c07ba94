/*
 * Backs a license settings page for a single license. It reads the first-start flag from the
 * settings database and opens master-password dialogs that load the stored licenses through
 * LicenseManager. It also runs add, check and delete flows that call async LicenseManager
 * activation and status methods. Database and network work run off the UI thread, and bound
 * properties are changed through DispatchManager on the UI thread. IsLoading marks programmatic
 * updates so that OnLicenseFirstStartChanged does not write them back. License mirrors
 * LicenseManager.Licenses[0] once CheckLicensesLoaded has run, and IsLicenseValid follows
 * LicenseManager's state-changed event.
 */
using TelmeNia.Core.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Events;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.ViewModels.Dialogs;
using PrintCostCalculator3d.Views.Dialogs;
using System;
using System.Collections.Generic;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class SettingsLicenseViewModel : ViewModelBase
    {
        #region Private
        /// <summary>
        /// Shows every dialog in this class, with this view model passed as the dialog context, as
        /// MahApps.Metro dialog calls require.
        /// </summary>
        readonly IDialogCoordinator _dialogCoordinator;
        #endregion

        #region Properties
        /// <summary>
        /// This will be set if the user begins the first time. After that it will be false and never be true again.
        /// </summary>
        [ObservableProperty]
        bool licenseFirstStart = true;

        /// <summary>
        /// Set once by CheckLicensesLoaded from a file-existence check on the path
        /// LicenseManager.GetLicensesFilePath returns.
        /// </summary>
        [ObservableProperty]
        bool licensesFileExists = false;

        /// <summary>
        /// Copies LicenseManager.IsLoaded and also guards CheckLicensesLoaded: once it is true,
        /// later calls to that method return at once.
        /// </summary>
        [ObservableProperty]
        bool licensesLoaded = false;

        /// <summary>
        /// Setting a new instance also raises HasNoLicense. Changing IsLicenseActive or
        /// LastLicenseCheck on the same instance raises nothing, so the command actions raise these
        /// properties themselves.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(HasNoLicense))]
        LicenseInfo license = null;

        /// <summary>
        /// Filled from License.License in CheckLicensesLoaded. Every change runs
        /// OnLicenseKeyChanged, which recomputes IsLicenseKeyEmpty.
        /// </summary>
        [ObservableProperty]
        SecureString licenseKey = null;

        /// <summary>
        /// True when LicenseKey is null or has zero characters, and recomputed on each LicenseKey
        /// change.
        /// </summary>
        [ObservableProperty]
        bool isLicenseKeyEmpty = false;

        /// <summary>
        /// True when no license is shown or the shown one is inactive, for example a loaded license
        /// whose IsLicenseActive is false.
        /// </summary>
        public bool HasNoLicense => License == null || !License.IsLicenseActive;

        /// <summary>
        /// Countdown for the UI lock, set by TimerLockUiStart and lowered by one second per
        /// DispatcherTimer_Tick call.
        /// </summary>
        [ObservableProperty]
        TimeSpan timeRemaining = TimeSpan.Zero;
        #endregion

        public SettingsLicenseViewModel(IDialogCoordinator instance) : base()
        {
            _dialogCoordinator = instance;
            // IsLoading brackets initialization so that change handlers checking it skip their
            // persistence during construction.
            IsLoading = true;
            InitLicenseInfo();
            IsLoading = false;
        }

        /// <summary>
        /// Takes the current validity, subscribes to later validity changes, then fills License and
        /// LicenseKey if the licenses are already loaded.
        /// </summary>
        void InitLicenseInfo()
        {
            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
            CheckLicensesLoaded();
        }


        /// <summary>
        /// Tests for zero before subtracting, so the UI locks one call after the count reaches
        /// zero. Example: 00:00:01 becomes 00:00:00, and the next call locks and leaves -00:00:01.
        /// </summary>
        void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (TimeRemaining == TimeSpan.Zero)
                TimerLockUiStop();
            TimeRemaining = TimeRemaining.Add(TimeSpan.FromSeconds(-1));
        }


        private void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs e)
        {
            // Events without arguments leave IsLicenseValid unchanged.
            if (e == null)
                return;
            IsLicenseValid = e.IsLicenseValid;
        }

        #region Commands

        // Database Settings
        public ICommand LoadDatabaseSettingsCommand => new RelayCommand(
            async (p) =>
            {
                await LoadDatabaseSettingsAction();
            }
            );

        /// <summary>
        /// The busy counter goes up on the UI thread, the first-start key is read on a worker
        /// thread, and the value is applied back on the UI thread. Errors inside the UI-thread
        /// callback are only logged. Errors elsewhere are logged and also shown in a dialog.
        /// </summary>
        async Task LoadDatabaseSettingsAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });
                await Task.Run(async () =>
                {
                    // Only the first-start key is requested; the dictionary lookup below falls
                    // back to true when the key is absent.
                    var settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync(new List<ApplicationSettingsKey>()
                    {
                        ApplicationSettingsKey.License_IsFirstStart
                    });

                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // IsLoading stops OnLicenseFirstStartChanged from writing back the
                            // value just read from the database.
                            IsLoading = true;
                            LicenseFirstStart = DatabaseHandler.GetSettingsObject<bool>(settings, ApplicationSettingsKey.License_IsFirstStart, true);
                            IsLoading = false;
                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, nameof(SettingsLicenseViewModel));
                        }
                        catch (Exception exc)
                        {
                            LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                            EventManager.Instance.LogError(exc);
                        }
                    });
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
            // Runs after both the success and the error paths, so each increment above is matched
            // by exactly one decrement.
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            });
        }

        public ICommand SetMasterPasswordCommand => new RelayCommand(
            async (p) =>
            {
                await SetMasterPasswordAction();
            }
            );

        /// <summary>
        /// On confirm, the dialog is hidden without waiting, the password is handed to
        /// LicenseManager, and the licenses are loaded from the database. Then the page state is
        /// refreshed and the UI lock countdown starts. Cancel only hides the dialog.
        /// </summary>
        async Task SetMasterPasswordAction()
        {
            CustomDialog customDialogSetMasterPassword = new()
            {
                Title = Strings.SetMasterPassword
            };
            CredentialsSetMasterPasswordDialogViewModel viewModel = new(
                (instance) =>
                {
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, customDialogSetMasterPassword);

                    // Save password
                    LicenseManager.SetMasterPassword(instance.Password);

                    // Update UI
                    if (LicenseManager.LoadFromDatabase())
                    {
                        // Flagged only when loading succeeded; the flag is also what decides
                        // whether AddAction's failure path saves to the database.
                        LicenseManager.LicensesChanged = true;
                    }

                    // Has no effect if LicensesLoaded was already true from an earlier call.
                    CheckLicensesLoaded();
                    TimerLockUiStart();
                }, (instance) =>
                {
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, customDialogSetMasterPassword);
                });

            customDialogSetMasterPassword.Content = new LicensesSetMasterPasswordDialog()
            {
                DataContext = viewModel,
            };
            await _dialogCoordinator.ShowMetroDialogAsync(this, customDialogSetMasterPassword);
        }

        public ICommand DecryptAndLoadCommand => new RelayCommand(
            async (p) =>
            {
                await DecryptAndLoadAction();
            }
            );
        /// <summary>
        /// Here the dialog is awaited closed before a possible error message is shown. A failed
        /// load reports the licenses file path, so the user can find it. CheckLicensesLoaded and
        /// the lock countdown run whether or not loading succeeded.
        /// </summary>
        async Task DecryptAndLoadAction()
        {
            CustomDialog customDialogMasterPassword = new()
            {
                Title = Strings.MasterPassword
            };
            LicensesMasterPasswordDialogViewModel viewModel = new(
                async (instance) =>
                {
                    await _dialogCoordinator.HideMetroDialogAsync(this, customDialogMasterPassword);

                    // Save password
                    LicenseManager.SetMasterPassword(instance.Password);
                    // Decrypt data
                    if (!LicenseManager.LoadFromDatabase())
                    {
                        await _dialogCoordinator.ShowMessageAsync(this,
                                    Strings.WrongPassword,
                                    Strings.WrongPasswordDecryptionFailedMessage + Environment.NewLine + Environment.NewLine + string.Format(Strings.ResetLicensesMessage, LicenseManager.GetLicensesFilePath()), MessageDialogStyle.Affirmative,
                                    AppearanceManager.MetroDialog);
                    }
                    CheckLicensesLoaded();
                    TimerLockUiStart();
                }, (instance) =>
                {
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, customDialogMasterPassword);
                });

            customDialogMasterPassword.Content = new LicensesMasterPasswordDialog()
            {
                DataContext = viewModel,
            };
            await _dialogCoordinator.ShowMetroDialogAsync(this, customDialogMasterPassword);
        }

        public ICommand ChangeMasterPasswordCommand => new RelayCommand(
            async (p) =>
            {
                await ChangeMasterPasswordAction();
            }
            );

        /// <summary>
        /// Passes the entered password to CredentialManager rather than LicenseManager, and neither
        /// reloads licenses nor starts the lock countdown.
        /// </summary>
        async Task ChangeMasterPasswordAction()
        {
            CustomDialog customDialogSetMasterPassword = new()
            {
                Title = Strings.SetMasterPassword
            };
            LicensesSetMasterPasswordDialogViewModel viewModel = new(
                (instance) =>
                {
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, customDialogSetMasterPassword);
                    CredentialManager.SetMasterPassword(instance.Password);
                }, (instance) =>
                {
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, customDialogSetMasterPassword);
                });

            customDialogSetMasterPassword.Content = new LicensesSetMasterPasswordDialog()
            {
                DataContext = viewModel,
            };
            await _dialogCoordinator.ShowMetroDialogAsync(this, customDialogSetMasterPassword);
        }

        public ICommand AddCommand => new RelayCommand(
            async (p) =>
            {
                await AddAction();
            }
            );

        /// <summary>
        /// On confirm, a new inactive LicenseInfo with a fresh Guid is built from the entered key.
        /// The remote checks run on it: a success stores and saves it, shows it and reports
        /// success; a failure clears the stored licenses. Any exception is logged and shown as an
        /// invalid-format message with two configured links. Cancel sets LicenseFirstStart to
        /// false, which is then persisted.
        /// </summary>
        async Task AddAction()
        {
            CustomDialog customDialog = new()
            {
                Title = Strings.AddLicense
            };
            NewLicenseDialogViewModel dialogViewModel = new(
            async (instance) =>
            {
                LicenseInfo licenseInfo = new LicenseInfo()
                {
                    ID = Guid.NewGuid(),
                    License = instance.License,
                    IsLicenseActive = false
                };
                _ = _dialogCoordinator.HideMetroDialogAsync(this, customDialog);
                try
                {
                    // Check format
                    if (!LicenseManager.FormatCheckEnvato.IsMatch(SecureStringHelper.ConvertToString(licenseInfo.License)))
                    {
                        // Runs only for keys that do not match the format pattern. Its result is
                        // overwritten by the validity check on the next line, which decides the
                        // final state.
                        licenseInfo.IsLicenseActive = (await LicenseManager.ActivateLicenseWooSlAsync(licenseInfo)).Item1;
                    }
                    licenseInfo.IsLicenseActive = await LicenseManager.IsLicenseValidAsync(licenseInfo);
                    if (licenseInfo.IsLicenseActive)
                    {
                        // Local time of the successful check, saved together with the license
                        // below.
                        licenseInfo.LastLicenseCheck = DateTime.Now;
                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            // Done on the UI thread because License is bound. HasNoLicense is
                            // raised again because SaveToDatabase runs after the setter's own
                            // notification.
                            License = licenseInfo;
                            LicenseManager.AddLicense(licenseInfo);
                            LicenseManager.SaveToDatabase();
                            OnPropertyChanged(nameof(HasNoLicense));
                        }); ;
                        await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogLicenseActivationSucceededHeadline, Strings.DialogLicenseActivationSucceededContent);
                    }
                    else
                    {
                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            // Clears the stored licenses after a failed activation. The database
                            // is written only if LicenseManager reports a change.
                            for (int i = 0; i < LicenseManager.Licenses.Count; i++)
                            {
                                LicenseManager.RemoveLicense(LicenseManager.Licenses[i]);
                            }
                            if (LicenseManager.LicensesChanged)
                            {
                                LicenseManager.SaveToDatabase();
                            }
                        });
                        _ = _dialogCoordinator.ShowMessageAsync(this, Strings.DialogLicenseActivationFailedHeadline, Strings.DialogLicenseActivationFailedContent);
                    }
                }
                catch (Exception exc)
                {
                    LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                    EventManager.Instance.LogError(exc);
                    // Any exception reaches this message, including errors from the format
                    // conversion or the remote calls, not only bad formats.
                    _ = _dialogCoordinator.ShowMessageAsync(this,
                            Strings.DialogLicenseFormatInvalidHeadline,
                            string.Format(Strings.DialogLicenseFormatInvalidFormatedContent, GlobalStaticConfiguration.LicenseUri, GlobalStaticConfiguration.LicenseUriEnvato));
                }
            },
                (instance) =>
                {
                    DispatchManager.UpdateUIThreadSave(() =>
                    {
                        // IsLoading is false here, so OnLicenseFirstStartChanged saves false to
                        // the settings database and the first-start state does not return.
                        LicenseFirstStart = false;
                    });
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, customDialog);
                });
            customDialog.Content = new NewLicenseDialog()
            {
                DataContext = dialogViewModel,
            };
            await _dialogCoordinator.ShowMetroDialogAsync(this, customDialog);
        }

        public ICommand EditCommand => new RelayCommand(
            (p) =>
            {
                EditAction();
            },
            (p) => Edit_CanExecute(p)
            );
        /// <summary>
        /// Always enabled, and the action it guards does nothing.
        /// </summary>
        bool Edit_CanExecute(object paramter) => true;

        void EditAction()
        {
        }

        public ICommand DeleteCommand => new RelayCommand(
            async (p) =>
            {
                await DeleteAction();
            }
            );

        /// <summary>
        /// Asks for confirmation, then deactivates the first stored license remotely before
        /// removing it locally. If the local removal or save fails, the user sees a message. A
        /// failed remote call, including an index error when no license is stored, is only logged,
        /// and the local license is kept.
        /// </summary>
        async Task DeleteAction()
        {
            MessageDialogResult dialogResult = await _dialogCoordinator.ShowMessageAsync(this, Strings.DeleteLicense, Strings.DeleteLicenseMessage, MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings()
            {
                AffirmativeButtonText = Strings.DeleteLicense,
                NegativeButtonText = Strings.Cancel,
            });
            if (dialogResult == MessageDialogResult.Affirmative)
            {
                try
                {
                    // Remove remote server activation
                    await LicenseManager.DeactivateLicenseWooSlAsync(LicenseManager.Licenses[0]);
                    try
                    {
                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            for (int i = 0; i < LicenseManager.Licenses.Count; i++)
                            {
                                LicenseManager.RemoveLicense(LicenseManager.Licenses[i]);
                            }
                            // Clearing License also makes HasNoLicense true for the bound UI.
                            License = null;
                            LicenseManager.SaveToDatabase();
                            OnPropertyChanged(nameof(HasNoLicense));
                        }); ;
                    }
                    catch (Exception)
                    {
                        await _dialogCoordinator.ShowMessageAsync(this, 
                            Strings.DialogDeleteLicenseFailedHeadline,
                            Strings.DialogDeleteLicenseFailedContent);
                    }

                }
                catch (Exception exc)
                {
                    LogHelper.LogErrorFormatThreadSave(logger, Strings.EventExceptionOccurredFormated, exc.Message, exc.TargetSite);
                }

            }
        }



        // Check License
        public ICommand CheckLicenseCommand => new RelayCommand(
            async (p) =>
            {
                await CheckLicenseAction();
            }
            );
        /// <summary>
        /// Asks the remote status of the shown license. If it is not active, the user may
        /// reactivate the first stored license or accept it as inactive; otherwise a success
        /// message appears. In every non-throwing path the check time is stamped and saved. A null
        /// License or a failed call ends in the catch, which only logs.
        /// </summary>
        async Task CheckLicenseAction()
        {
            // Check if valid in case the local DB has been removed
            try
            {
                if (!(await LicenseManager.StatusLicenseWooSlAsync(License)).Item1)
                {
                    // Offer to activate if the connection is broken and also the uses wants it
                    if (await _dialogCoordinator.ShowMessageAsync(this,
                        Strings.DialogLicenseDeactivatedRemoteHeadline,
                        Strings.DialogLicenseDeactivatedRemoteContent,
                        MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings()
                        {
                            AffirmativeButtonText = Strings.DialogLicenseDeactivatedRemoteConfirm,
                            NegativeButtonText = Strings.DialogLicenseDeactivatedRemoteDecline
                        }) == MessageDialogResult.Affirmative)
                    {
                        // Reactivate
                        Tuple<bool, string> res = await LicenseManager.ActivateLicenseWooSlAsync(LicenseManager.Licenses[0]);
                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            // Changes the existing instance in place, so no notification fires
                            // until the explicit raises below.
                            License.IsLicenseActive = res.Item1;
                        }); ;
                    }
                    else
                    {
                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            License.IsLicenseActive = false;
                        }); ;
                    }
                }
                else
                {
                    await _dialogCoordinator.ShowMessageAsync(this,
                            Strings.DialogLicenseCheckSucceededHeadline, 
                            Strings.DialogLicenseCheckSucceededContent);
                }
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    License.LastLicenseCheck = DateTime.Now;
                    LicenseManager.SaveToDatabase();
                    // Both are raised by hand because only fields of the same License instance
                    // changed and the property setter never ran.
                    OnPropertyChanged(nameof(License));
                    OnPropertyChanged(nameof(HasNoLicense));
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }

        public ICommand GetSupportCommand => new RelayCommand(
            async (p) =>
            {
                await GetSupportAction();
            }
            );

        /// <summary>
        /// Opens the configured support address through ConfirmExternalUriHelper with this view
        /// model's dialogs; failures are only logged.
        /// </summary>
        async Task GetSupportAction()
        {
            try
            {
                await ConfirmExternalUriHelper.OpenExternalUriAsync(GlobalStaticConfiguration.SupportUri, this, _dialogCoordinator);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }



        public ICommand ViewDashboardCommand => new RelayCommand(
            async (p) =>
            {
                await ViewDashboardAction();
            }
            );

        async Task ViewDashboardAction()
        {
            try
            {
                // Same flow as GetSupportAction, but with the configured account address.
                await ConfirmExternalUriHelper.OpenExternalUriAsync(GlobalStaticConfiguration.AccountUri, this, _dialogCoordinator);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }

        public ICommand ViewLicenseCommand => new RelayCommand(
            async (p) =>
            {
                await ViewLicenseAction();
            }
            );

        /// <summary>
        /// Uses the MahApps login dialog as a viewer. The username field is hidden, and the
        /// password field is pre-filled with the plain-text key and can be revealed. The dialog
        /// result is ignored, so nothing the user types is kept.
        /// </summary>
        async Task ViewLicenseAction()
        {
            try
            {
               await _dialogCoordinator.ShowLoginAsync(this,
                    Strings.DialogViewLicenseHeadline,
                    Strings.DialogViewLicenseContent,
                    new LoginDialogSettings
                    {
                        ShouldHideUsername = true,
                        AffirmativeButtonText = Strings.OK,
                        PasswordWatermark = Strings.License + "...",
                        EnablePasswordPreview = true,
                        InitialPassword = SecureStringHelper.ConvertToString(LicenseKey)
                    });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }

        public ICommand LockUnlockCommand => new RelayCommand(
            (p) =>
            {
                LockUnlockAction();
            }
            );

        /// <summary>
        /// The command bound here performs no action.
        /// </summary>
        void LockUnlockAction()
        {
        }
        #endregion Commands

        #region Methods
        /// <summary>
        /// Runs its body only until LicensesLoaded becomes true. License and LicenseKey are set
        /// only when exactly one license is stored; with zero or two or more they keep their
        /// previous values. A license with a null key yields an empty SecureString, which makes
        /// IsLicenseKeyEmpty true.
        /// </summary>
        public void CheckLicensesLoaded()
        {
            if (LicensesLoaded)
                return; // Single time load is enough
            LicensesFileExists = System.IO.File.Exists(LicenseManager.GetLicensesFilePath());
            LicensesLoaded = LicenseManager.IsLoaded;
            if (LicenseManager.Licenses.Count == 1)
            {
                License = LicenseManager.Licenses[0];
                LicenseKey = License?.License ?? new SecureString();
                // Raises the change even when the same SecureString instance is assigned again and
                // the setter stayed silent.
                OnPropertyChanged(nameof(LicenseKey));
            }
        }

        void ValidateLicenseKey()
        {
            // Example: a null key or a key of length 0 gives true; a key of 5 characters gives
            // false.
            IsLicenseKeyEmpty = LicenseKey == null || LicenseKey.Length == 0;
        }

        /// <summary>
        /// Unlocks the UI and restarts the countdown from the configured lock time, which
        /// DispatcherTimer_Tick then counts down to the lock.
        /// </summary>
        void TimerLockUiStart()
        {
            IsLocked = false;
            TimeRemaining = GlobalStaticConfiguration.CredentialsUILockTime;
        }

        void TimerLockUiStop()
        {
            IsLocked = true;
        }

        /// <summary>
        /// Called by the CommunityToolkit-generated setter after the value changes. Writes to the
        /// settings database only for user-driven changes, not while values are being loaded.
        /// </summary>
        partial void OnLicenseFirstStartChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.License_IsFirstStart, value);
            }
        }

        /// <summary>
        /// Keeps IsLicenseKeyEmpty in step with every new key, including null.
        /// </summary>
        partial void OnLicenseKeyChanged(SecureString value)
        {
            ValidateLicenseKey();
        }
        #endregion Methods

        #region Events
        /// <summary>
        /// Reloads the first-start setting on a worker thread, then raises IsLicenseValid on the UI
        /// thread so the bound view shows its current value when the page appears.
        /// </summary>
        public async Task OnViewVisibleAsync()
        {
            await Task.Run(async () =>
            {
                // First load settings
                await LoadDatabaseSettingsAction();
                // Update isLicenseValid
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    OnPropertyChanged(nameof(IsLicenseValid));
                });
            });
        }

        public void OnViewHide()
        {
            // does nothing
        }
        #endregion Events
    }
}
