/*
 * Keeps the customer-sync settings page for two accounting services: the sync switches and access
 * tokens are loaded from the settings database, and every later edit is written back. On a
 * "lexoffice" parameter, customers are pulled through LexOfficeClient, mapped to Customer3d
 * records and stored one by one, with progress shown in Progress. The generated property-change
 * handlers persist each edit unless IsLoading is set, so a load must raise IsLoading before it
 * assigns values. Long-running commands wrap their work in a paired IsBusyCounter increment and
 * decrement, run on the UI thread. Command parameters are target strings from the view; any target
 * not listed does nothing.
 */
using TelmeNia.API.LexOffice;
using TelmeNia.Core.Utilities;
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class SettingsCustomersViewModel : ViewModelBase
    {
        #region Variables
        /// <summary>
        /// Dialog service used for error, sync-result and token-entry dialogs; each call passes
        /// this view model as the dialog context.
        /// </summary>
        private readonly IDialogCoordinator _dialogCoordinator;
        #endregion

        #region Accessor
        /// <summary>
        /// True oder False, je nachdem ob ein Zugriffs-Token vorhanden ist, oder nicht
        /// </summary>
        [ObservableProperty] bool hasToken;

        /// <summary>
        /// Sync progress in percent, set only through OnProgressUpdateAction from the progress
        /// reporter created in SyncCustomersAction.
        /// </summary>
        [ObservableProperty] int progress;

        /// <summary>
        /// Gates the sync, get-token and add-token commands through their CanExecute checks.
        /// </summary>
        [ObservableProperty] bool enableLexOfficeSync = false;

        /// <summary>
        /// A non-empty value is also required before SyncCustomersCommand can run; changing it
        /// updates HasToken.
        /// </summary>
        [ObservableProperty] string lexOfficeToken = string.Empty;

        /// <summary>
        /// Persisted like the other switches, but not read by any command's CanExecute check here.
        /// </summary>
        [ObservableProperty] bool enableSevDeskSync = false;

        /// <summary>
        /// Persisted when changed; unlike LexOfficeToken, this token does not affect HasToken.
        /// </summary>
        [ObservableProperty] string sevDeskToken = string.Empty;

        /// <summary>
        /// Called by the generated setter after the value actually changes, so setting the same
        /// value again writes nothing.
        /// </summary>
        partial void OnEnableLexOfficeSyncChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.LexOffice_EnableSync, value, false);
            }
        }

        /// <summary>
        /// Persists the token only outside a load, but derives HasToken on every change, including
        /// during a load.
        /// </summary>
        partial void OnLexOfficeTokenChanged(string value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.LexOffice_AccessToken, value, false);
            }
            // Empty and null both count as no token; HasToken picks the Save or Add label in the
            // token dialog.
            HasToken = !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Same persistence rule as the other handlers: skipped while IsLoading is true.
        /// </summary>
        partial void OnEnableSevDeskSyncChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.SevDesk_EnableSync, value, false);
            }
        }

        /// <summary>
        /// Writes the token to the database outside a load; the value is kept as given, including
        /// null or empty.
        /// </summary>
        partial void OnSevDeskTokenChanged(string value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.SevDesk_AccessToken, value, false);
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Only stores the dialog coordinator; settings are not read until
        /// LoadDatabaseSettingsAction runs, usually through OnViewVisibleAsync.
        /// </summary>
        public SettingsCustomersViewModel(IDialogCoordinator instance) : base()
        {
            _dialogCoordinator = instance;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Lädt die Einstellungen aus der Datenbank. <br/>
        /// <see cref="LoadDatabaseSettingsCommand"/>
        /// </summary>
        public ICommand LoadDatabaseSettingsCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand, so a binding holds the
                // instance it got when it read the property.
                return new RelayCommand(async (p) =>
                {
                    await LoadDatabaseSettingsAction();
                }
                );
            }
        }
        /// <summary>
        /// Raises the busy counter, reads all sync settings in one dictionary call on a worker
        /// thread, then assigns them to the properties on the UI thread. The counter is lowered
        /// after the try block, so it is restored even when an exception is caught.
        /// </summary>
        private async Task LoadDatabaseSettingsAction()
        {
            try
            {
                // The counter is raised on the UI thread before any work starts, so bindings on
                // the busy state update at once.
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                }, false);
                // The database read runs on a thread-pool thread so the UI thread is not blocked
                // while the settings are fetched.
                await Task.Run(async () =>
                {
                    // Load database settings
                    Dictionary<ApplicationSettingsKey, object> settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync(new List<ApplicationSettingsKey>()
                    { 
                        ApplicationSettingsKey.LexOffice_EnableSync,
                        ApplicationSettingsKey.LexOffice_EnableSyncOnStartup,
                        ApplicationSettingsKey.LexOffice_AccessToken,

                        ApplicationSettingsKey.SevDesk_EnableSync,
                        ApplicationSettingsKey.SevDesk_AccessToken,
                    });
                    // The properties raise change notifications for bound controls, so they are
                    // assigned on the UI thread.
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // IsLoading stays true while the properties are assigned, so the
                            // changed handlers do not write loaded values back to the database. It
                            // is reset after the last assignment, or in the catch below when one
                            // throws.
                            IsLoading = true;
                            // The last argument is passed as the fallback for this key: false for
                            // the switches and null for the tokens.
                            EnableLexOfficeSync = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.LexOffice_EnableSync, false);
                            LexOfficeToken = DatabaseHandler.GetSettingsObject<string>(settings, ApplicationSettingsKey.LexOffice_AccessToken, null);

                            EnableSevDeskSync = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.SevDesk_EnableSync, false);
                            SevDeskToken = DatabaseHandler.GetSettingsObject<string>(settings, ApplicationSettingsKey.SevDesk_AccessToken, null);

                            IsLoading = false;
                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, nameof(SettingsCustomersViewModel));
                        }
                        catch (Exception exc)
                        {
                            IsLoading = false;
                            LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                            EventManager.Instance.LogError(exc);
                        }
                    });

                });
            }
            catch (Exception exc)
            {
                // Errors outside the UI-thread block reach this outer handler; besides being
                // logged, they are shown to the user in a dialog.
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await _dialogCoordinator.ShowMessageAsync(this,
                       Strings.DialogExceptionHeadline,
                       string.Format(Strings.DialogExceptionFormatedContent, exc.Message)
               );
            }
            // Balances the increment at the start; it runs after both the success path and the
            // caught-error path.
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            }, false);
        }

        /// <summary>
        /// Synchronisiert die Kunden der jeweiligen Schnittstelle mit der Datenbank. <br/>
        /// <see cref="SyncCustomersCommand"/>
        /// </summary>
        public ICommand SyncCustomersCommand
        {
            get
            {
                return new RelayCommand(async (p) =>
                {
                    await SyncCustomersAction(p);
                }, (p) => { return SyncCustomersCommand_CanExecute(); }
                );
            }
        }
        /// <summary>
        /// Sync needs the switch on, a non-empty token, and neither a sync nor other busy work in
        /// progress.
        /// </summary>
        private bool SyncCustomersCommand_CanExecute()
        {
            return EnableLexOfficeSync && !string.IsNullOrEmpty(LexOfficeToken) && !IsSyncing && !IsBusy;
        }
        /// <summary>
        /// Only the "lexoffice" target syncs; any other string, or a parameter that is not a
        /// string, just raises and lowers the busy counter. Errors inside the worker task are
        /// caught there and logged without a dialog.
        /// </summary>
        private async Task SyncCustomersAction(object parameter)
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                }, false);
                if (parameter is string target)
                {
                    // Progress<int> posts its callback to the synchronization context captured
                    // when it is constructed, so it is created here, before Task.Run.
                    var report = new Progress<int>((percent) =>
                    {
                        OnProgressUpdateAction(percent);
                    });
                    switch (target)
                    {
                        case "lexoffice":
                            await Task.Run(async () =>
                            {
                                try
                                {
                                    // The token is converted to a SecureString for the client; the
                                    // fetch and the mapping both run on a worker thread.
                                    LexOfficeClient client = new(TelmeNia.Core.Utilities.SecureStringHelper.ConvertToSecureString(LexOfficeToken));
                                    ObservableCollection<LexContact> customers = await client.GetContactsAsync();
                                    // A null contact list gives a null parsedCustomers; the count
                                    // below then becomes 0, the loop is skipped, and the dialog
                                    // reports 0 customers.
                                    List<Customer3d> parsedCustomers = customers?.Select(customer =>
                                    {
                                        // A contact with a Company becomes a company record named
                                        // after it; otherwise Name and LastName come from the
                                        // Person. Email, address and phone entries are grouped
                                        // lists that are flattened, and each item gets a fresh
                                        // Guid on every sync run.
                                        Customer3d main = new()
                                        {
                                            Id = customer.Id,
                                            Handler = LexOfficeClient.HandlerName,
                                            IsCompany = customer.Company != null,
                                            Name = customer.Company != null ? customer.Company.Name : customer.Person.FirstName,
                                            LastName = customer.Person != null ? customer.Person.LastName : string.Empty,
                                            EmailAddresses = customer.EmailAddresses?.SelectMany(emailList => emailList.Value.Select(email => new TelmeNia.Print3d.SQLite.CustomerAdditions.Email()
                                            {
                                                Id = Guid.NewGuid(),
                                                EmailAddress = email

                                            })).ToList(),
                                            Addresses= customer.Addresses?.SelectMany(addressList => addressList.Value.Select(address => new TelmeNia.Print3d.SQLite.CustomerAdditions.Address()
                                            {
                                                Id = Guid.NewGuid(),
                                                Street = address.Street,
                                                City = address.City,
                                                Zip = address.Zip,
                                                CountryCode = address.CountryCode,
                                                CustomerId = customer.Id,
                                                Supplement = address.Supplement
                                            })).ToList(),
                                            PhoneNumbers = customer.PhoneNumbers?.SelectMany(numberList => numberList.Value.Select(number => new TelmeNia.Print3d.SQLite.CustomerAdditions.PhoneNumber()
                                            {
                                                Id = Guid.NewGuid(),
                                                Phone= number

                                            })).ToList(),
                                        };
                                        
                                        return main;
                                    }).ToList();
                                    
                                    int count = parsedCustomers?.Count() ?? 0;
                                    // Starting at -1 lets the first computed value, 0, be
                                    // reported.
                                    int lastProgress = -1;
                                    for (int i = 0; i < count; i++)
                                    {
                                        Customer3d customer = parsedCustomers[i];
                                        await DatabaseHandler.Instance.SetCustomerWithChildrenAsync(customer);

                                        // The percentage uses the index before the current item is
                                        // counted, rounded to the nearest whole number. For 3
                                        // customers the values are 0, 33 and 67; for 4 they are 0,
                                        // 25, 50 and 75.
                                        int progress = Convert.ToInt32((((double)i / (double)count) * 100));
                                        // Only rising values are reported, so with many customers
                                        // each percentage reaches the UI once instead of once per
                                        // record.
                                        if (progress > lastProgress)
                                        {
                                            lastProgress = progress;
                                            report.Report(lastProgress);
                                        }
                                    }

                                    // The result dialog runs on the UI thread and shows how many
                                    // mapped customers were processed.
                                    await DispatchManager.UpdateUIThreadSaveAsync(async () =>
                                    {
                                        await _dialogCoordinator.ShowMessageAsync(this,
                                                                    Strings.DialogSyncCompletedHeadline,
                                                                    string.Format(Strings.DialogSyncCompletedFormatContent, Strings.Customers, count),
                                                                    MessageDialogStyle.Affirmative,
                                                                    new MetroDialogSettings()
                                                                    {
                                                                        AffirmativeButtonText = Strings.OK,
                                                                    });
                                    }, false);

                                }
                                catch (Exception exc)
                                {
                                    // Errors from the client, the mapping or the database writes
                                    // end the sync here; they are logged but no dialog is shown.
                                    LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                                    EventManager.Instance.LogError(exc);
                                }
                            });
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
            // Lowered after the try/catch, so the counter returns to its previous value even when
            // the sync fails.
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            }, false);
        }

        /// <summary>
        /// Öffnet die Seite zum Erstellen eines Zugriffs-Tokens für die jeweilige Schnittstelle. <br/>
        /// <see cref="GetAccessTokenCommand"/>
        /// </summary>
        public ICommand GetAccessTokenCommand
        {
            get
            {
                return new RelayCommand(async (p) =>
                {
                    await GetAccessTokenAction(p);
                }, (p) => { return GetAccessTokenCommand_CanExecute(); }
                );
            }
        }
        private bool GetAccessTokenCommand_CanExecute()
        {
            // Needs only the switch on and no busy or syncing state; no token is required, so a
            // token can be fetched or entered before one exists.
            return EnableLexOfficeSync && !IsSyncing && !IsBusy;
        }
        /// <summary>
        /// Opens the token settings page of the "lexoffice" service through
        /// ConfirmExternalUriHelper; other targets do nothing. The busy counter is not changed
        /// here.
        /// </summary>
        private async Task GetAccessTokenAction(object parameter)
        {
            try
            {
                if (parameter is string target)
                {
                    switch (target)
                    {
                        case "lexoffice":
                            await ConfirmExternalUriHelper.OpenExternalUriAsync("https://app.lexoffice.de/settings/#/public-api",
                                this,
                                _dialogCoordinator);
                            break;
                    }

                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Fragt den Zugriffs-Token für die jeweilige Schnittstelle ab. <br/>
        /// <see cref="AddAccessTokenCommand"/>
        /// </summary>
        public ICommand AddAccessTokenCommand
        {
            get
            {
                return new RelayCommand(async (p) =>
                {
                    await AddAccessTokenAction(p);
                }, (p) => { return GetAccessTokenCommand_CanExecute(); }
                );
            }
        }
        /// <summary>
        /// Uses the same CanExecute check as GetAccessTokenCommand. For "lexoffice" it shows a
        /// login dialog with the username hidden, filled with the current token.
        /// </summary>
        private async Task AddAccessTokenAction(object parameter)
        {
            try
            {
                if (parameter is string target)
                {
                    switch (target)
                    {
                        case "lexoffice":
                            {
                                LoginDialogData? result = await _dialogCoordinator.ShowLoginAsync(this,
                                    Strings.DialogAddAccessTokenHeadline,
                                    string.Format(Strings.DialogAddAccessTokenFormatContent, Strings.LexOffice),
                                    new LoginDialogSettings
                                    {
                                        ShouldHideUsername = true,
                                        AffirmativeButtonText = HasToken ? Strings.Save : Strings.Add,
                                        PasswordWatermark = $"{Strings.AccessToken}...",
                                        EnablePasswordPreview = true,
                                        InitialPassword = LexOfficeToken,
                                    });
                                // A null result means the dialog was cancelled, so the stored
                                // token stays as it was.
                                if (result is not null)
                                {
                                    // Assigning through the property runs OnLexOfficeTokenChanged,
                                    // which persists the new token and updates HasToken, so it is
                                    // done on the UI thread.
                                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                                    {
                                        LexOfficeToken = result.Password;
                                    }, false);
                                }
                                break;
                            }
                    }

                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Öffnet die Registrierungsseite der jeweiligen Schnittstelle. <br/>
        /// <see cref="CreateNewAccountCommand"/>
        /// </summary>
        public ICommand CreateNewAccountCommand
        {
            get
            {
                return new RelayCommand(async (p) =>
                {
                    await CreateNewAccountAction(p);
                });
            }
        }
        /// <summary>
        /// Maps "lexoffice" or "sevdesk" to a referral address from GlobalStaticConfiguration and
        /// opens it after confirmation; any other target leaves the address empty and nothing
        /// opens.
        /// </summary>
        private async Task CreateNewAccountAction(object parameter)
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                }, false);
                if (parameter is string target)
                {
                    string uri = string.Empty;
                    switch (target)
                    {
                        case "lexoffice":
                            uri = GlobalStaticConfiguration.LexOffice_RefUri;
                            break;
                        case "sevdesk":
                            uri = GlobalStaticConfiguration.SevDesk_RefUri;
                            break;
                    }

                    // Skips opening when the target matched no case.
                    if (!string.IsNullOrEmpty(uri))
                    {
                        await ConfirmExternalUriHelper.OpenExternalUriAsync(uri,
                            this,
                            _dialogCoordinator);
                    }
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
            // Runs after the try/catch, so the increment made at the start is always undone.
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            }, false);
        }

        #endregion

        #region Methods
        /// <summary>
        /// Progress callback target; it runs on the context captured by the Progress&lt;int&gt;
        /// instance.
        /// </summary>
        private void OnProgressUpdateAction(int progress)
        {
            Progress = progress;
        }
        #endregion

        #region Overrides

        /// <inheritdoc />
        public new async Task OnViewVisibleAsync()
        {
            // Declared with new, so it runs only when called through a SettingsCustomersViewModel
            // reference; a call through ViewModelBase reaches the base member. It reloads the
            // settings on a worker thread, then refreshes IsLicenseValid.
            await Task.Run(async () =>
            {
                await LoadDatabaseSettingsAction();
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    // Raises a change notification so bindings read IsLicenseValid again after the
                    // settings are reloaded.
                    OnPropertyChanged(nameof(IsLicenseValid));
                });
            });
        }

        /// <inheritdoc />
        public new void OnViewHide()
        {
            // nothing here.
        }
        #endregion
    }
}
