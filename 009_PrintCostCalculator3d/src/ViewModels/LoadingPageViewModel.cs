/*
 * Drives the startup loading screen. Construction copies saved settings into bindable properties
 * and subscribes to shell navigation. Pages_Loaded configures logging, queues first-launch modals,
 * opens the SQLite database and starts Refresh on a background task. Refresh loads secure and
 * encrypted settings and app data, creates a Firebase passphrase when none exists, can import
 * customers from LexOffice and SevDesk, and then calls CloseLoadingPage, which routes to the auth
 * page, the root page or back. Because this work runs off the UI thread, most changes to bound
 * state go through DispatchManager, and IsSyncing, IsRefreshing and IsChecking gate the commands
 * through their CanExecute methods.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.EventLogger;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.SourceGeneration;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.Views.Modals;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using API = TelmeNia.API;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class LoadingPageViewModel : AppViewModel
    {
        #region Properties
        /// <summary>
        /// Route name read from SettingsApp.Theme_AppEntryPoint; LoadSettings makes it the shell's
        /// root page only when it is non-empty and listed in AvailableEntryPages.
        /// </summary>
        string appEntryPoint = string.Empty;
        [ExcludeFromCodeCoverage]
        public string AppEntryPoint
        {
            get => appEntryPoint;
            set => SetProperty(ref appEntryPoint, value);
        }

        bool isStartup = true;
        [ExcludeFromCodeCoverage]
        public bool IsStartup
        {
            get => isStartup;
            set => SetProperty(ref isStartup, value);
        }

        /// <summary>
        /// Set to true when Refresh fails or the database handler reports it is not initialized,
        /// and cleared again at the start of every Refresh.
        /// </summary>
        bool hasError = false;
        [ExcludeFromCodeCoverage]
        public bool HasError
        {
            get => hasError;
            set => SetProperty(ref hasError, value);
        }

        bool isRefreshing = false;
        [ExcludeFromCodeCoverage]
        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                // SetProperty returns true only when the value actually differs, so the Refresh
                // command's CanExecute is re-queried just on real changes.
                if (SetProperty(ref isRefreshing, value))
                    RefreshCommand.NotifyCanExecuteChanged();
            }
        }

        /// <summary>
        /// Starts as true, which makes RefreshCommand_CanExcecute false from the beginning; Refresh
        /// still runs at startup because Pages_Loaded calls the method directly, and a direct call
        /// does not consult CanExecute.
        /// </summary>
        bool isChecking = true;
        [ExcludeFromCodeCoverage]
        public bool IsChecking
        {
            get => isChecking;
            set
            {
                // Like IsRefreshing, a changed value makes the Refresh command re-check whether it
                // may run.
                if (SetProperty(ref isChecking, value))
                    RefreshCommand.NotifyCanExecuteChanged();
            }
        }

        /// <summary>
        /// Reset to false each time the page appears.
        /// </summary>
        bool isReachable = false;
        [ExcludeFromCodeCoverage]
        public bool IsReachable
        {
            get => isReachable;
            set => SetProperty(ref isReachable, value);
        }

        /// <summary>
        /// Decides whether Refresh closes the page by itself; it is forced to false on every
        /// platform other than iOS and by ContinueWithFreshInstallation.
        /// </summary>
        bool cloudSettingsAvailable = false;
        [ExcludeFromCodeCoverage]
        public bool CloudSettingsAvailable
        {
            get => cloudSettingsAvailable;
            set => SetProperty(ref cloudSettingsAvailable, value);
        }

        bool syncEnabled = false;
        [ExcludeFromCodeCoverage]
        public bool Cloud_SyncEnabled
        {
            get => syncEnabled;
            set => SetProperty(ref syncEnabled, value);
        }

        bool isSyncing = false;
        [ExcludeFromCodeCoverage]
        public bool IsSyncing
        {
            get => isSyncing;
            set
            {
                // A changed value makes SyncCloudCommand re-query its CanExecute, which is false
                // while IsSyncing is true.
                if (SetProperty(ref isSyncing, value))
                    SyncCloudCommand.NotifyCanExecuteChanged();
            }
        }

        /// <summary>
        /// Progress counter raised by one per contact handled in SyncCustomers, whether that
        /// contact was added, updated or failed; TotalElements holds the number of contacts fetched
        /// from the provider.
        /// </summary>
        int currentElement = 0;
        [ExcludeFromCodeCoverage]
        public int CurrentElement
        {
            get => currentElement;
            set => SetProperty(ref currentElement, value);
        }

        int totalElements = 0;
        [ExcludeFromCodeCoverage]
        public int TotalElements
        {
            get => totalElements;
            set => SetProperty(ref totalElements, value);
        }

        /// <summary>
        /// Set to true when navigation away from this page or the appearance handling throws.
        /// </summary>
        bool showCloseButton = false;
        [ExcludeFromCodeCoverage]
        public bool ShowCloseButton
        {
            get => showCloseButton;
            set => SetProperty(ref showCloseButton, value);
        }

        /// <summary>
        /// Text shown while loading; each stage of Refresh, SyncCustomers and CloseLoadingPage
        /// replaces it with its own message.
        /// </summary>
        string statusText = Strings.LoadingDots;
        [ExcludeFromCodeCoverage]
        public string StatusText
        {
            get => statusText;
            set => SetProperty(ref statusText, value);
        }

        /// <summary>
        /// Mirror of the saved LexOffice options; a LexOffice import happens in SyncCustomers only
        /// when both SyncOnStartup and SyncCustomers are true.
        /// </summary>
        bool lexOffice_SyncOnStartup = false;
        [ExcludeFromCodeCoverage]
        public bool LexOffice_SyncOnStartup
        {
            get => lexOffice_SyncOnStartup;
            set => SetProperty(ref lexOffice_SyncOnStartup, value);
        }

        bool lexOffice_SyncCustomers = false;
        [ExcludeFromCodeCoverage]
        public bool LexOffice_SyncCustomers
        {
            get => lexOffice_SyncCustomers;
            set => SetProperty(ref lexOffice_SyncCustomers, value);
        }

        bool lexOffice_SyncVendors = false;
        [ExcludeFromCodeCoverage]
        public bool LexOffice_SyncVendors
        {
            get => lexOffice_SyncVendors;
            set => SetProperty(ref lexOffice_SyncVendors, value);
        }

        string lexOffice_AccessToken = string.Empty;
        [ExcludeFromCodeCoverage]
        public string LexOffice_AccessToken
        {
            get => lexOffice_AccessToken;
            set => SetProperty(ref lexOffice_AccessToken, value);
        }

        /// <summary>
        /// Mirror of the saved SevDesk options; as with LexOffice, a SevDesk import needs both
        /// SyncOnStartup and SyncCustomers set.
        /// </summary>
        bool sevDesk_SyncOnStartup = false;
        [ExcludeFromCodeCoverage]
        public bool SevDesk_SyncOnStartup
        {
            get => sevDesk_SyncOnStartup;
            set => SetProperty(ref sevDesk_SyncOnStartup, value);
        }

        bool sevDesk_SyncCustomers = false;
        [ExcludeFromCodeCoverage]
        public bool SevDesk_SyncCustomers
        {
            get => sevDesk_SyncCustomers;
            set => SetProperty(ref sevDesk_SyncCustomers, value);
        }

        bool sevDesk_SyncVendors = false;
        [ExcludeFromCodeCoverage]
        public bool SevDesk_SyncVendors
        {
            get => sevDesk_SyncVendors;
            set => SetProperty(ref sevDesk_SyncVendors, value);
        }

        string sevDesk_AccessToken = string.Empty;
        [ExcludeFromCodeCoverage]
        public string SevDesk_AccessToken
        {
            get => sevDesk_AccessToken;
            set => SetProperty(ref sevDesk_AccessToken, value);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Dispatcher and Provider are assigned here in addition to being passed to the base
        /// constructor; LoadSettings runs first, then the navigation subscription that the
        /// finalizer removes.
        /// </summary>
        public LoadingPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            LoadSettings();
            ShellNavigator.Instance.SubscribeNavigated();
        }
        /// <summary>
        /// Copies the current SettingsApp values into the bindable mirrors and subscribes to
        /// changes of Customers. Any exception is logged and IsLoading is still reset. It runs
        /// again from OnAppearing and after a fresh installation, so the mirrors follow settings
        /// changed in the meantime.
        /// </summary>
        private void LoadSettings()
        {
            base.LoadSettings();
            IsLoading = true;
            try
            {
                Cloud_SyncEnabled = SettingsApp.Cloud_EnableSync;
                AppEntryPoint = SettingsApp.Theme_AppEntryPoint;
                // Example: with Theme_AppEntryPoint set to "CalculatorPage" and that name in
                // AvailableEntryPages, RootPage becomes "CalculatorPage"; an empty or unknown name
                // leaves RootPage as it was.
                if (!string.IsNullOrEmpty(AppEntryPoint) && ShellNavigator.Instance.AvailableEntryPages.Contains(AppEntryPoint))
                {
                    ShellNavigator.Instance.RootPage = AppEntryPoint;
                }
                LexOffice_SyncOnStartup = SettingsApp.LexOffice_AutoSyncOnStartup;
                LexOffice_SyncCustomers = SettingsApp.LexOffice_SyncCustomers;
                LexOffice_SyncVendors = SettingsApp.LexOffice_SyncVendors;

                SevDesk_SyncOnStartup = SettingsApp.SevDesk_AutoSyncOnStartup;
                SevDesk_SyncCustomers = SettingsApp.SevDesk_SyncCustomers;
                SevDesk_SyncVendors = SettingsApp.SevDesk_SyncVendors;
                Customers.CollectionChanged += Customers_CollectionChanged;
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            IsLoading = false;
        }
        /// <summary>
        /// Runs only when the garbage collector finalizes the instance, undoing the
        /// SubscribeNavigated call made in the constructor.
        /// </summary>
        ~LoadingPageViewModel()
        {
            ShellNavigator.Instance.UnsubscribeNavigated();
        }
        #endregion

        #region Events
        void Customers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }
        #endregion

        #region Commands

        /// <summary>
        /// The CommunityToolkit.Mvvm generator turns each [RelayCommand] method into a bindable
        /// command named after it with a Command suffix, such as GoToEventsPageCommand; both
        /// navigation commands reset the shell to the named root route.
        /// </summary>
        [RelayCommand]
        static Task<bool> GoToEventsPage()
        {
            return ShellNavigator.Instance.GoToRootAsync(
                    "EventManagerPage"
                );
        }

        [RelayCommand] 
        static Task<bool> GoToHomePage()
        {
            return ShellNavigator.Instance.GoToRootAsync(
                    "CalculatorPage"
                );
        }

        /// <summary>
        /// Refresh is offered only when neither a refresh nor a check is running.
        /// </summary>
        bool RefreshCommand_CanExcecute() => !IsRefreshing && !IsChecking;
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        async Task Refresh()
        {
            try
            {
                // Clears a previous error and shows the busy state before any loading, so a retry
                // after a failure starts without the old error flag.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    HasError = false;
                    SetBusy(true);
                    StatusText = Strings.LoadingDataOnStartupDots;
                }, false);
                // Both secure values are loaded before the encrypted settings load below, which
                // receives them as its arguments.
                await TelmeNia.Maui.MauiSettingsGeneric<SettingsApp>.LoadSecureSettingAsync(settings => SettingsApp.Firebase_PassPhrase, AppSourceGenerationContext.Default);
                await TelmeNia.Maui.MauiSettingsGeneric<SettingsApp>.LoadSecureSettingAsync(settings => SettingsApp.Encryption_Password, AppSourceGenerationContext.Default);
                try
                {
                    // A failing encrypted load is only logged, and Refresh goes on with the
                    // settings already in memory.
                    await SettingsApp.LoadSettingsEncryptedAsync(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password, AppSourceGenerationContext.Default);
                }
                catch (Exception exc)
                {
                    EventManager.Instance.LogError(exc, false);
                }
                await OnLoadDataAsync();
                await LoadAppDefaultDataAsync();

                // Firebase
                if (string.IsNullOrEmpty(SettingsApp.Firebase_PassPhrase))
                {
                    // A missing passphrase is replaced by a newly generated Base64 key and saved
                    // at once together with the encryption password, so later runs load that key
                    // instead of creating another one.
                    SettingsApp.Firebase_PassPhrase = EncryptionManager.GenerateBase64Key();
                    await DispatchManager.Instance.DispatchAsync(() => TelmeNia.Maui.MauiSettingsGeneric<SettingsApp>.SaveSettingsAsync(AppSourceGenerationContext.Default, SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password), false);
                }


                // Sync Customers
                if (LexOffice_SyncOnStartup || SevDesk_SyncOnStartup)
                {
                    // The customer import runs only outside the light version and only when at
                    // least one provider has startup sync enabled; it is called directly, so
                    // SyncCustomersCommand's CanExecute is not checked.
                    if (!IsLightVersion)
                    {
                        await SyncCustomers();
                    }
                }
                // Cloud sync
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    // Cloud sync is attempted only on iOS.
                    await SyncCloud();
                }
                else
                { // Feature is not possible, avoid mistakes by overriding the flag.
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        CloudSettingsAvailable = false;
                    }, false);
                }

                // When no cloud settings are available, the page closes itself after a 50 ms
                // pause. Otherwise it stays open, and ContinueWithFreshInstallation is one command
                // that closes it later.
                if (!CloudSettingsAvailable)
                {
                    await Task.Delay(50);
                    await CloseLoadingPage();
                }
            }
            catch (Exception exc)
            {
                // A failure anywhere above sets HasError and skips the remaining steps, including
                // the automatic close.
                EventManager.Instance.LogError(exc);
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    HasError = true;
                }, false);
            }
            // Reached after both success and a caught failure, clearing the busy state and
            // IsRefreshing.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            }, false);
        }

        /// <summary>
        /// Customer import is refused while IsSyncing is true.
        /// </summary>
        bool SyncCustomersCommand_CanExcecute() => !IsSyncing;
        [RelayCommand(CanExecute = nameof(SyncCustomersCommand_CanExcecute))]
        async Task SyncCustomers()
        {
            try
            {
                // Busy state and the checking message are shown before either provider is
                // contacted.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy(true);
                    StatusText = Strings.CheckAvailableCustomersForSyncDots;
                }, false);

                // LexOffice
                if (LexOffice_SyncCustomers && LexOffice_SyncOnStartup)
                {
                    // Marks a sync in progress for the duration of the LexOffice import.
                    await DispatchManager.Instance.DispatchAsync(() => IsSyncing = true, false);
                    string token = SettingsApp.LexOffice_AccessToken;

                    // An empty token ends the whole method here after resetting busy and sync
                    // state itself, so the SevDesk branch below is not reached either.
                    if (string.IsNullOrEmpty(token))
                    {
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            StatusText = Strings.CustomerSyncDoneDots;
                            SetBusy(false);
                            IsSyncing = false;
                            IsRefreshing = false;
                        }, false);
                        return;
                    }
                    // Registers the token under the Authorization key as the value "Bearer
                    // <token>" on the shared LexOffice client instance.
                    API.LexOffice.LexOfficeClient.Instance.SetAccessToken("Authorization", new API.REST.AuthenticationHeader() { Target = API.REST.Enums.AuthenticationHeaderTarget.Header, Token = $"Bearer {token}" });
                    await API.LexOffice.LexOfficeClient.Instance.CheckOnlineAsync(10);
                    // If the online check fails, nothing is imported from LexOffice and execution
                    // continues with the SevDesk branch.
                    if (API.LexOffice.LexOfficeClient.Instance.IsOnline)
                    {
                        List<API.LexOffice.LexContact>? customers = await API.LexOffice.LexOfficeClient.Instance.GetContactsAsync(API.LexOffice.Enum.LexContactType.Both, 0, 25);
                        // A null list imports nothing, while an empty list still shows the
                        // no-customers message.
                        if (customers is not null)
                        {
                            await DispatchManager.Instance.DispatchAsync(() =>
                            {
                                TotalElements = customers.Count;
                                // Example: 12 fetched contacts give the start-syncing text with 12
                                // and the LexOffice name, and 0 contacts give the
                                // no-customers-found text.
                                StatusText = TotalElements > 0
                                ? string.Format(Strings.StartSyncingCustomersAmountFromFormatedDots, TotalElements, Strings.LexOffice)
                                : string.Format(Strings.NoCustomersFoundForFormated, Strings.LexOffice);
                            }, false);
                            await Task.Delay(10);

                            foreach (API.LexOffice.LexContact contact in customers)
                            {
                                try
                                {
                                    // LexOffice contacts are matched on Id, so a contact imported
                                    // earlier is updated in place instead of being added a second
                                    // time.
                                    Customer3d? temp = Customers.FirstOrDefault(item => item.Id == contact.Id);
                                    if (temp is null)
                                    {
                                        // Example: a contact with no Company and a Person named
                                        // Ana Lee becomes a private customer with Name "Ana" and
                                        // LastName "Lee". With a Company set, Name takes the
                                        // company name, and LastName is empty when no Person is
                                        // attached.
                                        Customer3d customer = new()
                                        {
                                            Id = contact.Id,
                                            Handler = API.LexOffice.LexOfficeClient.HandlerName,
                                            IsCompany = contact.Company is not null,
                                            Name = contact.Company is null ? contact.Person?.FirstName ?? string.Empty : contact.Company.Name,
                                            LastName = contact.Person is not null ? contact.Person.LastName : "",
                                            EmailAddresses = AppConverters.DictionaryToEmailList(contact.EmailAddresses),
                                            Addresses = AppConverters.DictionaryToAddressList(contact.Addresses),
                                            PhoneNumbers = AppConverters.DictionaryToPhoneList(contact.PhoneNumbers),
                                        };
                                        // VAT is read only for companies, falling back to an empty
                                        // string when the company has no registration id.
                                        if (customer.IsCompany)
                                        {
                                            customer.VAT = contact.Company?.VatRegistrationId ?? string.Empty;
                                        }
                                        await DispatchManager.Instance.DispatchAsync(() =>
                                        {
                                            // The new customer is added on the dispatcher, because
                                            // this method runs on a background task.
                                            Customers.Add(customer);
                                        }, false);
                                    }
                                    else
                                    {
                                        await DispatchManager.Instance.DispatchAsync(() =>
                                        {
                                            // For an existing entry every mapped field is
                                            // overwritten. VAT is written only when the contact is
                                            // a company, so a VAT stored earlier survives when the
                                            // contact no longer has a company.
                                            temp.Handler = API.LexOffice.LexOfficeClient.HandlerName;
                                            temp.IsCompany = contact.Company is not null;
                                            temp.Name = contact.Company is null ? contact.Person?.FirstName ?? string.Empty : contact.Company.Name;
                                            temp.LastName = contact.Person is not null ? contact.Person.LastName : "";
                                            temp.EmailAddresses = AppConverters.DictionaryToEmailList(contact.EmailAddresses);
                                            temp.Addresses = AppConverters.DictionaryToAddressList(contact.Addresses);
                                            temp.PhoneNumbers = AppConverters.DictionaryToPhoneList(contact.PhoneNumbers);
                                            if (temp.IsCompany)
                                            {
                                                temp.VAT = contact.Company?.VatRegistrationId ?? string.Empty;
                                            }
                                        }, false);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                // Pauses 10 ms after each contact, so 25 contacts add at least 250
                                // ms. A failure on one contact is swallowed by the empty catch
                                // above and still advances CurrentElement.
                                await Task.Delay(10);
                                await DispatchManager.Instance.DispatchAsync(() => CurrentElement++, false);
                            }
                        }
                    }
                }
                // SevDesk
                if (SevDesk_SyncCustomers && SevDesk_SyncOnStartup)
                {
                    // Marks a sync in progress for the SevDesk import.
                    IsSyncing = true;
                    string token = SettingsApp.SevDesk_AccessToken;

                    // As with LexOffice, an empty token resets the state and leaves the method
                    // immediately.
                    if (string.IsNullOrEmpty(token))
                    {
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            StatusText = Strings.CustomerSyncDoneDots;
                            SetBusy(false);
                            IsSyncing = false;
                            IsRefreshing = false;
                        }, false);
                        return;
                    }
                    // The SevDesk client receives the token converted to a SecureString instead of
                    // a header value.
                    API.SevDesk.SevDeskClient.Instance.SetAccessToken(SecureStringHelper.ConvertToSecureString(token));
                    await API.SevDesk.SevDeskClient.Instance.CheckOnlineAsync(10000);
                    if (API.SevDesk.SevDeskClient.Instance.IsOnline)
                    {
                        // A null result skips the SevDesk import, the same as a failed online
                        // check.
                        List<API.SevDesk.SevDeskContact>? customers = await API.SevDesk.SevDeskClient.Instance.GetContactsAsync(API.SevDesk.SevDeskContactsType.Customer, new string[] { "addresses" }, 0, 100, 20);
                        if (customers is not null)
                        {
                            // TotalElements is replaced by the number of SevDesk contacts.
                            TotalElements = customers.Count;
                            await DispatchManager.Instance.DispatchAsync(() =>
                            {
                                StatusText = TotalElements > 0
                                ? string.Format(Strings.StartSyncingCustomersAmountFromFormatedDots, TotalElements, Strings.SevDesk)
                                : string.Format(Strings.NoCustomersFoundForFormated, Strings.SevDesk);
                            }, false);
                            await Task.Delay(10);
                            foreach (API.SevDesk.SevDeskContact contact in customers)
                            {
                                try
                                {
                                    // SevDesk contacts are matched on CustomerId rather than Id. A
                                    // new entry gets a fresh Guid as its Id and keeps the SevDesk
                                    // id in CustomerId.
                                    Customer3d? temp = Customers.FirstOrDefault(item => item.CustomerId == contact.Id);
                                    if (temp is null)
                                    {
                                        try
                                        {
                                            // IsCompany follows a non-empty Name. Example: Name
                                            // "Print Shop" gives a company with VAT from
                                            // VatNumber, while an empty Name with Surename "Ana"
                                            // and Familyname "Lee" gives a person named Ana Lee.
                                            Customer3d customer = new()
                                            {
                                                Id = Guid.NewGuid(),
                                                CustomerId = contact.Id,
                                                Handler = API.SevDesk.SevDeskClient.HandlerName,
                                                IsCompany = !string.IsNullOrEmpty(contact.Name),
                                                Addresses = contact.Addresses.Select(address => new Address()
                                                {
                                                    City = address.City,
                                                    Street = address.Street,
                                                    Zip = address.Zip,
                                                    CountryCode = address.StaticCountry is not null ? address.StaticCountry.Id.ToString() : string.Empty,
                                                    Supplement = address.AdditionalInformation?.ToString() ?? string.Empty,
                                                }).ToList(),
                                            };
                                            // Companies take Name and VAT, and persons take first
                                            // and family name; missing values become empty
                                            // strings.
                                            if (customer.IsCompany)
                                            {
                                                customer.Name = contact.Name ?? string.Empty;
                                                customer.VAT = contact.VatNumber ?? string.Empty;
                                            }
                                            else
                                            {
                                                customer.Name = contact.Surename ?? string.Empty;
                                                customer.LastName = contact.Familyname ?? string.Empty;
                                            }
                                            // An exception while building one new customer is
                                            // dropped by the inner catch, so that contact is
                                            // simply not added.
                                            Customers.Add(customer);
                                        }
                                        catch (Exception)
                                        {

                                        }
                                    }
                                    else
                                    {
                                        temp.Handler = API.SevDesk.SevDeskClient.HandlerName;
                                        temp.CustomerId = contact.Id;
                                        temp.IsCompany = !string.IsNullOrEmpty(contact.Name);
                                        // Addresses are rebuilt from the contact on every update.
                                        // Example: a StaticCountry with Id 1 gives CountryCode
                                        // "1", and no StaticCountry gives an empty string.
                                        temp.Addresses = contact.Addresses.Select(address => new Address()
                                        {
                                            City = address.City,
                                            Street = address.Street,
                                            Zip = address.Zip,
                                            CountryCode = address.StaticCountry is not null ? address.StaticCountry.Id.ToString() : string.Empty,
                                            Supplement = address.AdditionalInformation?.ToString() ?? string.Empty,
                                        }).ToList();
                                        if (temp.IsCompany)
                                        {
                                            temp.Name = contact.Name ?? string.Empty;
                                            temp.VAT = contact.VatNumber ?? string.Empty;
                                        }
                                        else
                                        {
                                            temp.Name = contact.Surename ?? string.Empty;
                                            temp.LastName = contact.Familyname ?? string.Empty;
                                        }
                                    }
                                }
                                catch (Exception)
                                {

                                }
                                // The same 10 ms pause and progress step as the LexOffice loop,
                                // taken once per SevDesk contact.
                                await Task.Delay(10);
                                CurrentElement++;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // An unexpected failure is logged, and the shared reset below still runs.
                EventManager.Instance.LogError(exc);
            }
            // The common end state for both providers: done message, not busy, not syncing and not
            // refreshing.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                StatusText = Strings.CustomerSyncDoneDots;
                SetBusy(false);
                IsSyncing = false;
                IsRefreshing = false;
            }, false);
        }

        /// <summary>
        /// Cloud sync is refused while another sync holds IsSyncing.
        /// </summary>
        bool SyncCloudCommand_CanExcecute() => !IsSyncing;
        [RelayCommand(CanExecute = nameof(SyncCloudCommand_CanExcecute))]
        async Task SyncCloud()
        {
            try
            {
                // Sets busy and IsSyncing, and the dispatch after the try block clears both again
                // after success or failure.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy(true);
                    IsSyncing = true;
                }, false);
                await Task.Delay(10);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsSyncing = false;
            }, false);
        }

        [RelayCommand]
        async Task ContinueWithFreshInstallation()
        {
            try
            {
                // The busy state stays on while the confirmation dialog is open.
                await SetBusyAsync(true, Dispatcher);
                // Nothing changes unless the user confirms the dialog.
                if (await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogConfirmNewInstallationHeadline, string.Format(Strings.DialogConfirmNewInstallationContent, ""), Strings.Confirm, Strings.Cancel))
                {
                    SettingsApp.Cloud_EnableSync = false;
                    // Cloud sync is switched off and the settings are reset to their defaults
                    // before a new passphrase is generated.
                    TelmeNia.Maui.MauiSettingsGeneric<SettingsApp>.LoadDefaultSettings();
                    await GeneratePassPhrase();
                    // Re-reads the reset settings so the bindable mirrors and RootPage match them
                    // before the page closes.
                    LoadSettings();
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        CloudSettingsAvailable = false;
                    }, false);

                    await CloseLoadingPage();
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Busy is cleared whether the user cancelled, confirmed or an exception was logged.
            await SetBusyAsync(false, Dispatcher);
        }

        [RelayCommand]
        async Task CloseLoadingPage()
        {
            try
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    StatusText = Strings.LoadingDonePrepareRedirectDots;
                }, false);
                // With EnableFirebase set, the page always leads to the auth page, whatever the
                // previous route was.
                if (EnableFirebase)
                {
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        StatusText = Strings.RedirectToAuthPage;
                    }, false);
                    await GoToAuthPage();
                }
                else // Navigate to default Page
                {
                    // Example: with no previous route, or when the current path is already a root,
                    // the shell is reset to RootPage with a timeout of 150 on Android and 50
                    // elsewhere; otherwise it goes back with a timeout of 100.
                    bool isRootPage = ShellNavigator.Instance.IsCurrentPathRoot();
                    if (string.IsNullOrEmpty(ShellNavigator.Instance.PreviousRoute) || isRootPage)
                    {
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            StatusText = string.Format(Strings.RedirectToFormated, ShellNavigator.Instance.RootPage);
                        }, false);
                        // Go to the root page and reset backstack
                        await ShellNavigator.Instance.GoToRootAsync(
                            route: $"{ShellNavigator.Instance.RootPage}",
                            redirectRoute: false,
                            timeout: DeviceInfo.Platform == DevicePlatform.Android ? 150 : 50
                        );
                    }
                    else
                    {
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            StatusText = Strings.GoingBackToPreviousPageDots;
                        }, false);
                        await ShellNavigator.Instance.GoBackAsync(
                            timeout: 100
                        );
                    }
                }
            }
            catch (Exception exc)
            {
                // After a failed navigation the close button is shown, so the page can still be
                // left by hand.
                EventManager.Instance.LogError(exc);
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    ShowCloseButton = true;
                }, false);
            }
        }

        [RelayCommand]
        static void GoBack()
        {

        }
        #endregion

        #region Methods
        /// <summary>
        /// Prepares the database location, moves a database file from the old user-profile path if
        /// one exists, and creates the shared DatabaseHandler for the configured path.
        /// </summary>
        void InitializeDatabase()
        {
            try
            {
                SetBusy(true, Dispatcher);
                string dbPath = SettingsStaticDefault.DatabasePath;
                FileInfo info = new(dbPath);

                // Directory.Exists returns false for null, so the null check is what keeps
                // CreateDirectory from receiving a null path.
                if (!Directory.Exists(info.DirectoryName) && info.DirectoryName is not null)
                {
                    Directory.CreateDirectory(info.DirectoryName);
                    EventManager.Instance.LogEvent(new AppEvent()
                    {
                        Message = $"Folder for database has been created successfully at '{info.DirectoryName}'",
                        SourceName = nameof(LoadingPageViewModel),
                    }, IsAlpha);
                }

                // Check for existing database and move it.
                string oldDatabasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PrintCostCalculator3d", "printcostcalculator.db3");
                // File.Move throws when the target file already exists; the outer catch then logs
                // the error, and no new DatabaseHandler is created in this run.
                if (System.IO.File.Exists(oldDatabasePath))
                {
                    System.IO.File.Move(oldDatabasePath, info.FullName);
                    EventManager.Instance.LogEvent(new AppEvent()
                    {
                        Message = $"Moved old database to new path: '{info.DirectoryName}'",
                        SourceName = nameof(LoadingPageViewModel),
                    }, IsAlpha);
                }



                // Initialize instance
                DatabaseHandler.Instance = new(dbPath);

                // The handler reports by itself whether it opened the database; a false result
                // sets HasError and logs the full file path.
                if (DatabaseHandler.Instance.IsInitialized)
                {
                    EventManager.Instance.LogInfo(new AppInfoEvent()
                    {
                        Message = $"Database successfully initialized: {dbPath}",
                        SourceName = nameof(LoadingPageViewModel),
                    }, IsAlpha);
                }
                else
                {
                    HasError = true;
                    EventManager.Instance.LogError(new AppErrorEvent()
                    {
                        Message = $"Database failed to initialized at '{info.FullName}'",
                    });
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Busy is cleared after success and after a logged exception alike.
            SetBusy(false, Dispatcher);
        }

        /// <summary>
        /// Runs when the page has loaded and performs the one-time startup: logger setup,
        /// first-launch modals, database and Firebase handler, then the background Refresh.
        /// </summary>
        public void Pages_Loaded(object sender, EventArgs e)
        {
            // The stored log level is a number cast to the logging library's LogLevel enum.
            EventManager.Instance.ConfigureLogger(SettingsApp.Debugger_EnableFileLogging, SettingsApp.Debugger_FileLoggingPath, (TelmeNia.Logging.Enums.LogLevel)SettingsApp.Debugger_LogLevel);

            // A first launch ever queues the initial setup and welcome modals in that order; a
            // later first launch of a new version queues only the what's-new modal.
            if (VersionTracking.IsFirstLaunchEver)
            {
                AppData.ModalPopups.Push(typeof(InitialSetupModalPage));
                AppData.ModalPopups.Push(typeof(WelcomeModalPage));
            }
            else if (VersionTracking.IsFirstLaunchForCurrentVersion)
            {
                AppData.ModalPopups.Push(typeof(NewInThisVersionModalPage));
            }
            // The database is opened synchronously before Refresh starts. Refresh then runs on the
            // thread pool through Task.Run, which is why it sends UI changes through the
            // dispatcher.
            InitializeDatabase();

            FirebaseHandler.Instance = new();
            Task.Run(Refresh);
        }

        public void OnAppearing()
        {
            try
            {
                DispatchManager.Instance.Dispatch(() =>
                {
                    SetBusy(true);
                    IsReachable = false;
                }, false);
                base.OnAppearing();
                // Once the dispatch below has cleared IsStartUp, later appearances re-read the
                // settings and start a new background Refresh.
                if (!IsStartUp) //To allow the data to be refreshed
                {
                    LoadSettings();
                    Task.Run(Refresh);
                }
            }
            catch (Exception exc)
            {
                // A failure is logged, and the close button is exposed so the page can still be
                // left.
                EventManager.Instance.LogError(exc, false);
                ShowCloseButton = true;
            }
            // Always queued after the try block, clearing IsStartUp and the busy state set at the
            // start.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            }, false);
            // Marks the first start as done once the page has appeared.
            SettingsApp.General_IsFirstStart = false; //After first start
        }
        #endregion
    }
}
