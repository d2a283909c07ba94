/*
 * Drives the sign-in page. It validates the typed email and password, copies the save, auto and
 * first-login switches into SettingsApp, and runs login, registration or cancellation against
 * Firebase through helpers of its base class. Refresh reloads the encrypted local settings and
 * fills the credential fields. OnLoadedAsync runs Refresh and then, when every flag allows it,
 * Login. After a successful sign-in, Login reconciles the passphrase between cloud and device and
 * may prompt until the cloud settings decrypt. It then copies settings one way or the other and
 * saves the access settings.
 */
using TelmeNia.Core.Utilities;
using TelmeNia.Maui;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Maui;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Firebase.Auth;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.SourceGeneration;
using PrintCostCalculator3d.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using static TelmeNia.Shared.Core.NavigationManager.ShellNavigator;
using static PrintCostCalculator3d.Models.Firebase.FirebaseHandler;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class AuthPageViewModel : AppViewModel
    {
        #region Properties
        /// <summary>
        /// Set after the cloud decryption check in Login, and the page closes only while it is
        /// true. It starts true, so a login that finds no cloud settings and never runs the check
        /// still closes the page.
        /// </summary>
        [ObservableProperty] bool _keyValid = true;
        /// <summary>
        /// Part of RefreshCommand's CanExecute, so changing it re-queries whether refresh can run.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        bool _isRefreshing = false;
        /// <summary>
        /// Page mode read by ValidatePassword. At 0 the repeat field is ignored; above 0 it must
        /// equal Password.
        /// </summary>
        [ObservableProperty] int _index = 0;
        /// <summary>
        /// Part of LoginCommand's CanExecute, so a change re-evaluates whether the login command is
        /// enabled.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(LoginCommand))]
        bool _isLoggingIn = false;
        /// <summary>
        /// Persisted through OnSaveLoginChanged. Login and Register read it to decide whether the
        /// typed credentials are stored or cleared.
        /// </summary>
        [ObservableProperty] bool _saveLogin = false;
        /// <summary>
        /// True while no complete stored credentials exist. In Login it decides whether the user is
        /// asked which side wins, instead of cloud settings being applied directly.
        /// </summary>
        [ObservableProperty] bool _firstLogin = true;
        [ObservableProperty] bool _autoLogin = false;
        [ObservableProperty] string _displayName = string.Empty;
        [ObservableProperty] string _emailAddress = string.Empty;
        /// <summary>
        /// Recomputed by ValidateEmail on every EmailAddress change. Both LoginCommand and
        /// RegisterCommand are gated on it.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(LoginCommand)), NotifyCanExecuteChangedFor(nameof(RegisterCommand))]
        bool _emailAddressValid = false;
        [ObservableProperty] string _password = string.Empty;
        [ObservableProperty] string _passwordRepeat = string.Empty;

        /// <summary>
        /// Recomputed whenever Password or PasswordRepeat changes. Like EmailAddressValid, it gates
        /// both Login and Register.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(LoginCommand)), NotifyCanExecuteChangedFor(nameof(RegisterCommand))]
        bool _passwordValid = false;
        #endregion

        #region Constructor
        /// <summary>
        /// The dispatcher is also kept on this instance for UI-thread work. Refresh is stored in
        /// OnDataChanged, and the persisted switches are read once at construction.
        /// </summary>
        public AuthPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            OnDataChanged = Refresh;
            LoadSettings();
        }
        #endregion

        #region Functions

        /// <summary>
        /// Copies the persisted Firebase flags into the bound properties. IsLoading stays true
        /// during the copy, so the On…Changed handlers below do not write the same values straight
        /// back to SettingsApp. It ends with IsLoading false, so callers that assign more fields
        /// must raise it again, as Refresh does.
        /// </summary>
        void LoadSettings()
        {
            base.LoadSettings();
            IsLoading = true;
            PassPhrase = SettingsApp.Firebase_PassPhrase;
            SaveLogin = SettingsApp.Firebase_SaveLogin;
            AutoLogin = SettingsApp.Firebase_AutoLogin;
            FirstLogin = SettingsApp.Firebase_FirstLogin;
            IsLoading = false;
        }

        /// <summary>
        /// Recomputes EmailAddressValid. A null or '@'-less string such as "user" fails at once
        /// without throwing. Strings containing '@' are parsed by MailAddress, and any parse
        /// exception lands in the catch and marks the address invalid.
        /// </summary>
        void ValidateEmail(string email)
        {
            try
            {
                if (email?.Contains('@') is true)
                {
                    // The instance is discarded; only whether the constructor throws matters.
                    MailAddress address = new(email);
                    EmailAddressValid = true;
                }
                else
                    EmailAddressValid = false;
            }
            catch (Exception)
            {
                EmailAddressValid = false;
            }
        }

        /// <summary>
        /// Recomputes PasswordValid. For a null password the lifted comparison null &gt;= 8 is
        /// false. With Index 0, "abcdefgh" (length 8) is valid whatever the repeat holds. With
        /// Index 1 and repeat "abcdefgh1", the equality fails and the result is false.
        /// </summary>
        void ValidatePassword(string password, string passwordRepeat)
        {
            try
            {
                PasswordValid = password?.Length >= 8 && (Index > 0 ? password == passwordRepeat : true);
            }
            catch (Exception)
            {
                PasswordValid = false;
            }
        }

        /// <summary>
        /// Persists only user-made changes. Values set while IsLoading is true, or equal to the
        /// stored value, cause no write.
        /// </summary>
        partial void OnSaveLoginChanged(bool value)
        {
            if (!IsLoading && SettingsApp.Firebase_SaveLogin != value)
            {
                SettingsApp.Firebase_SaveLogin = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Firebase_SaveLogin);
            }
        }

        /// <summary>
        /// Same guard as OnSaveLoginChanged, so Refresh's computed FirstLogin is not saved while it
        /// runs under IsLoading.
        /// </summary>
        partial void OnFirstLoginChanged(bool value)
        {
            if (!IsLoading && SettingsApp.Firebase_FirstLogin != value)
            {
                SettingsApp.Firebase_FirstLogin = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Firebase_FirstLogin);
            }
        }

        /// <summary>
        /// Same guard pattern; the persisted value later decides whether OnLoadedAsync starts Login
        /// automatically.
        /// </summary>
        partial void OnAutoLoginChanged(bool value)
        {
            if (!IsLoading && SettingsApp.Firebase_AutoLogin != value)
            {
                SettingsApp.Firebase_AutoLogin = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Firebase_AutoLogin);
            }
        }

        /// <summary>
        /// Keeps EmailAddressValid in step with every assignment, including the ones Refresh makes
        /// while IsLoading is set.
        /// </summary>
        partial void OnEmailAddressChanged(string value)
        {
            ValidateEmail(value);
        }

        /// <summary>
        /// Both password handlers pass the other field's current value, so editing either one
        /// re-checks the pair.
        /// </summary>
        partial void OnPasswordChanged(string value)
        {
            ValidatePassword(value, PasswordRepeat);
        }

        partial void OnPasswordRepeatChanged(string value)
        {
            ValidatePassword(Password, value);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Disables the refresh command while IsRefreshing is set.
        /// </summary>
        bool RefreshCommand_CanExecute() => !IsRefreshing;
        /// <summary>
        /// Reloads the encrypted settings file using the stored passphrase and derived encryption
        /// password, then pushes the results into the bound properties on the dispatcher. On any
        /// failure the error is logged and PassPhrase is cleared. The final dispatch clears the
        /// busy state and IsRefreshing whether or not the try block succeeded.
        /// </summary>
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExecute))]
        async Task Refresh()
        {
            try
            {
                await SetBusyAsync();
                // Update and load settings
                await SettingsApp.LoadSettingsEncryptedAsync(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password, AppSourceGenerationContext.Default);

                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // LoadSettings resets IsLoading to false at its end, so it is raised again
                    // before the credential fields are assigned.
                    LoadSettings();
                    IsLoading = true;
                    EmailAddress = SettingsApp.Firebase_Username;
                    Password = SettingsApp.Firebase_Password;
                    // Treated as a first login when either stored credential is empty. For
                    // example, a saved username with an empty password gives true.
                    FirstLogin = string.IsNullOrEmpty(EmailAddress) || string.IsNullOrEmpty(Password);
                    IsLoading = false;
                });
                
            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc);
                // Not awaited, so the busy reset below may run before PassPhrase is cleared.
                DispatchManager.Instance.Dispatch(() =>
                {
                    PassPhrase = string.Empty;
                });
            }
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        /// <summary>
        /// Login needs both fields valid and no login already marked as running.
        /// </summary>
        bool LoginCommand_CanExecute() => !IsLoggingIn && EmailAddressValid && PasswordValid;
        /// <summary>
        /// Signs in with email and password through the base class. The onSuccess callback holds
        /// the whole synchronisation sequence, and onFail resets FirstLogin and shows an error.
        /// Exceptions are logged and swallowed, so SetBusyAsync(false) at the end always runs.
        /// </summary>
        [RelayCommand(CanExecute = nameof(LoginCommand_CanExecute))]
        async Task Login()
        {
            UserCredential? userInfo = null;
            try
            {
                await SetBusyAsync();
                userInfo = await base.LoginWithEmail(EmailAddress, Password, onSuccess: async ()=>
                {
                    // Wait for backend completion
                    await Task.Delay(250);

                    // cancelled ends the passphrase prompt loop without a usable key.
                    // firebaseDeclined later turns off Firebase_Enable.
                    bool cancelled = false;
                    bool firebaseDeclined = false;

                    // Load local settings + passphrase:
                    Dictionary<string, Tuple<object?, Type>> localSettings = await SettingsApp.ToDictionaryAsync();

                    // Short pause before the cloud read, matching the delay that starts the
                    // callback.
                    await Task.Delay(250);

                    // Get if setings exist in Firebase
                    Dictionary<string, Tuple<object?, Type>>? cloudSettings = await GetFirebaseSettingsAsync();
                    // Settings can be retrieved from firebase
                    if (cloudSettings?.Count > 0)
                    {
                        #region PassPhrase

                        // Matches by substring of the key name. When nothing matches,
                        // FirstOrDefault yields a default pair whose Value is null, so the
                        // passphrase below is null and nothing changes.
                        var currPP = cloudSettings?.FirstOrDefault(kp => kp.Key.Contains(nameof(SettingsApp.Firebase_PassPhrase)));
                        if (currPP is not null && currPP is not null)
                        {
                            object? passphrase = currPP.Value.Value?.Item1;
                            // A cloud passphrase that differs from the local one replaces it. The
                            // encryption password is then rebuilt from the signed-in user's Uid,
                            // and the local file is re-saved under the new pair.
                            if (passphrase is string pp && pp != SettingsApp.Firebase_PassPhrase)
                            {
                                string old = SettingsApp.Firebase_PassPhrase;
                                SettingsApp.Firebase_PassPhrase = pp;

                                // Recreate local Encryption_Password
                                if (CurrentUser?.User is not null)
                                    SettingsApp.Encryption_Password = GetHashedPasswordFromUserId(CurrentUser?.User?.Uid, Models.Encryption.EncryptionHashManager.Hash()) ?? string.Empty;
                                // After the replacement, the local dictionary is rebuilt so that
                                // later uploads carry the new passphrase.
                                if (pp != old)
                                {
                                    // Update local settings
                                    await DispatchManager.Instance.DispatchAsync(async () =>
                                    {

                                        await SettingsApp.SaveSettingsEncryptedAsync(pp, SettingsApp.Encryption_Password);

                                        // Refresh local dictionary:
                                        localSettings = await SettingsApp.ToDictionaryAsync();
                                    });
                                }
                            }
                        }
                        #endregion

                        // When an encryption password exists, the stored passphrase is base64
                        // ciphertext salted from that hex string and must be decrypted. Otherwise
                        // the stored value is already the plain passphrase.
                        string plainPassphrase = !string.IsNullOrEmpty(SettingsApp.Encryption_Password) ? 
                            EncryptionManager.DecryptStringFromBase64String(SettingsApp.Firebase_PassPhrase, EncryptionManager.GetSaltFromHexString(SettingsApp.Encryption_Password))
                            : SettingsApp.Firebase_PassPhrase;

                        // Test if an encrypted object can be read
                        bool encrypted = await TryFirebaseSettingsDecrytptionAsync(cloudSettings, plainPassphrase);
                        // The cloud settings cannot be read with the current key, so the user is
                        // prompted until they can be read or the user gives up.
                        if (!encrypted)
                        {
                            do
                            {
                                // we can't access cloud settings and passphrase was not added. Prompt user for a passphrase.
                                if (!encrypted)
                                {
                                    // A non-null answer becomes the plain passphrase used for the
                                    // next decryption attempt. The stored form is re-encrypted
                                    // with the same salt rule used when reading it.
                                    string? res = await ShellNavigator.Instance.DisplayPromptAsync(Strings.DialogEnterYourPassphraseHeadline,
                                        Strings.DialogEnterYourPassphraseContent, Strings.Save, Strings.Cancel);
                                    if (res is not null)
                                    {
                                        plainPassphrase = res;
                                        SettingsApp.Firebase_PassPhrase = !string.IsNullOrEmpty(SettingsApp.Encryption_Password) ?
                                            EncryptionManager.EncryptStringToBase64String(res, EncryptionManager.GetSaltFromHexString(SettingsApp.Encryption_Password))
                                            : res;
                                    }
                                    else
                                    {
                                        // Dismissing the prompt offers a way out: replace the
                                        // cloud settings with the local ones, which the local
                                        // passphrase can decrypt, or cancel the login.
                                        bool overwrite = await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogOverwriteCloudSettingsWithLokalSettingsHeadline,
                                        Strings.DialogOverwriteCloudSettingsWithLokalSettingsContent, Strings.Overwrite, Strings.CancelLogin);
                                        if (overwrite)
                                        {
                                            // update cloud data and enforcely overwrite local cloud values
                                            await SetFirebaseSettingsAsync(localSettings);

                                            // get current cloud settings again...
                                            cloudSettings = await GetFirebaseSettingsAsync();
                                            await DispatchManager.Instance.DispatchAsync(() =>
                                            {
                                                FirstLogin = false;
                                            });
                                        }
                                        else
                                        {
                                            // Ends the loop; the check below then signs out.
                                            cancelled = true;
                                        }
                                    }
                                    // Check again...
                                    if (!cancelled)
                                        encrypted = await TryFirebaseSettingsDecrytptionAsync(cloudSettings, plainPassphrase);
                                }
                            } while (!encrypted && !cancelled);
                            // Exposes the loop's outcome to the view before a possible sign-out.
                            await DispatchManager.Instance.DispatchAsync(() =>
                            {
                                KeyValid = encrypted;
                            });
                            // The return leaves only this callback. Because KeyValid is now false,
                            // the check after LoginWithEmail also keeps the page from closing.
                            if (!encrypted || cancelled)
                            {
                                await LogoutFirebase();
                                userInfo = null;
                                return;
                            }
                        }
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            KeyValid = encrypted;
                        });
                        // On a first login the user chooses the direction. Pushing local settings
                        // goes first; if that is refused, pulling cloud settings is offered; if
                        // both are refused, Firebase is switched off for this device.
                        if (FirstLogin)
                        {
                            bool overwriteCloud = await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogSyncDataToFirebaseTitle,
                            Strings.DialogSyncDataToFirebaseContent, Strings.Overwrite, Strings.Cancel);
                            if (overwriteCloud)
                            {
                                await FirebaseHandler.Instance.AddOrUpdateAppSettingsDictionaryAsync(localSettings, "settings");
                            }
                            else
                            {
                                bool overwrite = await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogSyncDataFromFirebaseTitle,
                                Strings.DialogSyncDataFromFirebaseContent, Strings.Overwrite, Strings.Cancel);
                                if (overwrite)
                                {
                                    // Applies the cloud dictionary with the plain passphrase, then
                                    // raises the user-data-changed handler and reloads app data
                                    // from Firebase.
                                    await SettingsApp.LoadSettingsAsync(cloudSettings, AppSourceGenerationContext.Default, true, plainPassphrase);
                                    // Update time stamp to indicate that a change needs to be made next time the app is closed.
                                    Instance_UserDataChanged(null, new UserDataChangedEventArgs());

                                    // Restart app as Load USES old data
                                    await this.OnLoadDataFromFirebaseAsync();
                                }
                                else
                                {
                                    // Makes the final block store Firebase_Enable as false.
                                    firebaseDeclined = true;
                                    await DispatchManager.Instance.DispatchAsync(() =>
                                    {
                                        EnableFirebase = false;
                                    });
                                }
                            }
                        }
                        else
                        {
                            // Apply settings:
                            await SettingsApp.LoadSettingsAsync(cloudSettings, AppSourceGenerationContext.Default, true, plainPassphrase);

                            // Update time stamp to indicate that a change needs to be made next time the app is closed.
                            Instance_UserDataChanged(null, new UserDataChangedEventArgs());

                            await this.OnLoadDataFromFirebaseAsync();
                        }
                    }
                    else
                    {
                        // Generate and apply random uid no cloud settings available
                        if (string.IsNullOrEmpty(SettingsApp.Encryption_Password))
                        {
                            string? pwdKey = GetHashedPasswordFromUserId(CurrentUser?.User?.Uid, Models.Encryption.EncryptionHashManager.Hash());
                            if (pwdKey is not null)
                            {
                                await DispatchManager.Instance.DispatchAsync(async () =>
                                {
                                    SettingsApp.Encryption_Password = pwdKey;
                                    // This runs when PassPhrase is null or empty; a random key
                                    // is generated before it is encrypted.
                                    if (string.IsNullOrEmpty(PassPhrase))
                                        PassPhrase = EncryptionManager.GenerateBase64Key();
                                    // Reached with either the existing plain PassPhrase or the
                                    // freshly generated key, and stores the encrypted form.
                                    PassPhrase = EncryptionManager.EncryptStringToBase64String(PassPhrase, EncryptionManager.GetSaltFromHexString(pwdKey));

                                    // Apply settings on first login
                                    await SettingsApp.SaveSecureSettingsAsync(PassPhrase);
                                });

                                // update local settings:
                                localSettings = await SettingsApp.ToDictionaryAsync();
                            }
                        }
                        // Runs whether or not a key was derived above, so a new account's cloud
                        // store is seeded from the local settings.
                        await SetFirebaseSettingsAsync(localSettings);
                    }


                    #region Final access settings and save
                    // Credentials are kept only when SaveLogin is on; otherwise any previously
                    // stored pair is cleared.
                    if (SaveLogin)
                    {
                        SettingsApp.Firebase_Username = EmailAddress;
                        SettingsApp.Firebase_Password = Password;
                    }
                    else
                    {
                        SettingsApp.Firebase_Username = string.Empty;
                        SettingsApp.Firebase_Password = string.Empty;
                    }

                    SettingsApp.Firebase_Enable = !firebaseDeclined;
                    // Reaching this point counts as a completed first login.
                    SettingsApp.Firebase_FirstLogin = false;
                    SettingsApp.Firebase_SaveLogin = SaveLogin;
                    SettingsApp.Firebase_AutoLogin = AutoLogin;

                    // Marks the settings as changed just before they are saved.
                    SettingsApp.App_LastSettingsChange = DateTime.Now;
                    // Persists the access settings under the possibly updated passphrase and
                    // encryption password.
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        // Also save the access settings:
                        return SettingsApp.SaveSettingsEncryptedAsync(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password);
                    });
                    #endregion
                }, onFail: async () =>
                {
                    await DispatchManager.Instance.DispatchAsync(async () =>
                    {
                        FirstLogin = true;
                    });
                    await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogLoginFailedHeadline,
                        Strings.DialogLoginFailedContent, Strings.OK);
                });
                // Closes the page only when the sign-in returned credentials and the decryption
                // check did not end false.
                if (userInfo is not null && KeyValid)
                {
                    await CloseAuth();
                }
            }
            catch (Exception exc) { Models.EventLogger.EventManager.Instance.LogError(exc); }
            await SetBusyAsync(false);
        }

        /// <summary>
        /// Unlike login, registration is not blocked by IsLoggingIn.
        /// </summary>
        bool RegisterCommand_CanExcecute() => EmailAddressValid && PasswordValid;
        /// <summary>
        /// Creates an account only when the command parameter is a string. Any other parameter just
        /// toggles the busy state. On success the current local settings seed the cloud, the access
        /// flags are stored and the page closes. On failure FirstLogin is reset and an error is
        /// shown.
        /// </summary>
        [RelayCommand(CanExecute = nameof(RegisterCommand_CanExcecute))]
        async Task Register(object? parameter)
        {
            try
            {
                await SetBusyAsync();
                if (parameter is string provider)
                {
                    if (provider == "google")
                    {
                        // This provider value throws, and the catch below logs the exception
                        // instead of registering.
                        throw new NotSupportedException("Google Login isn't supported yet!");
                    }
                    await RegisterFirebaseWithCredentialsAsync(EmailAddress, DisplayName, Password, async() =>
                    {
                        // Wait for backend completion
                        await Task.Delay(250);
                        // Initialize new app settings with fresh firebase imports
                        Dictionary<string, Tuple<object?, Type>> localSettings = await SettingsApp.ToDictionaryAsync();
                        await SetFirebaseSettingsAsync(localSettings);

                        #region Final access settings and save
                        // Unlike Login, credentials are stored only when a passphrase is also
                        // present.
                        if (SaveLogin && !string.IsNullOrEmpty(PassPhrase))
                        {
                            SettingsApp.Firebase_Username = EmailAddress;
                            SettingsApp.Firebase_Password = Password;
                        }
                        else
                        {
                            SettingsApp.Firebase_Username = string.Empty;
                            SettingsApp.Firebase_Password = string.Empty;
                        }
                        SettingsApp.Firebase_FirstLogin = false;
                        SettingsApp.Firebase_SaveLogin = SaveLogin;
                        SettingsApp.Firebase_AutoLogin = AutoLogin;

                        SettingsApp.App_LastSettingsChange = DateTime.Now;
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            // Also save the access settings:
                            return SettingsApp.SaveSettingsEncryptedAsync(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password);
                        });
                        #endregion
                        await CloseAuth();
                    },
                    async () =>
                    {
                        await DispatchManager.Instance.DispatchAsync(async () =>
                        {
                            FirstLogin = true;
                        });
                        await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogRegisterFailedHeadline,
                            Strings.DialogRegisterFailedContent, Strings.OK);
                    },
                    true);
                }
            }
            catch (Exception exc) { Models.EventLogger.EventManager.Instance.LogError(exc); }
            await SetBusyAsync(false);
        }
        [RelayCommand]
        Task<bool> ChangePassPhrase()
        {
            // Navigates by the page's type name as route, so the route must be registered under
            // exactly that name.
            return ShellNavigator.Instance.GoToAsync(nameof(Views.Modals.FirebaseEncryptionModalPage));
        }

        [RelayCommand]
        async Task CancelLogin()
        {
            try
            {
                await SetBusyAsync();
                if (await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogCancelLoginDialogHeadline,
                        Strings.DialogCancelLoginDialogContent, Strings.CancelLogin, Strings.Cancel))
                {
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        AutoLogin = false;
                        EnableFirebase = false;
                    });
                    await CloseAuth();
                }
            }
            catch (Exception exc) { Models.EventLogger.EventManager.Instance.LogError(exc); }
            await SetBusyAsync(false);
        }

        [RelayCommand]
        Task<bool> CloseAuth() => ShellNavigator.Instance.GoToRootAsync(ShellNavigator.Instance.RootPage);

        #endregion

        #region Events
        /// <summary>
        /// Event handler for the page's Loaded event. The loading runs on a pool thread, and
        /// OnLoadedAsync catches its own exceptions, so none reach the discarded task.
        /// </summary>
        public void Pages_Loaded(object? sender, EventArgs e)
        {
            // Fire and forget the async loading process
            _ = Task.Run(OnLoadedAsync);
        }

        /// <summary>
        /// Refresh runs first because the auto-login decision depends on the credential fields and
        /// flags it loads. Login is attempted only when saving and auto login are both on and the
        /// email, password and passphrase all validate.
        /// </summary>
        async Task OnLoadedAsync()
        {
            try
            {
                // We are only handling the 'logic', but not the visual states.
                // The idea is to fire a load command and then syncing the app state
                // to the 'loading result'.
                await SetBusyAsync(true);

                // Load settings from file or cloud
                await Refresh();

                if (SaveLogin && AutoLogin && EmailAddressValid && PasswordValid && PassPhraseValid)
                {
                    await Login();
                }
            }
            catch (Exception exc) 
            { 
                Models.EventLogger.EventManager.Instance.LogError(exc, true); 
            }
            await SetBusyAsync(false);
        }

        /// <summary>
        /// Outside startup this reloads the persisted flags, starts Refresh on a pool thread and
        /// samples whether a WiFi profile is active. The final dispatch clears the startup flags
        /// and busy state even after an error, so later appearances take the reload path.
        /// </summary>
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy();
                if (!IsStartUp)
                {
                    LoadSettings();
                    // Fixes an issue where a running task blocks the dispatcher
                    _ = Task.Run(Refresh);
                    WifiOn = Connectivity.ConnectionProfiles.Contains(Microsoft.Maui.Networking.ConnectionProfile.WiFi);
                }
            }
            catch (Exception exc) { Models.EventLogger.EventManager.Instance.LogError(exc, true); }
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartingUp = false;
                IsStartUp = false;
                SetBusy(false);
            });
        }

        #endregion
    }
}
