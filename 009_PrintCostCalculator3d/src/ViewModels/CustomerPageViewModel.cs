/*
 * Backs the customer list page. It loads customers from the database, imports contacts from the
 * LexOffice and SevDesk services as new customers, and deletes selected customers by flagging and
 * saving them. Sync flags and access tokens are copied from app settings in LoadSettings, which
 * runs in the constructor and again on each later appearance. Refresh is the central reload path:
 * it runs from RefreshCommand, from filter changes through FilterListView, from the data-changed
 * handler and from OnLoadedAsync when AppData.DataChanged is set. The import and delete commands
 * change Customers through DispatchManager, and every refresh command resets IsRefreshing there
 * too.
 */
using TelmeNia.API.LexOffice;
using TelmeNia.API.LexOffice.Enum;
using TelmeNia.API.SevDesk;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using Syncfusion.Maui.DataSource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels;

public partial class CustomerPageViewModel : AppViewModel, IQueryAttributable
{
    #region Properties

    #region Busy

    /// <summary>
    /// While this is true, RefreshCommand's CanExecute is false. The attribute makes the command
    /// re-query CanExecute each time this changes, so a second load cannot start until the running
    /// one clears the flag.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    bool isRefreshing;

    #endregion

    /// <summary>
    /// Starts as a filter tagged for customers. Replacing it, as ClearFilter and
    /// ApplyQueryAttributes do, fires OnFilterChanged.
    /// </summary>
    [ObservableProperty]
    FilterCustomer filter = new()
    {
        Identifier = FilterIdentifier.Customer
    };
    /// <summary>
    /// Generated hook that runs after Filter changes to a different value. It starts a background
    /// Refresh through FilterListView.
    /// </summary>
    partial void OnFilterChanged(FilterCustomer value) => FilterListView();

    #region LexOffice

    /// <summary>
    /// These sync flags mirror app settings and are set in LoadSettings. Changing the enable flag
    /// or the customer-sync flag makes RefreshCommand re-query CanExecute.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    bool lexOffice_EnableSync;

    [ObservableProperty]
    bool lexOffice_SyncOnStartup;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    bool lexOffice_SyncCustomers;

    #endregion

    #region SevDesk

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    bool sevDesk_EnableSync;

    [ObservableProperty]
    bool sevDesk_SyncOnStartup;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    bool sevDesk_SyncCustomers;

    #endregion

    [ObservableProperty]
    bool syncError;

    /// <summary>
    /// Filled from settings only when the stored token is non-empty. With no saved token it stays
    /// null, and RefreshLexOffice then imports nothing.
    /// </summary>
    [ObservableProperty]
    string lexOffice_AccessToken;

    /// <summary>
    /// Set the same way as the LexOffice token. A null value makes RefreshSevDesk skip the import.
    /// </summary>
    [ObservableProperty]
    string sevDesk_AccessToken;

    #endregion

    #region Constructor

    [ObservableProperty]
    FilterIdentifier filterIdentifier = FilterIdentifier.Customer;

    /// <summary>
    /// nameof yields only "Name", so the list sorts on the item property called Name. It starts
    /// descending, and ExecuteSort flips the direction on each call.
    /// </summary>
    [ObservableProperty]
    SortDescriptor defaultSortDescriptor = new()
    {
        Direction = ListSortDirection.Descending,
        PropertyName = nameof(TelmeNia.Print3d.SQLite.Material3d.Name),
    };

    public CustomerPageViewModel(IDispatcher dispatcher, IServiceProvider provider)
        : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
        LoadSettings();
        // The page's list keeps its selection in the list it is given, so the list is there from
        // the start; its Count shows or hides the toolbar's delete button.
        SelectedCustomerList = new ObservableCollection<object>();

        // OnDataChanged is built around Refresh, so a data-change signal reloads the customers
        // from the database.
        OnDataChanged = new (Refresh);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Copies settings into the observable properties. It is called from the constructor and again
    /// from OnAppearing after the first appearance, so settings changed on other pages are picked
    /// up when this page returns.
    /// </summary>
    void LoadSettings()
    {
        base.LoadSettings();
        // The following settings does not work while we are loading here, so skip the updates below
        IsLoading = true;
        ShowTitleInBar = SettingsApp.General_ShowTitlesInBar;

        LexOffice_EnableSync = SettingsApp.LexOffice_EnableSync;
        LexOffice_SyncOnStartup = SettingsApp.LexOffice_AutoSyncOnStartup;
        LexOffice_SyncCustomers = SettingsApp.LexOffice_SyncCustomers;
        if (!string.IsNullOrEmpty(SettingsApp.LexOffice_AccessToken))
        {
            LexOffice_AccessToken = SettingsApp.LexOffice_AccessToken;
        }

        // SevDesk
        SevDesk_EnableSync = SettingsApp.SevDesk_EnableSync;
        SevDesk_SyncOnStartup = SettingsApp.SevDesk_AutoSyncOnStartup;
        SevDesk_SyncCustomers = SettingsApp.SevDesk_SyncCustomers;
        if (!string.IsNullOrEmpty(SettingsApp.SevDesk_AccessToken))
        {
            SevDesk_AccessToken = SettingsApp.SevDesk_AccessToken;
        }

        IsDemoModeOn = SettingsApp.DemoMode_Enabled;
        RefreshOnAppearing = SettingsApp.General_RefreshOnPageAppearing;

        // Loading ends only after every property has been set.
        IsLoading = false;
    }


