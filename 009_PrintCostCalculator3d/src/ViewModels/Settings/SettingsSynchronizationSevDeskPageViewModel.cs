/*
 * Backs a settings page that mirrors the stored SevDesk_* settings into observable properties,
 * writes user changes back, and runs contact synchronisation commands. LoadSettings fills the
 * properties while IsLoading is set, so the generated On*Changed hooks skip persisting; it runs in
 * the constructor and again on the dispatcher whenever FirebaseHandler reports changed user data.
 * A non-empty access token sets AccessTokenValid, which gates the sync commands. Customer sync
 * loads stored customers from DatabaseHandler, merges the contacts fetched by SevDeskClient into
 * them by id, and saves the list. SyncAllActive confirms once, then runs the enabled syncs without
 * prompting again.
 */
using TelmeNia.API.SevDesk;
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.SourceGeneration;
using PrintCostCalculator3d.Utilities;
using System.Collections.Specialized;
using TelmeNia.API.LexOffice;
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.ViewModels.Settings;
public partial class SettingsSynchronizationSevDeskPageViewModel : AppViewModel, IQueryAttributable

{
    #region Interfaces
    /// <summary>
    /// Only a string "barcode" entry is used; any other type or key is ignored. Setting Barcode
    /// runs OnBarcodeChanged, which copies the value into AccessToken, so a scanned value becomes
    /// the token and is validated and saved there.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("barcode", out object? barcode))
        {
            if (barcode is string barcodeString)
            {
                this.Barcode = barcodeString;
                OnPropertyChanged(nameof(this.Barcode));
            }
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// True while a sync is running; set and cleared on the dispatcher by every sync method.
    /// </summary>
    [ObservableProperty]
    bool isSyncing = false;

    [ObservableProperty]
    string barcode = string.Empty;

    /// <summary>
    /// Master switch for this connection. Changing it re-evaluates SyncAllActive and
    /// ScanTokenBarcode, and outside loading it is saved to SevDesk_EnableSync.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SyncAllActiveCommand))]
    [NotifyCanExecuteChangedFor(nameof(ScanTokenBarcodeCommand))]
    bool enableSync = true;

    [ObservableProperty]
    bool autoSyncOnStartup = true;

    [ObservableProperty]
    string accessToken = string.Empty;

    /// <summary>
    /// Derived in OnAccessTokenChanged and never loaded directly. Any change re-evaluates all three
    /// sync commands.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SynchronizeCustomersCommand))]
    [NotifyCanExecuteChangedFor(nameof(SyncAllActiveCommand))]
    [NotifyCanExecuteChangedFor(nameof(SynchronizeVendorsCommand))]
    bool accessTokenValid = false;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SynchronizeCustomersCommand))]
    bool syncCustomers = true;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SynchronizeVendorsCommand))]
    bool syncVendors = true;
    #endregion

    #region Contructor
    /// <summary>
    /// The settings are loaded only after the user-data handler is attached.
    /// </summary>
    public SettingsSynchronizationSevDeskPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        this.Dispatcher = dispatcher;
        this.Provider = provider;
        FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
        this.LoadSettings();
    }
    /// <summary>
    /// Detaches the handler from the FirebaseHandler singleton when the instance is finalised.
    /// </summary>
    ~SettingsSynchronizationSevDeskPageViewModel()
    {
        FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
    }
    #endregion

    #region Functions
    void LoadSettings()
    {
        // IsLoading wraps the assignments so OnEnableSyncChanged and the other hooks do not save
        // the values they are reading. OnAccessTokenChanged still recomputes AccessTokenValid
        // during loading.
        base.LoadSettings();
        this.IsLoading = true;
        this.AccessToken = SettingsApp.SevDesk_AccessToken;
        this.EnableSync = SettingsApp.SevDesk_EnableSync;
        this.AutoSyncOnStartup = SettingsApp.SevDesk_AutoSyncOnStartup;
        this.SyncCustomers = SettingsApp.SevDesk_SyncCustomers;
        this.SyncVendors = SettingsApp.SevDesk_SyncVendors;
        this.Customers.CollectionChanged += Customers_CollectionChanged;
        this.IsLoading = false;
    }
    #endregion

    #region Collections

    /// <summary>
    /// Re-raises a change for the Customers property itself, so bindings to the property refresh
    /// when items are added or removed.
    /// </summary>
    private void Customers_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged(nameof(Customers));
    }
    #endregion

    #region Events

    /// <summary>
    /// The base handler runs first. The reload is then queued on the dispatcher and happens only
    /// for UserDataChangedEventArgs; any other EventArgs is ignored here.
    /// </summary>
    void Instance_UserDataChanged(object? sender, EventArgs e)
    {
        base.Instance_UserDataChanged(sender, e);

        DispatchManager.Instance.Dispatch(() =>
        {
            if (e is UserDataChangedEventArgs)
            {
                LoadSettings();
            }
        }, false);
    }

    #endregion

    #region Commands

    /// <summary>
    /// Enabled only while EnableSync is true. The command shows a not-supported alert and returns
    /// the dialog result instead of scanning.
    /// </summary>
    bool ScanTokenBarcodeCommand_CanExcecute() => this.EnableSync;
    [RelayCommand(CanExecute = nameof(ScanTokenBarcodeCommand_CanExcecute))]
    async Task<bool> ScanTokenBarcode()
    {
        return await NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(
                        Strings.NotSupportedDialogHeadline,
                        Strings.NotSupportedDialogContent,
                        Strings.OK
                    );
    }

    /// <summary>
    /// Needs both a non-empty token and EnableSync. SyncCustomers and SyncVendors are not checked
    /// here; the body checks them.
    /// </summary>
    bool SyncAllActiveCommand_CanExcecute() => this.AccessTokenValid && this.EnableSync;
    [RelayCommand(CanExecute = nameof(SyncAllActiveCommand_CanExcecute))]
    async Task SyncAllActive()
    {
        // If the user closes the dialog, nothing runs, but IsSyncing is still reset at the end. An
        // exception is logged, not rethrown, and also falls through to that reset.
        try
        {
            // inform user
            if (await NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(
                    Strings.DialogSyncAllActiveElementsHeadline,
                    Strings.DialogSyncAllActiveElementsContent,
                    Strings.Sync,
                    Strings.Close)
                )
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    this.IsSyncing = true;
                });
                LexOfficeClient client = new(this.AccessToken);
                // When both kinds are enabled, customer and vendor sync run one after the other.
                // The user confirmed above, so neither asks again.
                if (this.SyncCustomers && this.SyncVendors)
                {
                    // Passing true makes each method skip its own confirmation dialog. Each one
                    // clears IsSyncing when it finishes, so the flag can drop to false between the
                    // two runs.
                    await SynchronizeCustomers(true);
                    await SynchronizeVendors(true);
                }
                else if (this.SyncCustomers)
                    await SynchronizeCustomers(true);
                else if (this.SyncVendors)
                    await SynchronizeVendors(true);
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            this.IsSyncing = false;
        });
    }

    /// <summary>
    /// Not gated by EnableSync, unlike SyncAllActive.
    /// </summary>
    bool SyncCustomersCommand_CanExcecute() => this.AccessTokenValid && this.SyncCustomers;
    [RelayCommand(CanExecute = nameof(SyncCustomersCommand_CanExcecute))]
    async Task<int> SynchronizeCustomers(object? parameter = null)
    {
        int count = 0;
        try
        {
            bool isHandled = false;
            // Any non-bool parameter, including the null from a plain command invocation, leaves
            // isHandled false, so the dialog is shown.
            if (parameter is bool handled)
                isHandled = handled;
            // Busy is set before the dialog and cleared after the try block, whether the user
            // confirms or declines.
            await this.SetBusyAsync(true, this.Dispatcher);
            // inform user
            if (isHandled || await NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(
                    Strings.DialogSyncCustomersNowHeadline,
                    string.Format(Strings.DialogSyncCustomersNowFormatedContent, SevDeskClient.HandlerName),
                    Strings.Sync,
                    Strings.Close)
                )
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    this.IsSyncing = true;
                });
                // The stored customers: a contact imported before is updated, a new one is added.
                List<Customer3d> converted = await DatabaseHandler.Instance.GetCustomersWithChildrenAsync();
                // The client is a singleton, so the current token from this page replaces whatever
                // token it held before.
                SevDeskClient.Instance.SetAccessToken(SecureStringHelper.ConvertToSecureString(this.AccessToken));
                // Wait for connection
                await SevDeskClient.Instance.CheckOnlineAsync(10000);
                // When the client is still offline after the check, nothing is fetched or saved
                // and count stays 0.
                if (SevDeskClient.Instance.IsOnline)
                {
                    List<SevDeskContact> contacts = await SevDeskClient.Instance.GetContactsAsync(
                        SevDeskContactsType.Customer,
                        ["addresses"],
                        0,
                        100,
                        20
                    );
                    foreach (SevDeskContact contact in contacts)
                    {
                        // Matching uses the stored CustomerId against the contact's Id. With
                        // duplicates, only the first stored customer is updated.
                        Customer3d? provider = converted.FirstOrDefault(item => item.CustomerId == contact.Id);
                        // A failure while converting one contact is swallowed. The loop still
                        // counts it and continues with the next contact.
                        try
                        {
                            if (provider == null)
                            {
                                Customer3d newProvider = new()
                                {
                                    Id = Guid.NewGuid(),
                                    CustomerId = contact.Id,
                                    Handler = SevDeskClient.HandlerName,
                                    IsCompany = !string.IsNullOrEmpty(contact.Name),
                                    Addresses = AppConverters.ToAddressList(contact.Addresses),
                                };
                                if (newProvider.IsCompany)
                                {
                                    newProvider.Name = contact.Name ?? string.Empty;
                                    newProvider.VAT = contact.VatNumber ?? string.Empty;
                                }
                                else
                                {
                                    newProvider.Name = contact.Surename ?? string.Empty;
                                    newProvider.LastName = contact.Familyname ?? string.Empty;
                                }
                                converted.Add(newProvider);
                            }
                            else
                            {
                                // An existing record is overwritten field by field with the same
                                // rules used for new records. Its Id and any fields not listed are
                                // kept.
                                provider.Handler = SevDeskClient.HandlerName;
                                provider.CustomerId = contact.Id;
                                provider.IsCompany = !string.IsNullOrEmpty(contact.Name);
                                provider.Addresses = AppConverters.ToAddressList(contact.Addresses);
                                if (provider.IsCompany)
                                {
                                    provider.Name = contact.Name ?? string.Empty;
                                    provider.VAT = contact.VatNumber ?? string.Empty;
                                }
                                else
                                {
                                    provider.Name = contact.Surename ?? string.Empty;
                                    provider.LastName = contact.Familyname ?? string.Empty;
                                }
                            };
                        }
                        catch (Exception) { }
                        count++;
                    }
                    // The merged list is saved once every contact has been handled, as the LexOffice import does.
                    await DatabaseHandler.Instance.SetCustomersWithChildrenAsync(converted, true);
                    // Flags the app data as modified after the save.
                    Singleton.AppData.DataChanged = true;
                }
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            // Busy and IsSyncing are reset together on the dispatcher, on every exit path,
            // including exceptions.
            this.SetBusy(false);
            this.IsSyncing = false;
        });
        return count;
    }

    bool SyncVendorsCommand_CanExcecute() => this.AccessTokenValid && this.SyncVendors;
    [RelayCommand(CanExecute = nameof(SyncVendorsCommand_CanExcecute))]
    async Task<int> SynchronizeVendors(object? parameter = null)
    {
        int count = 0;
        try
        {
            bool isHandled = false;
            if (parameter is bool handled)
                isHandled = handled;
            // As in SynchronizeCustomers, a bool true parameter skips the dialog, and busy is
            // cleared after the try block.
            await this.SetBusyAsync(true, this.Dispatcher);
            // inform user
            if (isHandled || await NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(
                    Strings.DialogSyncCustomersNowHeadline,
                    string.Format(Strings.DialogSyncCustomersNowFormatedContent, SevDeskClient.HandlerName),
                    Strings.Sync,
                    Strings.Close)
                )
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    this.IsSyncing = true;
                });
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            this.SetBusy(false);
            this.IsSyncing = false;
        });
        return count;
    }

    /// <summary>
    /// Both links go through ConfirmExternalUriHelper, and the helper's result is returned.
    /// </summary>
    [RelayCommand]
    Task<bool> OpenLicensePage() => ConfirmExternalUriHelper.OpenExternalUriAsync(SevDeskClient.HandlerLicenseUri);
    [RelayCommand]
    Task<bool> OpenLexRefLink() => ConfirmExternalUriHelper.OpenExternalUriAsync("https://tidd.ly/3nJe3KH");

    #endregion

    #region Other

    /// <summary>
    /// Every barcode change overwrites AccessToken, which triggers validation and saving in
    /// OnAccessTokenChanged.
    /// </summary>
    partial void OnBarcodeChanged(string value)
    {
        AccessToken = value;
    }

    /// <summary>
    /// Skipped during LoadSettings so that loaded values are not written straight back. Outside
    /// loading, the in-memory setting is updated before it is saved.
    /// </summary>
    partial void OnEnableSyncChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.SevDesk_EnableSync = value;
            SettingsApp.SaveSetting(setting => SettingsApp.SevDesk_EnableSync);
        }
    }

    partial void OnAutoSyncOnStartupChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.SevDesk_AutoSyncOnStartup = value;
            SettingsApp.SaveSetting(setting => SettingsApp.SevDesk_AutoSyncOnStartup);
        }
    }

    partial void OnAccessTokenChanged(string value)
    {
        // A token counts as valid whenever it is non-empty. This flag gates the sync commands
        // through NotifyCanExecuteChangedFor.
        AccessTokenValid = !string.IsNullOrEmpty(value);
        // An empty token is never saved, so clearing the field disables the commands but keeps the
        // previously stored token. The returned task is not awaited, so the handler returns before
        // saving completes.
        if (!this.IsLoading && this.AccessTokenValid && value is not null)
        {
            SettingsApp.SevDesk_AccessToken = value;
            SettingsApp.SaveSettingAsync(
                setting => SettingsApp.SevDesk_AccessToken,
                AppSourceGenerationContext.Default,
                password: SettingsApp.TryDecryptPassphrase(
                    passphrase: SettingsApp.Firebase_PassPhrase,
                    hashedPassword: SettingsApp.Encryption_Password
                )
            );
        }
    }

    /// <summary>
    /// Outside loading, the value is saved. During loading, a true value queues SyncAllActive on
    /// the dispatcher, which still asks the user before syncing.
    /// </summary>
    partial void OnSyncCustomersChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.SevDesk_SyncCustomers = value;
            SettingsApp.SaveSetting(setting => SettingsApp.SevDesk_SyncCustomers);
        }
        else
        {
            if (value)
                _ = DispatchManager.Instance.Dispatch(async () => await SyncAllActive(), false);
        }
    }

    /// <summary>
    /// Mirrors OnSyncCustomersChanged. When both flags load as true, SyncAllActive is queued twice.
    /// </summary>
    partial void OnSyncVendorsChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.SevDesk_SyncVendors = value;
            SettingsApp.SaveSetting(setting => SettingsApp.SevDesk_SyncVendors);
        }
        else
        {
            if (value)
                _ = DispatchManager.Instance.Dispatch(async () => await SyncAllActive(), false);
        }
    }
    #endregion
}
