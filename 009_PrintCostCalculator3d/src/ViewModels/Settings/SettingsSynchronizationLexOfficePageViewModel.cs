/*
 * Backs a settings page that holds the access token and switches for importing contacts through
 * LexOfficeClient, and runs that import into local customers and manufacturers. The switch and
 * token setters write straight to SettingsApp and save it, except while IsLoading is set by
 * LoadSettings, so loading values does not save them again. A token passed as the "barcode" query
 * value flows through Barcode into AccessToken, and whether that token is non-empty decides if the
 * sync commands can run. SyncAllActive asks for confirmation once, then calls SynchronizeCustomers
 * and SynchronizeVendors with true so they skip their own dialogs. LoadSettings runs again on the
 * dispatcher when FirebaseHandler reports changed user data.
 */
using TelmeNia.API.LexOffice;
using TelmeNia.API.LexOffice.Enum;
using TelmeNia.Maui;
using TelmeNia.Print3d.SQLite;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System.Collections.Specialized;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace PrintCostCalculator3d.ViewModels.Settings;
public partial class SettingsSynchronizationLexOfficePageViewModel : AppViewModel, IQueryAttributable
{
    #region Query
    /// <summary>
    /// Called by Shell navigation with the query parameters. Only a string under "barcode" is
    /// taken; a missing key or a value of another type leaves Barcode unchanged.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("barcode", out var raw1)
           && raw1 is string url1)
        {
            Barcode = url1;
            // Raises the change again after the generated setter. The setter has already run
            // OnBarcodeChanged, so the token is copied either way.
            OnPropertyChanged(nameof(Barcode));
        }
    }
    #endregion

    #region Properties
    [ObservableProperty]
    bool isSyncing = false;

    [ObservableProperty]
    string barcode = string.Empty;
    /// <summary>
    /// Every new barcode value becomes the access token, which in turn sets AccessTokenValid and,
    /// outside loading, saves the token.
    /// </summary>
    partial void OnBarcodeChanged(string value)
    {
        AccessToken = value;
    }

    /// <summary>
    /// The scan command depends only on this switch, while sync-all needs both this switch and a
    /// valid token, so both commands re-check CanExecute when it changes.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SyncAllActiveCommand)), NotifyCanExecuteChangedFor(nameof(ScanTokenBarcodeCommand))]
    bool enableSync = true;
    /// <summary>
    /// Saves only outside LoadSettings, because loading assigns this property from the same stored
    /// value.
    /// </summary>
    partial void OnEnableSyncChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.LexOffice_EnableSync = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting<bool>(setting => SettingsApp.LexOffice_EnableSync, null);
        }
    }

    [ObservableProperty]
    bool autoSyncOnStartup = true;
    partial void OnAutoSyncOnStartupChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.LexOffice_AutoSyncOnStartup = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting<bool>(setting => SettingsApp.LexOffice_AutoSyncOnStartup, null);
        }
    }

    [ObservableProperty]
    string accessToken = string.Empty;
    /// <summary>
    /// The valid flag is updated even during loading, so a stored token enables the sync commands
    /// as soon as the page loads. Any non-empty string counts as valid; the token is not checked
    /// with the service here.
    /// </summary>
    partial void OnAccessTokenChanged(string value)
    {
        AccessTokenValid = !string.IsNullOrEmpty(value);
        if (!IsLoading && AccessTokenValid && value != null)
        {
            SettingsApp.LexOffice_AccessToken = value;
            // Unlike the boolean switches, the token is saved through the async overload with a
            // source-generation context and a passphrase. SettingsApp.TryDecryptPassphrase derives
            // that passphrase from the stored Firebase and encryption settings. The returned task
            // is not awaited.
            MauiSettingsGeneric<SettingsApp>.SaveSettingAsync<string>(
                setting => SettingsApp.LexOffice_AccessToken,
                SourceGeneration.AppSourceGenerationContext.Default,
                SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password));
        }
    }

    /// <summary>
    /// The customer, vendor and sync-all commands depend on this flag and re-check CanExecute
    /// when it changes.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SynchronizeCustomersCommand)), NotifyCanExecuteChangedFor(nameof(SyncAllActiveCommand)), NotifyCanExecuteChangedFor(nameof(SynchronizeVendorsCommand))]
    bool accessTokenValid = false;

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SynchronizeCustomersCommand))]
    bool syncCustomers = true;
    /// <summary>
    /// Outside loading the switch is saved. During LoadSettings, a stored true value does not save
    /// anything and instead queues SyncAllActive on the dispatcher, which then shows its
    /// confirmation dialog.
    /// </summary>
    partial void OnSyncCustomersChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.LexOffice_SyncCustomers = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting<bool>(setting => SettingsApp.LexOffice_SyncCustomers, null);
        }
        else if (value)
        {
            DispatchManager.Instance.Dispatch(async () =>
            {
                await SyncAllActive();
            });
        }
    }

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SynchronizeVendorsCommand))]
    bool syncVendors = true;
    /// <summary>
    /// Same pattern as the customer switch: it saves outside loading, and a true value set during
    /// loading queues SyncAllActive.
    /// </summary>
    partial void OnSyncVendorsChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.LexOffice_SyncVendors = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting<bool>(setting => SettingsApp.LexOffice_SyncVendors, null);
        }
        else if (value)
        {
            DispatchManager.Instance.Dispatch(async () =>
            {
                await SyncAllActive();
            });
        }
    }
    #endregion

    #region Constructor
    /// <summary>
    /// Subscribes to user-data changes before loading, so later account changes reload the settings
    /// on this view model.
    /// </summary>
    public SettingsSynchronizationLexOfficePageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
        LoadSettings();
    }
    /// <summary>
    /// The finalizer removes the subscription from the FirebaseHandler singleton.
    /// </summary>
    ~SettingsSynchronizationLexOfficePageViewModel()
    {
        FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
    }
    #endregion

    #region Methods
    void LoadSettings()
    {
        base.LoadSettings();

        // IsLoading stays true while the properties below are assigned, so their change handlers
        // do not save the values they were just read from.
        IsLoading = true;
        AccessToken = SettingsApp.LexOffice_AccessToken;
        EnableSync = SettingsApp.LexOffice_EnableSync;
        AutoSyncOnStartup = SettingsApp.LexOffice_AutoSyncOnStartup;
        SyncCustomers = SettingsApp.LexOffice_SyncCustomers;
        SyncVendors = SettingsApp.LexOffice_SyncVendors;
        // Forwards changes inside the Customers collection as a change of the Customers property
        // itself, so bindings to the whole list refresh.
        Customers.CollectionChanged += Customers_CollectionChanged;
        IsLoading = false;
    }

    private void Customers_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged(nameof(Customers));
    }

    /// <summary>
    /// Runs the base handling first, then reloads on the dispatcher. Only UserDataChangedEventArgs
    /// trigger the reload; other event args are ignored after the base call.
    /// </summary>
    private void Instance_UserDataChanged(object? sender, EventArgs e)
    {
        base.Instance_UserDataChanged(sender, e);
        DispatchManager.Instance.Dispatch(() =>
        {
            if (e is UserDataChangedEventArgs)
            {
                LoadSettings();
            }
        });
    }
    #endregion

    #region Commands
    /// <summary>
    /// Scanning only shows a not-supported alert; with sync switched off the button is disabled
    /// instead.
    /// </summary>
    bool ScanTokenBarcodeCommand_CanExcecute() => EnableSync;
    [RelayCommand(CanExecute = nameof(ScanTokenBarcodeCommand_CanExcecute))]
    Task<bool> ScanTokenBarcode() => ShellNavigator.Instance.DisplayAlertAsync(Strings.NotSupportedDialogHeadline, Strings.NotSupportedDialogContent, Strings.OK);
    
    /// <summary>
    /// Needs a non-empty token and the global sync switch; the per-type switches are checked inside
    /// the method.
    /// </summary>
    bool SyncAllActiveCommand_CanExcecute() => AccessTokenValid && EnableSync;
    [RelayCommand(CanExecute = nameof(SyncAllActiveCommand_CanExcecute))]
    async Task SyncAllActive()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);

            // Each import is called with a true parameter, so after this dialog it does not ask
            // for its own confirmation.
            if (await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogSyncAllActiveElementsHeadline, Strings.DialogSyncAllActiveElementsContent, Strings.Sync, Strings.Close))
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    IsSyncing = true;
                });
                var client = new LexOfficeClient(AccessToken);
                // Only the enabled types are imported. With both switches off the dialog is still
                // shown, but confirming it imports nothing.
                if (SyncCustomers && SyncVendors)
                {
                    // Both imports run one after the other. Each one turns busy and IsSyncing on
                    // and off by itself.
                    await SynchronizeCustomers(true);
                    await SynchronizeVendors(true);
                }
                else if (SyncCustomers)
                {
                    await SynchronizeCustomers(true);
                }
                else if (SyncVendors)
                {
                    await SynchronizeVendors(true);
                }
            }
        }
        catch (Exception exc)
        {
            // Errors are logged, and the busy and syncing flags are still cleared below.
            EventManager.Instance.LogError(exc, false);
        }
        // The reset is queued without awaiting it. The called imports have already cleared these
        // flags, so this covers cancelling the dialog and the error path.
        DispatchManager.Instance.Dispatch(() =>
        {
            SetBusy(false);
            IsSyncing = false;
        });
    }

    bool SyncCustomersCommand_CanExcecute() => AccessTokenValid && SyncCustomers;
    /// <summary>
    /// Returns how many contacts the service delivered, not how many were new. For example, with 3
    /// local customers and 5 customer contacts of which 2 match by Id, the list saved holds 6
    /// entries and the result is 5.
    /// </summary>
    [RelayCommand(CanExecute = nameof(SyncCustomersCommand_CanExcecute))]
    async Task<int> SynchronizeCustomers(object? parameter)
    {
        int count = 0;
        try
        {
            bool isHandled = false;
            // A bool argument of true skips the dialog; null or any other argument, such as a
            // plain command call, asks for confirmation first.
            if (parameter is bool handled)
            {
                isHandled = handled;
            }
            await SetBusyAsync(true, Dispatcher);
            if (isHandled || await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogSyncCustomersNowHeadline, string.Format(Strings.DialogSyncCustomersNowFormatedContent, LexOfficeClient.HandlerName), Strings.Sync, Strings.Close))
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    IsSyncing = true;
                });
                // Works on a copy of Customers so that new entries and updates can be saved in one
                // call below.
                List<Customer3d> converted = [.. Customers];
                LexOfficeClient client = new(AccessToken);
                foreach (LexContact contact in await client.GetContactsAsync(LexContactType.customer))
                {
                    // Matches on Id only. A contact with an unknown Id becomes a new customer, and
                    // a known one has its handler, kind, contact lists and name fields
                    // overwritten.
                    Customer3d? found = converted.FirstOrDefault(item => item.Id == contact.Id);
                    // A failure while converting one contact is ignored, so the remaining contacts
                    // are still imported.
                    try
                    {
                        if (found == null)
                        {
                            Customer3d newEntry = new()
                            {
                                Id = contact.Id,
                                Handler = LexOfficeClient.HandlerName,
                                IsCompany = contact.Company is not null,
                                EmailAddresses = AppConverters.DictionaryToEmailList(contact.EmailAddresses),
                                Addresses = AppConverters.DictionaryToAddressList(contact.Addresses),
                                PhoneNumbers = AppConverters.DictionaryToPhoneList(contact.PhoneNumbers)
                            };
                            // Company contacts take the company name and VAT id. Person contacts
                            // take first and last name. With neither present, the name fields are
                            // left unset.
                            if ((newEntry.IsCompany) && contact.Company is not null)
                            {
                                newEntry.Name = contact.Company.Name;
                                newEntry.VAT = contact.Company.VatRegistrationId;
                            }
                            else if (contact.Person is not null)
                            {
                                newEntry.Name = contact.Person.FirstName;
                                newEntry.LastName = contact.Person.LastName;
                            }
                            converted.Add(newEntry);
                        }
                        else
                        {
                            found.Handler = LexOfficeClient.HandlerName;
                            found.IsCompany = contact.Company is not null;
                            found.EmailAddresses = AppConverters.DictionaryToEmailList(contact.EmailAddresses);
                            found.Addresses = AppConverters.DictionaryToAddressList(contact.Addresses);
                            found.PhoneNumbers = AppConverters.DictionaryToPhoneList(contact.PhoneNumbers);
                            if ((found.IsCompany) && contact.Company is not null)
                            {
                                found.Name = contact.Company.Name;
                                found.VAT = contact.Company.VatRegistrationId;
                            }
                            else if (contact.Person is not null)
                            {
                                found.Name = contact.Person.FirstName;
                                found.LastName = contact.Person.LastName;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        
                    }
                    // Counted outside the inner try, so contacts whose conversion failed are
                    // included in the result.
                    count++;
                }
                // The whole merged list is written at once, and DataChanged is then set to true.
                await DatabaseHandler.Instance.SetCustomersWithChildrenAsync(converted, true);
                AppData.DataChanged = true;
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false);
        }
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsSyncing = false;
        });
        return count;
    }

    bool SyncVendorsCommand_CanExcecute() => AccessTokenValid && SyncVendors;
    /// <summary>
    /// Unlike customers, vendors are only added, never updated. The result counts just the
    /// manufacturers added during this call, so a second run with no new vendor Ids returns 0.
    /// </summary>
    [RelayCommand(CanExecute = nameof(SyncVendorsCommand_CanExcecute))]
    async Task<int> SynchronizeVendors(object? parameter = null)
    {
        int count = 0;
        try
        {
            bool isHandled = false;
            if (parameter is bool handled)
            {
                isHandled = handled;
            }
            await SetBusyAsync(true, Dispatcher);
            // Confirmation is skipped only for a true bool argument, as in SynchronizeCustomers;
            // the vendor import uses the same dialog texts as the customer import.
            if (isHandled || await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogSyncCustomersNowHeadline, string.Format(Strings.DialogSyncCustomersNowFormatedContent, LexOfficeClient.HandlerName), Strings.Sync, Strings.Close))
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    IsSyncing = true;
                });
                LexOfficeClient client = new(AccessToken);
                foreach (LexContact contact in await client.GetContactsAsync(LexContactType.vendor))
                {
                    // Matching is by Id against the in-memory Manufacturers collection; nothing is
                    // written to the database in this method.
                    Manufacturer? found = Manufacturers.FirstOrDefault(item => item.Id == contact.Id);
                    if (found is null)
                    {
                        // A vendor without company data gets a fixed placeholder name, and the
                        // contact note is used as the debitor number.
                        Manufacturers.Add(new Manufacturer()
                        {
                            Id = contact.Id,
                            Name = contact.Company is not null ? contact.Company.Name : "ERROR",
                            DebitorNumber = contact.Note,
                        });
                        count++;
                    }
                }
                IsSyncing = false;
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false);
        }
        // Runs after success, a declined dialog, or a logged error, so the page never stays busy.
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsSyncing = false;
        });
        return count;
    }

    /// <summary>
    /// Opens the license page of the LexOfficeClient handler after confirmation, through the
    /// external-link helper.
    /// </summary>
    [RelayCommand]
    Task<bool> OpenLicensePage() => ConfirmExternalUriHelper.OpenExternalUriAsync(
        LexOfficeClient.HandlerLicenseUri, true);

    /// <summary>
    /// Opens a fixed external link through the same confirming helper.
    /// </summary>
    [RelayCommand]
    Task<bool> OpenLexRefLink() => ConfirmExternalUriHelper.OpenExternalUriAsync(
        "https://tidd.ly/3GyiDmT", true);
    #endregion
}