    /// <summary>
    /// Re-raises a change for the Customers property itself when items are added or removed. This
    /// lets bindings on the property react even though the collection instance stays the same.
    /// </summary>
    void Customers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged(nameof(Customers));
    }

    /// <summary>
    /// Asks for confirmation with the selection count, then flags each selected customer as deleted
    /// and saves it. Customers is then replaced by a new collection holding the rest. With no
    /// selection or a declined dialog nothing changes, and errors are logged.
    /// </summary>
    [RelayCommand]
    async Task DeleteSelection()
    {
        try
        {
            await SetBusyAsync();
            if (SelectedCustomerList != null && SelectedCustomerList.Count > 0)
            {
                if (await ShellNavigator.Instance.DisplayAlertAsync(
                    Strings.DialogDeleteItemsHeadline,
                    string.Format(Strings.DialogDeleteItemsFormatedContent, SelectedCustomerList.Count.ToString()),
                    Strings.Delete,
                    Strings.Close)
                    )
                {
                    // Works on a copy of Customers so the bound collection is not altered while
                    // the loop awaits database saves. The copy is swapped in whole afterwards.
                    List<Customer3d> customers = [.. Customers];
                    // Snapshot of the selection, because SelectedCustomerList is cleared later on
                    // the dispatcher. Selected entries that are not Customer3d are skipped by the
                    // loop.
                    IList items = new ArrayList(SelectedCustomerList);
                    // Each removed customer is flagged deleted and saved, as DeleteItem does.
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i] is Customer3d customer)
                        {
                            customers.Remove(customer);
                            customer.IsDeleted = true;
                            await DatabaseHandler.Instance.SetCustomerAsync(customer);
                        }
                    }
                    // On the dispatcher, the selection is emptied first and then Customers is
                    // replaced by a fresh collection. For example, deleting 3 of 10 customers
                    // leaves a new collection of 7.
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        SelectedCustomerList.Clear();
                        OnPropertyChanged(nameof(SelectedCustomerList));
                        ObservableCollection<Customer3d> list = [];
                        foreach (Customer3d item in customers)
                        {
                            list.Add(item);
                        }
                        Customers = list;
                    });

                }
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        // Runs after the catch, so the busy state is cleared whether the deletion succeeded, was
        // declined or failed.
        await SetBusyAsync(false);
    }

    /// <summary>
    /// Shared CanExecute of all three refresh commands: each is available only while no refresh is
    /// running.
    /// </summary>
    bool RefreshCommand_CanExcecute()
    {
        return !IsRefreshing;
    }

    /// <summary>
    /// Reloads the customers from the database. It is used by the refresh command, filter changes,
    /// the data-change signal and OnLoadedAsync.
    /// </summary>
    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    async Task Refresh()
    {
        try
        {
            await SetBusyAsync();
            await LoadCustomersFromDatabase();
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        // Busy and IsRefreshing are reset on the dispatcher after the try/catch. A failed load
        // therefore still ends the refresh indicator and re-enables the command.
        await Dispatch.DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        });
    }

    /// <summary>
    /// Imports LexOffice contacts that are not yet in Customers and reports how many were added.
    /// Without an access token nothing is imported and no dialog is shown.
    /// </summary>
    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    async Task RefreshLexOffice()
    {
        try
        {
            await SetBusyAsync();
            if (LexOffice_AccessToken != null)
            {
                // A new client is created on each run with the current token.
                LexOfficeClient client = new(LexOffice_AccessToken);
                List<LexContact> lexContacts = await client.GetContactsAsync(LexContactType.All, 0, 25, -1, 0);
                int addedCount = 0;
                foreach (LexContact contact in lexContacts)
                {
                    // LexOffice customers keep the contact's id as their own Id, so matching on Id
                    // finds contacts imported earlier.
                    Customer3d existingCustomer = Customers?.FirstOrDefault(c => c?.Id == contact?.Id);
                    if (existingCustomer == null)
                    {
                        
                        try
                        {
                            // For a company contact, Name is the company name and LastName is
                            // empty. For a person, Name is the first name (empty if missing),
                            // LastName is the last name and IsCompany is false. E-mails, addresses
                            // and phone numbers are converted from the contact's dictionaries.
                            Customer3d customer = new()
                            {
                                Id = contact.Id,
                                Handler = LexOfficeClient.HandlerName,
                                IsCompany = contact.Company != null,
                                Name = contact.Company != null ? contact.Company.Name : contact?.Person?.FirstName ?? string.Empty,
                                LastName = contact?.Person != null ? contact.Person.LastName : string.Empty,
                                EmailAddresses = AppConverters.DictionaryToEmailList(contact?.EmailAddresses),
                                Addresses = AppConverters.DictionaryToAddressList(contact?.Addresses),
                                PhoneNumbers = AppConverters.DictionaryToPhoneList(contact?.PhoneNumbers),
                            };
                            // The VAT registration id is taken only for companies; persons keep
                            // the default value.
                            if (customer.IsCompany)
                            {
                                customer.VAT = contact?.Company?.VatRegistrationId ?? string.Empty;
                            }

                            // The add runs on the dispatcher because Customers is bound to the
                            // page's list.
                            await DispatchManager.Instance.DispatchAsync(() =>
                            {
                                Customers?.Add(customer);
                            });
                        }
                        catch (Exception exc)
                        {
                            Debug.WriteLine(exc.Message);
                        }
                        addedCount++;
                    }
                }
                // With, say, 2 new contacts the dialog reports 2. With none it reports that the
                // LexOffice data is up to date.
                if (addedCount > 0)
                {
                    await ShellNavigator.Instance.DisplayAlertAsync(
                Strings.DialogXCustomersHaveBeenAddedHeadline,
                string.Format(Strings.DialogXCustomersHaveBeenAddedFormatedContent, addedCount),
                Strings.Close
                );
                }
                else
                {
                    await ShellNavigator.Instance.DisplayAlertAsync(
                    Strings.DialogSyncUpToDateHeadline,
                    string.Format(Strings.DialogSyncUpToDateFormatedContent, LexOfficeClient.HandlerName),
                    Strings.Close);
                }
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await Dispatch.DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        });
    }

    /// <summary>
    /// Follows the same flow as RefreshLexOffice for SevDesk contacts of the customer type,
    /// requested with their addresses included.
    /// </summary>
    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    async Task RefreshSevDesk()
    {
        try
        {
            await SetBusyAsync();
            if (SevDesk_AccessToken != null)
            {
                // The token is converted to a SecureString and set on the shared SevDesk client on
                // each run.
                SevDeskClient.Instance.SetAccessToken(SecureStringHelper.ConvertToSecureString(SevDesk_AccessToken));
                List<SevDeskContact> lexContacts = await SevDeskClient.Instance.GetContactsAsync(SevDeskContactsType.Customer, ["addresses"], 0, 100, 20);
                int addedCount = 0;
                foreach (SevDeskContact contact in lexContacts)
                {
                    // Each contact is matched by its SevDesk id against the loaded customers, so a second
                    // import skips contacts already present.
                    Customer3d existingCustomer = Customers?.FirstOrDefault(c => c.CustomerId == contact.Id);
                    if (existingCustomer == null)
                    {

                        try
                        {
                            // SevDesk customers get a new Guid as Id and keep the SevDesk id in
                            // CustomerId, which is the value the check above compares. A contact
                            // with a non-empty Name counts as a company. Otherwise Name comes from
                            // Surename and LastName from Familyname.
                            Customer3d customer = new()
                            {
                                Id = Guid.NewGuid(),
                                CustomerId = contact.Id,
                                Handler = SevDeskClient.HandlerName,
                                IsCompany = !string.IsNullOrEmpty(contact.Name),
                                Name = !string.IsNullOrEmpty(contact.Name) ? contact.Name : contact.Surename ?? string.Empty,
                                LastName = string.IsNullOrEmpty(contact.Name) ? contact.Familyname : string.Empty,
                                Addresses = AppConverters.ToAddressList(contact.Addresses),
                            };
                            if (customer.IsCompany)
                            {
                                customer.VAT = contact.VatNumber ?? string.Empty;
                            }

                            await DispatchManager.Instance.DispatchAsync(() =>
                            {
                                Customers?.Add(customer);
                            });
                        }
                        catch (Exception exc)
                        {
                            Debug.WriteLine(exc.Message);
                        }
                        addedCount++;
                    }
                }
                // Uses the same reporting as the LexOffice import, but with the SevDesk handler
                // name in the up-to-date message.
                if (addedCount > 0)
                {
                    await ShellNavigator.Instance.DisplayAlertAsync(
                Strings.DialogXCustomersHaveBeenAddedHeadline,
                string.Format(Strings.DialogXCustomersHaveBeenAddedFormatedContent, addedCount),
                Strings.Close
                );
                }
                else
                {
                    await ShellNavigator.Instance.DisplayAlertAsync(
                    Strings.DialogSyncUpToDateHeadline,
                    string.Format(Strings.DialogSyncUpToDateFormatedContent, SevDeskClient.HandlerName),
                    Strings.Close);
                }
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await Dispatch.DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        });
    }

    /// <summary>
    /// Replaces Filter with a new inactive customer filter on the dispatcher. The assignment fires
    /// OnFilterChanged, which reloads the list.
    /// </summary>
    [RelayCommand]
    void ClearFilter()
    {
        try
        {
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy();
                Filter = new()
                {
                    Identifier = FilterIdentifier.Customer,
                    IsActive = false,
                };
            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        SetBusy(false);
    }

    /// <summary>
    /// Toggles the sort direction by reading the current one first. From the default Descending,
    /// IsAcending is false, so the new descriptor is Ascending. A null descriptor also yields
    /// Ascending.
    /// </summary>
    [RelayCommand]
    void ExecuteSort()
    {
        try
        {
            SetBusy();
            bool IsAcending = false;
            if (DefaultSortDescriptor is not null)
            {
                IsAcending = DefaultSortDescriptor.Direction == ListSortDirection.Ascending;
            }
            // A new descriptor object is assigned rather than changing Direction in place, so the
            // DefaultSortDescriptor property raises its change notification.
            DispatchManager.Instance.Dispatch(() =>
            {
                DefaultSortDescriptor = new()
                {
                    PropertyName = nameof(TelmeNia.Print3d.SQLite.Material3d.Name),
                    Direction = IsAcending
                    ? ListSortDirection.Descending
                    : ListSortDirection.Ascending
                };
            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        SetBusy(false);
    }

    /// <summary>
    /// Opens the LexOffice synchronization settings page by its route.
    /// </summary>
    [RelayCommand]
    Task<bool> SetupLexOfficeAction() => ShellNavigator.Instance.GoToAsync("SettingsSynchronizationLexOfficePage");

    #endregion

    #region Functions

    /// <summary>
    /// Starts Refresh in the background without awaiting it, so the filter setter returns at once.
    /// </summary>
    void FilterListView()
    {
        if (Filter is not null)
        {
            _ = Task.Run(Refresh);
        }
    }
    #endregion

    #region Overrides

    /// <summary>
    /// Reads Shell navigation parameters. A FilterCustomer under "filter-customers" replaces the
    /// filter, which also triggers a reload through OnFilterChanged. A Customer3d under "customer"
    /// becomes the selected customer, and values of other types are ignored.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("filter-customers", out object filter))
        {
            if (filter is FilterCustomer filterObject)
            {
                Filter = filterObject;
                OnPropertyChanged(nameof(Filter));
            }
        }

        if (query.TryGetValue("customer", out object customer))
        {
            if (customer is Customer3d selectedCustomer)
            {
                SelectedCustomer = selectedCustomer;
                OnPropertyChanged(nameof(SelectedCustomer));
            }
        }
    }

    /// <summary>
    /// Handler for the page's Loaded event. It runs the load logic in the background so the event
    /// returns at once.
    /// </summary>
    public void Pages_Loaded(object sender, EventArgs e)
    {
        _ = Task.Run(OnLoadedAsync);
    }

    /// <summary>
    /// Reloads only when AppData.DataChanged signals that data changed. The flag is cleared and
    /// LastRefresh stamped only after the awaited reload finishes, so later loads skip the reload
    /// until data changes again.
    /// </summary>
    async Task OnLoadedAsync()
    {
        await SetBusyAsync();
        if (AppData.DataChanged)
        {
            await Task.Run(Refresh);
            AppData.DataChanged = false;
            AppData.LastRefresh = DateTime.Now;
        }
        await base.OnLoadedAsync();
        await SetBusyAsync(false);
    }

    /// <summary>
    /// On the first appearance only the base work runs, since the constructor has already loaded
    /// the settings. Later appearances reload the settings and run OnLoadedAsync in the background.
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
                _ = Task.Run(OnLoadedAsync);
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        // IsStartUp is cleared on the dispatcher after the first call, so every later appearance
        // takes the reload path.
        DispatchManager.Instance.Dispatch(() =>
        {
            IsStartUp = false;
            SetBusy(false);
        });
    }

    #endregion
}
