/*
 * Backs a modal page that either creates a new customer or edits one passed in through Shell
 * navigation under the "customer" query key. Assigning Customer sets IsEdit and copies the
 * customer's data into flat bindable form properties. Save writes those properties back, either
 * into the existing customer or into a new Customer3d that uses the Id generated with this view
 * model. It then persists the customer, sets AppData.DataChanged and navigates back, handing the
 * customer to the previous page under the same key. Settings are read in LoadSettings with
 * IsLoading set, so setting-change hooks do not write them back while loading.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.Settings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using TelmeNia.Maui;
using TelmeNia.Print3d.SQLite;
using Email = TelmeNia.Print3d.SQLite.Email;
using TelmeNia.Shared.Core.Dispatch;
using PrintCostCalculator3d.Models.Singleton;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Resources.Localization;
using System.Diagnostics.CodeAnalysis;
using TelmeNia.Shared.Core.NavigationManager;
using PrintCostCalculator3d.Models.EventLogger;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class NewCustomerModalPageViewModel : AppViewModel, IQueryAttributable
    {
        /// <summary>
        /// While IsLoading is true, the new value is not stored, so reading settings into this
        /// property cannot trigger a save. Otherwise the value goes into
        /// SettingsApp.Material_ShowAdditionalAttributes and is saved immediately.
        /// </summary>
        partial void OnShowAdditionalAttributesChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Material_ShowAdditionalAttributes = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting<bool>((setting) => SettingsApp.Material_ShowAdditionalAttributes);
            }
        }

        /// <summary>
        /// True whenever Customer is non-null. Save uses it to choose between updating the existing
        /// customer in place and building a new one.
        /// </summary>
        [ObservableProperty]
        [property: SuppressMessage("CommunityToolkit.Mvvm.SourceGenerators.ObservablePropertyGenerator", "MVVMTK0036")]
        bool isEdit;

        /// <summary>
        /// Filled from SettingsApp.Calculator_ConfirmPageLeaving each time LoadSettings runs.
        /// </summary>
        [ObservableProperty]
        bool askOnLeaving = true;

        [ObservableProperty]
        [property: SuppressMessage("CommunityToolkit.Mvvm.SourceGenerators.ObservablePropertyGenerator", "MVVMTK0036")]
        bool showAdditionalAttributes = true;

        /// <summary>
        /// A non-null customer turns on edit mode and fills the form from it. Assigning null only
        /// clears IsEdit; the form fields keep their current values.
        /// </summary>
        partial void OnCustomerChanged(Customer3d? value)
        {
            IsEdit = value != null;
            if (IsEdit)
                LoadItemForEdit();
        }

        [ObservableProperty]
        public partial Customer3d? Customer { get; set; }

        /// <summary>
        /// A fresh Guid is created per view model instance, and Save uses it as the Id of a newly
        /// created customer. In edit mode LoadItemForEdit overwrites it with the edited customer's
        /// Id.
        /// </summary>
        [ObservableProperty]
        public partial Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// The first entry is the default for both the customer and the contact person salutation
        /// pickers, as set in LoadSettings.
        /// </summary>
        [ObservableProperty]
        [property: SuppressMessage("CommunityToolkit.Mvvm.SourceGenerators.ObservablePropertyGenerator", "MVVMTK0036")]
        List<string> salutations = new()
        {
            { Strings.SalutationMrs },
            { Strings.SalutationMr },
            { Strings.SalutationVarious },
        };

        /// <summary>
        /// Name is the only field Save requires, so each change re-evaluates whether SaveCommand
        /// can run.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial string Name { get; set; } = string.Empty;

        [ObservableProperty]
        public partial string Salutation { get; set; } = string.Empty;

        [ObservableProperty]
        public partial string LastName { get; set; } = string.Empty;

        [ObservableProperty]
        public partial string VAT { get; set; } = string.Empty;

        [ObservableProperty]
        public partial bool IsCompany { get; set; }

        [ObservableProperty]
        public partial bool AddContactPerson { get; set; }

        [ObservableProperty]
        public partial bool AddEmail { get; set; }

        [ObservableProperty]
        public partial string Email { get; set; } = string.Empty;

        [ObservableProperty]
        public partial bool AddPhoneNumber { get; set; }

        [ObservableProperty]
        public partial string PhoneNumber { get; set; } = string.Empty;

        [ObservableProperty]
        public partial string Supplement { get; set; } = string.Empty;

        [ObservableProperty]
        public partial string Street { get; set; } = string.Empty;

        [ObservableProperty]
        public partial string ZipCode { get; set; } = string.Empty;

        [ObservableProperty]
        public partial string City { get; set; } = string.Empty;

        [ObservableProperty]
        public partial string CountryCode { get; set; } = string.Empty;

        /// <summary>
        /// Assigning the upper-cased value re-enters the generated setter, which raises this hook
        /// again only if the value actually changed. For example, "de" becomes "DE" and triggers
        /// one more call, where "DE" upper-cased is unchanged, so the recursion stops there.
        /// </summary>
        partial void OnCountryCodeChanged(string value)
        {
            CountryCode = value.ToUpper();
        }

        [ObservableProperty]
        public partial string ContactPersonSalutation { get; set; } = string.Empty;

        [ObservableProperty]
        public partial string ContactPersonName { get; set; } = string.Empty;

        [ObservableProperty]
        public partial string ContactPersonLastName { get; set; } = string.Empty;

        [ObservableProperty]
        public partial string ContactPersonEmail { get; set; } = string.Empty;

        [ObservableProperty]
        public partial string ContactPersonPhoneNumber { get; set; } = string.Empty;

        [ObservableProperty]
        public partial IList? SelectedAttributeList { get; set; } = new ArrayList();


        /// <summary>
        /// Only a "customer" entry holding a Customer3d is used; any other value is ignored and the
        /// page stays in new-customer mode. Setting Customer runs OnCustomerChanged, which loads
        /// the form.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("customer", out object? value))
            {
                if(value is Customer3d customer)
                {
                    Customer = customer;
                    OnPropertyChanged(nameof(Customer));
                }
            }
        }

        /// <summary>
        /// The constructor ends by loading settings, so the defaults and flags are ready before the
        /// page binds.
        /// </summary>
        public NewCustomerModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            LoadSettings();
        }

        /// <summary>
        /// Runs the base settings load, then fills this page's defaults with IsLoading set. Each
        /// call resets both salutations to the first entry, including the later calls from
        /// OnAppearing.
        /// </summary>
        void LoadSettings()
        {
            base.LoadSettings();
            IsLoading = true;
            Salutation = Salutations.First();
            ContactPersonSalutation = Salutations.First();
            IsDemoModeOn = SettingsApp.DemoMode_Enabled;
            ShowWikiUris = SettingsApp.General_ShowWikiUris;
            ShowTitleInBar = SettingsApp.General_ShowTitlesInBar;
            AskOnLeaving = SettingsApp.Calculator_ConfirmPageLeaving;
            IsLoading = false;
        }

        /// <summary>
        /// Re-raises a change notification for the whole Customers property, so bindings re-read it
        /// when its contents change.
        /// </summary>
        private void Customers_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Customers));
        }

        #region Commands
        /// <summary>
        /// The busy flag and IsRefreshing are cleared after the try/catch, so they are reset even
        /// when loading from the database throws and the error is only logged.
        /// </summary>
        [RelayCommand]
        async Task Refresh()
        {
            try
            {
                await SetBusyAsync(dispatcher: Dispatcher);
                await LoadCustomersFromDatabase();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false, null);
            }

            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        /// <summary>
        /// With a null Name the comparison is false, so both null and empty names disable saving. A
        /// name of only spaces still enables it.
        /// </summary>
        private bool SaveCommand_CanExcecute() => Name?.Length > 0;

        /// <summary>
        /// The form is copied into the model inside DispatchAsync, so assigning Customer and adding
        /// to Customers raise their notifications on the dispatcher.
        /// </summary>
        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        async Task Save()
        {
            try
            {
                await SetBusyAsync(dispatcher: Dispatcher);

                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // The edit path mutates the existing object. Phone, email and address lists
                    // are each replaced by a one-entry list, whatever AddPhoneNumber or AddEmail
                    // say, so entries beyond the first are dropped.
                    if(IsEdit && Customer is not null)
                    {
                        Customer.IsCompany = IsCompany;
                        Customer.Salutation = Salutation;
                        Customer.VAT = VAT;
                        Customer.Name = Name;
                        Customer.LastName = LastName;
                        Customer.PhoneNumbers = [
                            new PhoneNumber()
                            {
                                Phone = PhoneNumber,
                            }
                        ];
                        Customer.EmailAddresses = [
                            new Email()
                            {
                                EmailAddress = Email,
                            }
                        ];
                        // A contact person object is written only when AddContactPerson is on.
                        Customer.ContactPerson = AddContactPerson ? new()
                        {
                            Salutation = ContactPersonSalutation,
                            FirstName = ContactPersonName,
                            LastName = ContactPersonLastName,
                            Email = ContactPersonEmail,
                            PhoneNumber = ContactPersonPhoneNumber,
                        } : null;
                        Customer.Addresses = [
                            new Address()
                            {
                                Street = Street,
                                Zip = ZipCode,
                                City = City,
                                CountryCode = CountryCode,
                                Supplement = Supplement,
                            }
                        ];
                    }
                    else
                    {
                        // Assigning the new object runs OnCustomerChanged, which sets IsEdit to
                        // true and copies the just-built values back into the form via
                        // LoadItemForEdit. A second Save on the same page therefore takes the edit
                        // path.
                        Customer = new()
                        {
                            Id = this.Id,
                            IsCompany = IsCompany,
                            Salutation = Salutation,
                            VAT = VAT,
                            Name = Name,
                            LastName = LastName,
                            PhoneNumbers = [
                                new PhoneNumber()
                                {
                                    Phone = PhoneNumber,
                                }
                            ],
                            EmailAddresses = [
                                new Email()
                                {
                                    EmailAddress = Email,
                                }
                            ],
                            ContactPerson = AddContactPerson ? new()
                            {
                                Salutation = ContactPersonSalutation,
                                FirstName = ContactPersonName,
                                LastName = ContactPersonLastName,
                                Email = ContactPersonEmail,
                                PhoneNumber = ContactPersonPhoneNumber,
                            } : null,
                            Addresses = [
                                new Address()
                                {
                                    Street = Street,
                                    Zip = ZipCode,
                                    City = City,
                                    CountryCode = CountryCode.ToUpper(),
                                    Supplement = Supplement,
                                }
                            ],
                        };
                        // The new customer is added to the in-memory list only when Customers is
                        // non-null; the database write below happens either way.
                        Customers?.Add(Customer);
                    }
                });
                // Persistence and navigation run after the dispatched copy completes, so they see
                // the final Customer. Marking DataChanged tells pages that check it in
                // OnLoadedAsync to reload.
                await DatabaseHandler.Instance.SetCustomerWithChildrenAsync(customer: Customer);
                AppData.DataChanged = true;
                await ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>()
                {
                    { "customer", Customer },
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false, null);
            }
            // Busy is cleared on both success and failure. On an exception, the page does not
            // navigate back and stays open with its input intact.
            await SetBusyAsync(false, dispatcher: Dispatcher);
        }

        /// <summary>
        /// Only the first phone number, email and address are shown. The Add flags come from
        /// whether each list has entries. Any exception, such as a null list, is logged and leaves
        /// the fields filled only up to that point.
        /// </summary>
        private void LoadItemForEdit()
        {
            try
            {
                if (Customer is not null)
                {
                    Id = Customer.Id;
                    IsCompany = Customer.IsCompany;
                    Salutation = Customer.Salutation;
                    VAT = Customer.VAT;
                    Name = Customer.Name;
                    LastName = Customer.LastName;

                    AddPhoneNumber = Customer.PhoneNumbers.Count > 0;
                    if (AddPhoneNumber)
                        PhoneNumber = Customer.PhoneNumbers[0].Phone;

                    AddEmail = Customer.EmailAddresses.Count > 0;
                    if (AddEmail)
                        Email = Customer.EmailAddresses[0].EmailAddress;

                    AddContactPerson = Customer.ContactPerson is not null;
                    if (AddContactPerson && Customer.ContactPerson is not null)
                    {
                        ContactPersonSalutation = Customer.ContactPerson.Salutation;
                        ContactPersonName = Customer.ContactPerson.FirstName;
                        ContactPersonLastName = Customer.ContactPerson.LastName;
                        ContactPersonPhoneNumber = Customer.ContactPerson.PhoneNumber;
                        ContactPersonEmail = Customer.ContactPerson.Email;
                    }

                    // Without an address, the address fields keep whatever values they already
                    // had.
                    if (Customer.Addresses.Count > 0)
                    {
                        Address addr = Customer.Addresses[0];
                        Street = addr.Street;
                        ZipCode = addr.Zip;
                        City = addr.City;
                        CountryCode = addr.CountryCode;
                        Supplement = addr.Supplement;
                    }
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false, null);
            }
        }
        #endregion

        #region Page

        /// <summary>
        /// Starts OnLoadedAsync on the thread pool without awaiting it; its errors are caught and
        /// logged inside.
        /// </summary>
        public void Pages_Loaded(object sender, EventArgs e) => Task.Run(OnLoadedAsync);

        async Task OnLoadedAsync()
        {
            try
            {
                // Check if it is neccesary to reload the data
                if (AppData.DataChanged)
                {
                    // The reload runs only while DataChanged is set. Afterwards LastRefresh is
                    // stamped and the flag is cleared, so the next load skips it until something
                    // marks the data changed again.
                    await Task.Run(Refresh);
                    AppData.LastRefresh = DateTime.Now;
                    AppData.DataChanged = false;
                }
                await base.OnLoadedAsync();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, true, null);
            }
        }

        #endregion

        #region Events

        
        /// <summary>
        /// The first appearance only clears IsStartUp. Later appearances reload settings and start
        /// OnLoadedAsync in the background without awaiting it.
        /// </summary>
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(dispatcher: Dispatcher);
                if (!IsStartUp)
                {
                    LoadSettings();
                    Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false, null);
            }
            // Runs after the try/catch, so IsStartUp and busy are cleared even if the steps above
            // threw. This can happen before the background reload has finished.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }


        #endregion
    }
}
