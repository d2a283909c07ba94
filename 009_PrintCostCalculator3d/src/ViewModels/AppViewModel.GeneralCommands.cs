/*
 * Provides the app-wide commands that the shared view model exposes to its pages: signing out of
 * Firebase, resetting settings and regenerating the settings pass phrase, opening selection and
 * list pages for printers, customers, materials, worksteps, files and items, and reloading four
 * entity lists from the database handler. Every method carries [RelayCommand], so the toolkit's
 * source generator turns each into a bindable command property. Changes to settings and bound
 * properties run inside DispatchManager calls, while database reads are awaited outside those
 * dispatched blocks. ResetSettings calls GeneratePassPhrase after loading defaults, so the new
 * pass phrase is built from the reset settings. The four Load methods share one pattern: a
 * per-list flag blocks re-entry, IsLoadingDataCounter counts running loads, results go both to
 * AppData and to the bound collection, and the flags are undone at the end.
 */
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.EventLogger;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.Input;
using Firebase.Auth;
using PrintCostCalculator3d.Models.Documentation;
using PrintCostCalculator3d.Models.Encryption;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System.Linq;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class AppViewModel : BaseViewModel, IQueryAttributable
    {
        #region Commands

        #region Firebase
        [RelayCommand]
        protected async Task LogoutFirebase()
        {
            try
            {
                // When no user is logged in, the command does nothing and does not navigate.
                if (IsLoggedIn)
                {
                    // The Firebase session is ended before the stored settings are changed. The
                    // settings block below then runs on the dispatcher, because it also resets the
                    // bound CurrentUser and IsLoggedIn.
                    FirebaseHandler.Instance.Logout();
                    await DispatchManager.Instance.DispatchAsync(async () =>
                    {
                        // Credentials are kept only when the user chose to save the login.
                        // Otherwise both fields are blanked before saving, so they are not written
                        // to the encrypted settings.
                        if (!SettingsApp.Firebase_SaveLogin)
                        {
                            SettingsApp.Firebase_Password = string.Empty;
                            SettingsApp.Firebase_Username = string.Empty;
                        }
                        // Turning off both Enable and AutoLogin keeps the next start from signing
                        // in again on its own. The timestamp records that the settings changed.
                        SettingsApp.Firebase_Enable = false;
                        SettingsApp.Firebase_AutoLogin = false;
                        SettingsApp.App_LastSettingsChange = DateTime.Now;
                        // The settings are saved with the current pass phrase and encryption
                        // password. This happens before CurrentUser is cleared, but nothing in
                        // this call reads CurrentUser.
                        await SettingsApp.SaveSettingsEncryptedAsync(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password);
                        CurrentUser = null;
                        IsLoggedIn = false;
                    });
                    // Navigation waits for the awaited dispatch, so the auth page opens only after
                    // the settings are saved and the login state is cleared.
                    await GoToAuthPage();
                }
            }
            catch (Exception exc)
            {
                // Any failure in logout, saving or navigation is logged, not rethrown, so the
                // command never faults its caller.
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region General
        [RelayCommand]
        protected async Task ResetSettings()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // The reset runs only if the user confirms in the dialog. Cancelling leaves the
                // settings untouched but still clears the busy state below.
                if (await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogDeleteAllSettingsHeadline, Strings.DialogDeleteAllSettingsContent, Strings.Delete, Strings.Cancel))
                {
                    // After the defaults are loaded, a fresh pass phrase is generated and saved.
                    // GeneratePassPhrase sets and clears the busy state itself.
                    SettingsApp.LoadDefaultSettings();
                    await GeneratePassPhrase();
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // This sits outside the try block, so the busy state is cleared whether the dialog was
            // declined, the reset succeeded or an exception was logged.
            await SetBusyAsync(false, Dispatcher);
        }

        [RelayCommand]
        protected async Task GeneratePassPhrase()
        {
            string key;
            try
            {
                await SetBusyAsync(true, Dispatcher);

                // The current pass phrase is captured before key is replaced.
                string? encryptionKey = PassPhrase;

                // A new random Base64 key is created each time. It is stored as-is only when
                // neither branch below encrypts it.
                key = EncryptionManager.GenerateBase64Key();

                // The first branch applies only to a signed-in user who is not anonymous. An
                // anonymous user or a null CurrentUser falls through to the stored-password
                // branch.
                if (CurrentUser is not null
                    && CurrentUser.User?.IsAnonymous is false)
                {
                    // A null hash leaves Encryption_Password and key unchanged, so the plain
                    // generated key is saved.
                    string? hashedPasswordString = GetHashedPasswordFromUser(CurrentUser, EncryptionHashManager.Hash());
                    if (hashedPasswordString is not null)
                    {
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            // The hash is stored in settings on the dispatcher because SettingsApp
                            // is shared with the UI. The same string then supplies the salt for
                            // encrypting the key.
                            SettingsApp.Encryption_Password = hashedPasswordString;
                        });

                        // The key is replaced by its encrypted Base64 form, with the salt taken
                        // from the hex hash string.
                        key = EncryptionManager.EncryptStringToBase64String(key, EncryptionManager.GetSaltFromHexString(hashedPasswordString), 256);

                    }
                }
                else if (!string.IsNullOrEmpty(SettingsApp.Encryption_Password))
                {
                    EncryptionManager.DecryptStringFromBase64String(encryptionKey, EncryptionManager.GetSaltFromHexString(SettingsApp.Encryption_Password));
                    // Without a signed-in account, the new key is encrypted with a salt derived
                    // from the previously stored encryption password.
                    key = EncryptionManager.EncryptStringToBase64String(key, EncryptionManager.GetSaltFromHexString(SettingsApp.Encryption_Password));
                }
                // An empty key is never saved. In the normal path the key comes from
                // GenerateBase64Key, so this check passes.
                if (!string.IsNullOrEmpty(key))
                {
                    await DispatchManager.Instance.DispatchAsync(async () =>
                    {
                        // The bound PassPhrase and the saved settings both take the new key, and
                        // the settings are encrypted with it from now on.
                        PassPhrase = key;

                        await SettingsApp.SaveSettingsEncryptedAsync(key, SettingsApp.Encryption_Password);
                    });
                }

            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Like ResetSettings, the busy state is cleared outside the try block, so it is reset
            // even when a step throws.
            await SetBusyAsync(false, Dispatcher);
        }
        #endregion

        #region Printer

        [RelayCommand]
        protected void ClearPrinter()
        {
            try
            {
                // The property is only assigned when a printer is selected, so nothing is written
                // when it is already null.
                if (SelectedPrinter is not null)
                {
                    SelectedPrinter = null;
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }

        [RelayCommand]
        protected Task<bool> SelectPrinter()
        {
            // This opens the printer picker on top of the current page and returns the navigator's
            // result. The picked printer comes back through the class's own query handling.
            return ShellNavigator.Instance.GoToAsync($"SelectPrinterModalPage");
        }

        [RelayCommand]
        protected Task<bool> ShowAllPrinters()
        {
            // GoToRootAsync is used here rather than GoToAsync, unlike the pickers, so the full
            // printer list opens as a root page.
            return ShellNavigator.Instance.GoToRootAsync($"PrintersPage");
        }
        #endregion

        #region Customer

        [RelayCommand]
        protected Task<bool> SelectCustomer()
        {
            // This is the customer counterpart of SelectPrinter, opening a modal picker.
            return ShellNavigator.Instance.GoToAsync($"SelectCustomerModalPage");
        }

        [RelayCommand]
        protected Task<bool> ShowAllCustomers()
        {
            // The customer list opens as a root page, the same way as ShowAllPrinters.
            return ShellNavigator.Instance.GoToRootAsync($"CustomerPage");
        }

        [RelayCommand]
        protected void ClearCustomer()
        {
            try
            {
                // This follows the same null-guarded clearing as ClearPrinter.
                if (SelectedCustomer is not null)
                {
                    SelectedCustomer = null;
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region Material

        [RelayCommand]
        protected Task<bool> SelectMaterial()
        {
            // The material picker opens as a modal page, just as the printer and customer pickers
            // do.
            return ShellNavigator.Instance.GoToAsync($"SelectMaterialModalPage");
        }

        [RelayCommand]
        protected void ClearMaterial()
        {
            try
            {
                // This follows the same null-guarded clearing as ClearPrinter.
                if (SelectedMaterial is not null)
                {
                    SelectedMaterial = null;
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }

        [RelayCommand]
        protected Task<bool> ShowAllMaterials()
        {
            // The material list opens as a root page.
            return ShellNavigator.Instance.GoToRootAsync($"MaterialsPage");
        }
        #endregion

        #region Workstep

        [RelayCommand]
        protected Task<bool> SelectWorkstep()
        {
            // The workstep picker opens as a modal page. This region has no clear or show-all
            // command.
            return ShellNavigator.Instance.GoToAsync($"SelectWorkstepModalPage");
        }

        #endregion

        #region File

        [RelayCommand]
        protected Task<bool> SelectFile()
        {
            // Without parameters, the file picker page gets no "multiple" entry.
            return ShellNavigator.Instance.GoToAsync($"SelectFileModalPage");
        }

        [RelayCommand]
        protected Task<bool> SelectFiles()
        {
            // The same file picker page gets "multiple" = true as a navigation parameter, so one
            // route serves both single and multiple selection.
            return ShellNavigator.Instance.GoToAsync($"SelectFileModalPage", new Dictionary<string, object>
            {
                { "multiple", true }
            });
        }
        #endregion

        #region Item

        [RelayCommand]
        protected Task<bool> SelectItem()
        {
            // Without parameters, the item picker page gets no "multiple" entry.
            return ShellNavigator.Instance.GoToAsync($"SelectItemModalPage");
        }

        [RelayCommand]
        protected Task<bool> SelectItems()
        {
            // The same item picker page gets "multiple" = true as a navigation parameter,
            // mirroring SelectFiles.
            return ShellNavigator.Instance.GoToAsync($"SelectItemModalPage", new Dictionary<string, object>
            {
                { "multiple", true }
            });
        }
        #endregion

        #region Download
        [RelayCommand]
        protected Task<bool> GetProVersion()
        {
            // The pro-version link is opened through ConfirmExternalUriHelper, and its bool result
            // is returned.
            return ConfirmExternalUriHelper.OpenExternalUriAsync(ProVersionManager.ProVersionLink);
        }

        #endregion

        #region Setup
        [RelayCommand]
        protected Task<bool> ShowInitialSetup()
        {
            return ShellNavigator.Instance.GoToAsync($"InitialSetupModalPage");
        }
        #endregion

        #region Dashboard
        [RelayCommand]
        protected async Task ShowDashboard(object parameter)
        {
            // Only a 3D print server client opens the dashboard. Any other parameter, including
            // null, is ignored without an error.
            if (parameter is IPrint3dServerClient client)
            {
                // The dashboard gets the client's Target and Id as parameters rather than the
                // client object itself.
                await ShellNavigator.Instance.GoToAsync($"Print3dServerDashboardModalPage", new Dictionary<string, object>
                {
                    { "target", client.Target },
                    { "client_id", client.Id },
                });
            }
        }
        #endregion

        #region Database
        [RelayCommand]
        protected async Task LoadCalculationsFromDatabase()
        {
            try
            {
                // The early return inside the try block skips the cleanup at the end of the method
                // as well. A second call while a load is running therefore leaves the counter and
                // flag unchanged.
                if (IsLoadingCalculations) return;

                // SetBusy, the shared counter and the per-list flag are set together on the
                // dispatcher. IsLoadingDataCounter lets several loads overlap, for example
                // calculations and printers at the same time.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy();
                    IsLoadingDataCounter++;
                    IsLoadingCalculations = true;
                });

                EventManager.Instance.LogInfo(new AppInfoEvent
                {
                    Message = $"{AppInfo.Current.Name}: Calculations loading from database started at {DateTime.Now}",
                    SourceName = nameof(LoadCalculationsFromDatabase),
                });

                // The database read is awaited outside any dispatch. If it throws, the outer catch
                // logs the error and the cleanup still runs.
                var calculations = await DatabaseHandler.Instance.GetEnhancedCalculationsWithChildrenAsync();
                try
                {
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        // AppData keeps the loaded list and refresh time for other code. The bound
                        // Calculations property gets a new collection built from the same items.
                        AppData.Calculations = calculations;
                        AppData.LastRefresh = DateTime.Now;
                        IsLoading = true;
                        // IsLoading stays true from here until the reselection below is done.
                        Calculations = [.. calculations];
                        // For autoselect after creation
                        if (AppData.Calculation is not null)
                        {
                            // The item whose Id matches the one in AppData is reselected, falling
                            // back to the first item. For example, with AppData.Calculation.Id 7
                            // and loaded Ids 3 and 7, Id 7 is selected. With Ids 3 and 5, Id 3 is
                            // selected. With an empty list, the selection becomes null. When
                            // AppData.Calculation is null, the selection is left as it was.
                            SelectedCalculation = Calculations.FirstOrDefault(d => d?.Id == AppData.Calculation?.Id) ?? Calculations.FirstOrDefault();
                        }
                        IsLoading = false;
                        EventManager.Instance.LogInfo(new AppInfoEvent
                        {
                            Message = $"{AppInfo.Current.Name}: Enhanced calculations loaded from database. Found enhanced calculations was {Calculations.Count}.",
                            SourceName = nameof(LoadCalculationsFromDatabase),
                        });
                    }); // END Dispatcher
                }
                catch (Exception exc1)
                {
                    // The inner catch only sees errors from applying the results, so those are
                    // logged separately from database errors.
                    EventManager.Instance.LogError(exc1);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // The cleanup reverses the start block and runs after both catch paths, so the counter
            // and flag are reset even after a failed load. Unlike the start block, this dispatch
            // is not awaited.
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsLoadingDataCounter--;
                IsLoadingCalculations = false;
            });
        }

        [RelayCommand]
        protected async Task LoadCalculationProfilesFromDatabase()
        {
            try
            {
                // A re-entry guard for profiles, working the same way as the one in
                // LoadCalculationsFromDatabase.
                if (IsLoadingCalculationProfiles) return;

                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy();
                    IsLoadingDataCounter++;
                    IsLoadingCalculationProfiles = true;
                });

                EventManager.Instance.LogInfo(new AppInfoEvent
                {
                    Message = $"{AppInfo.Current.Name}: Calculation Profiles loading from database started at {DateTime.Now}",
                    SourceName = nameof(LoadCalculationProfilesFromDatabase),
                });

                // Profiles are read with their children before any UI state is touched.
                var calculationProfiles = await DatabaseHandler.Instance.GetCalculationProfilesWithChildrenAsync();
                try
                {
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        // Here IsLoading is set before AppData is updated, whereas the
                        // calculations load sets it after. In both cases it is true while the
                        // selection is replaced.
                        IsLoading = true;
                        AppData.CalculationProfiles = calculationProfiles;
                        AppData.LastRefresh = DateTime.Now;
                        CalculationProfiles = [.. calculationProfiles];
                        // For autoselect after creation
                        if (AppData.CalculationProfile is not null)
                        {
                            // Uses the same Id match with first-item fallback as the calculations
                            // load, keyed on AppData.CalculationProfile.
                            SelectedCalculationProfile = CalculationProfiles.FirstOrDefault(d => d?.Id == AppData.CalculationProfile?.Id) ?? CalculationProfiles.FirstOrDefault();
                        }
                        IsLoading = false;
                        EventManager.Instance.LogInfo(new AppInfoEvent
                        {
                            Message = $"{AppInfo.Current.Name}: Calculation Profiles loaded from database. Found profiles was {CalculationProfiles.Count}.",
                            SourceName = nameof(LoadCalculationProfilesFromDatabase),
                        });
                    }); // END Dispatcher
                }
                catch (Exception exc1)
                {
                    EventManager.Instance.LogError(exc1);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // The cleanup runs after both catches, balancing the increment made at the start.
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsLoadingDataCounter--;
                IsLoadingCalculationProfiles = false;
            });
        }

        [RelayCommand]
        protected async Task LoadManufacturersFromDatabase()
        {
            try
            {
                // A re-entry guard for manufacturers. Returning early skips the counter decrement
                // at the end.
                if (IsLoadingManufacturers) return;

                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy();
                    IsLoadingDataCounter++;
                    IsLoadingManufacturers = true;
                });

                EventManager.Instance.LogInfo(new AppInfoEvent
                {
                    Message = $"{AppInfo.Current.Name}: Manufacturers loading from database started at {DateTime.Now}",
                    SourceName = nameof(LoadManufacturersFromDatabase),
                });

                // Manufacturers are read with their children.
                var manufacturers = await DatabaseHandler.Instance.GetManufacturersWithChildrenAsync();
                try
                {
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        IsLoading = true;
                        AppData.Manufacturers = manufacturers;
                        AppData.LastRefresh = DateTime.Now;
                        Manufacturers = [.. manufacturers];
                        // For autoselect after creation
                        if (AppData.Manufacturer is not null)
                        {
                            // Uses the same Id reselection as the other loads, keyed on
                            // AppData.Manufacturer.
                            SelectedManufacturer = Manufacturers.FirstOrDefault(d => d?.Id == AppData.Manufacturer?.Id) ?? Manufacturers.FirstOrDefault();
                        }
                        IsLoading = false;
                        EventManager.Instance.LogInfo(new AppInfoEvent
                        {
                            Message = $"{AppInfo.Current.Name}: Manufacturers loaded from database. Found manufacturers was {Manufacturers.Count}.",
                            SourceName = nameof(LoadManufacturersFromDatabase),
                        });
                    }); // END Dispatcher
                }
                catch (Exception exc1)
                {
                    EventManager.Instance.LogError(exc1);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // The counter and manufacturer flag are reset whether or not the load succeeded.
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsLoadingDataCounter--;
                IsLoadingManufacturers = false;
            });
        }

        [RelayCommand]
        protected async Task LoadPrintersFromDatabase()
        {
            try
            {
                // A re-entry guard for printers, working like the other three loads.
                if (IsLoadingPrinters) return;

                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy();
                    IsLoadingDataCounter++;
                    IsLoadingPrinters = true;
                });

                EventManager.Instance.LogInfo(new AppInfoEvent
                {
                    Message = $"{AppInfo.Current.Name}: Printers loading from database started at {DateTime.Now}",
                    SourceName = nameof(LoadPrintersFromDatabase),
                });

                // Printers are read with their children.
                var printers = await DatabaseHandler.Instance.GetPrintersWithChildrenAsync();
                try
                {
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        IsLoading = true;
                        AppData.Printers = printers;
                        AppData.LastRefresh = DateTime.Now;
                        Printers = [.. printers];
                        // For autoselect after creation
                        if (AppData.Printer is not null)
                        {
                            // Printers are reselected by Id. When AppData.Printer is set, this
                            // also replaces a selection previously cleared by ClearPrinter.
                            SelectedPrinter = Printers.FirstOrDefault(d => d?.Id == AppData.Printer?.Id) ?? Printers.FirstOrDefault();
                        }
                        IsLoading = false;
                        EventManager.Instance.LogInfo(new AppInfoEvent
                        {
                            Message = $"{AppInfo.Current.Name}: Printers loaded from database. Found printers was {Printers.Count}.",
                            SourceName = nameof(LoadPrintersFromDatabase),
                        });
                    }); // END Dispatcher
                }
                catch (Exception exc1)
                {
                    EventManager.Instance.LogError(exc1);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // The cleanup after both catches resets the printer flag and decrements the shared
            // counter.
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsLoadingDataCounter--;
                IsLoadingPrinters = false;
            });
        }
        #endregion

        #endregion
    }
}
