/*
 * Fills the shared AppData store that the view model displays, either from the local SQLite
 * database or by reconciling it with the signed-in user's Firebase data. OnLoadDataAsync reads
 * every collection from DatabaseHandler in turn, stamps the refresh time and pushes the result to
 * the UI through UpdateFromInstanceData. OnLoadDataFromFirebaseAsync first calls
 * LoadAppDefaultDataAsync, which fetches the remote config and writes the default manufacturers
 * and material types to the database. For a non-anonymous user it then compares each remote
 * collection with the local one, and either adopts the remote list or uploads the local one. Busy
 * state, loading flags and RemoteConfig are changed only inside dispatched callbacks or through
 * SetBusyAsync with the Dispatcher.
 */
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.EventLogger;
using TelmeNia.Shared.Core.Utilities;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Services;
using PrintCostCalculator3d.SourceGeneration;


namespace PrintCostCalculator3d.ViewModels
{
    public partial class AppViewModel
    {
        #region Methodes
        /// <summary>
        /// Reloads AppData from the local database. Errors from any load are caught and logged
        /// rather than rethrown, so a failed refresh leaves AppData holding whatever collections
        /// were assigned before the failure.
        /// </summary>
        protected async Task OnLoadDataAsync()
        {
            try
            {
                // Busy and the loading counter are changed through the dispatcher; because it is a
                // counter, overlapping loads stack, e.g. two concurrent refreshes raise it to 2
                // and it returns to 0 only after both have decremented it.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy(true);
                    IsLoadingDataCounter++;
                });
                // Each query is awaited before the next starts, so the reads run one after another
                // and each AppData property is replaced as soon as its own query returns.
                AppData.Calculations = await DatabaseHandler.Instance.GetEnhancedCalculationsWithChildrenAsync();
                AppData.CalculationProfiles = await DatabaseHandler.Instance.GetCalculationProfilesWithChildrenAsync();
                AppData.Manufacturers = await DatabaseHandler.Instance.GetManufacturersWithChildrenAsync();
                AppData.Printers = await DatabaseHandler.Instance.GetPrintersWithChildrenAsync();
                AppData.Materials = await DatabaseHandler.Instance.GetMaterialsWithChildrenAsync();
                AppData.Customers = await DatabaseHandler.Instance.GetCustomersWithChildrenAsync();
                AppData.MaterialTypes = await DatabaseHandler.Instance.GetMaterialTypesWithChildrenAsync();
                AppData.Worksteps = await DatabaseHandler.Instance.GetWorkstepsWithChildrenAsync();
                AppData.WorkstepCategories = await DatabaseHandler.Instance.GetWorkstepCategoriesWithChildrenAsync();

                // Machine rates, files, items, procedure data and storages load the same way; all
                // of them are in AppData before UpdateFromInstanceData runs below.
                AppData.HourlyMachineRates = await DatabaseHandler.Instance.GetHourlyMachineRatesWithChildrenAsync();
                AppData.Files = await DatabaseHandler.Instance.GetFilesWithChildrenAsync();
                AppData.Items = await DatabaseHandler.Instance.GetItemsWithChildrenAsync();
                AppData.ProcedureAdditions = await DatabaseHandler.Instance.GetProcedureAdditionsWithChildrenAsync();
                AppData.ProcedureCalculationParameters = await DatabaseHandler.Instance.GetCalculationProcedureParametersWithChildrenAsync();
                AppData.Storages = await DatabaseHandler.Instance.GetStoragesWithChildrenAsync();

                // Print server clients come from the JSON stored in app settings, deserialized
                // with the source-generated context; if the helper returns null, the
                // null-coalescing fallback gives an empty list, so Servers is not null after this
                // line.
                AppData.Servers = JsonConvertHelper.ToObject(Models.Settings.SettingsApp.Print3dClients, new List<IPrint3dServerClient>(), null, AppSourceGenerationContext.Default) ?? [];
                // Records the moment of this refresh and clears the changed flag, since AppData
                // now mirrors what the database returned.
                AppData.LastRefresh = DateTime.Now;
                AppData.DataChanged = false;
                try
                {
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        // UpdateFromInstanceData, the log entry and the counter decrement run
                        // together in one dispatched callback; if awaiting this dispatch throws,
                        // the inner handler logs it and control still reaches the busy reset
                        // below.
                        UpdateFromInstanceData();
                        EventManager.Instance.LogInfo(new AppInfoEvent{Message = $"{Microsoft.Maui.ApplicationModel.AppInfo.Current.Name}: Client data refreshed from server at {DateTime.Now}.", SourceName = nameof(OnLoadDataAsync)});
                        IsLoadingDataCounter--;
                    });
                }
                catch (Exception ex)
                {
                    EventManager.Instance.LogError(ex);
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Runs after both handlers, so busy is cleared whether the loads succeeded or an
            // exception was logged.
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Syncs AppData with the signed-in user's Firebase data. The remote copy wins whenever it
        /// has entries that differ from the local ones; otherwise, for most collections, the local
        /// data is uploaded so Firebase gets seeded from this device.
        /// </summary>
        protected async Task OnLoadDataFromFirebaseAsync()
        {
            try
            {
                // IsLoadingFirebase is raised together with busy on the dispatcher and is lowered
                // again only in the final dispatched callback.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy(true);
                    IsLoadingFirebase = true;
                });

                // Runs before any user data is read, so RemoteConfig and the default manufacturers
                // and material types are in place first; this call also toggles busy itself,
                // setting it true and then false before it returns.
                await LoadAppDefaultDataAsync();
                // The test is true only for a known, non-anonymous user: a missing user or user
                // object yields null and an anonymous one yields true, both of which fail the
                // comparison, so anonymous sessions keep purely local data.
                if (IsLoggedIn && CurrentUser?.User?.IsAnonymous == false)
                {
                    // A null result skips the whole reconciliation and leaves AppData unchanged.
                    FirebaseUserData userData = await FirebaseHandler.Instance.GetUserDataAsync<FirebaseUserData>();
                    if(userData is not null)
                    {
                        #region Printers
                        // The count test uses a lifted comparison: a null list gives null > 0,
                        // which is false, so both a missing and an empty remote list fall to the
                        // else branch. For example, remote Printers null with 4 local printers
                        // uploads those 4 to the "printers" path.
                        if (userData.Printers?.Count > 0)
                        {
                            // SequenceEqual compares element by element in order using the element
                            // type's equality, so the same printers in a different order count as
                            // a difference and replace the local list.
                            if (!userData.Printers.SequenceEqual(AppData.Printers))
                            {
                                // The remote list becomes the in-memory list and is also written
                                // to SQLite, so the next OnLoadDataAsync reads the same data back.
                                AppData.Printers = userData.Printers;
                                AppData.DataChanged = true;
                                await DatabaseHandler.Instance.SetPrintersWithChildrenAsync(userData.Printers, true);
                            }
                        }
                        else
                        {
                            // Update firebase db
                            await FirebaseHandler.Instance.AddOrUpdatePrintersAsync(AppData.Printers, "printers");
                        }
                        #endregion
                        #region CalculationProfiles
                        // Unlike the other collections, an absent or empty remote profile list
                        // does not trigger an upload; the else branch writes the current local
                        // profiles back to the local database instead.
                        if (userData.CalculationProfiles?.Count > 0)
                        {
                            if (!userData.CalculationProfiles.SequenceEqual(AppData.CalculationProfiles))
                            {
                                AppData.CalculationProfiles = userData.CalculationProfiles;
                                AppData.DataChanged = true;
                                await DatabaseHandler.Instance.SetCalculationProfilesWithChildrenAsync(userData.CalculationProfiles, true);
                            }
                        }
                        else
                        {
                            // Update db
                            await DatabaseHandler.Instance.SetCalculationProfilesWithChildrenAsync(AppData.CalculationProfiles, true);
                        }
                        #endregion
                        #region Materials
                        // Materials follow the same rule: differing remote entries replace and
                        // persist locally, while an absent or empty remote list uploads the local
                        // materials under "materials".
                        if (userData.Materials?.Count > 0)
                        {
                            if (!userData.Materials.SequenceEqual(AppData.Materials))
                            {
                                AppData.Materials = userData.Materials;
                                AppData.DataChanged = true;
                                await DatabaseHandler.Instance.SetMaterialsWithChildrenAsync(userData.Materials, true);
                            }
                        }
                        else
                        {
                            // Update firebase db
                            await FirebaseHandler.Instance.AddOrUpdateMaterialsAsync(AppData.Materials, "materials");
                        }
                        #endregion
                        #region MaterialTypes
                        // Remote material types are matched against AppData.MaterialTypes, and the
                        // local list is uploaded under "materials_types" when the remote one is
                        // absent or empty.
                        if (userData.Materialtypes?.Count > 0)
                        {
                            if (!userData.Materialtypes.SequenceEqual(AppData.MaterialTypes))
                            {
                                AppData.MaterialTypes = userData.Materialtypes;
                                AppData.DataChanged = true;
                                await DatabaseHandler.Instance.SetMaterialTypesWithChildrenAsync(userData.Materialtypes, true);
                            }
                        }
                        else
                        {
                            // Update firebase db
                            await FirebaseHandler.Instance.AddOrUpdateMaterialTypesAsync(AppData.MaterialTypes, "materials_types");
                        }
                        #endregion
                        #region Manufacturers
                        if (userData.Manufacturers?.Count > 0)
                        {
                            if (!userData.Manufacturers.SequenceEqual(AppData.Manufacturers))
                            {
                                AppData.Manufacturers = userData.Manufacturers;
                                AppData.DataChanged = true;
                                await DatabaseHandler.Instance.SetManufacturersWithChildrenAsync(userData.Manufacturers, true);
                            }
                        }
                        else
                        {
                            // Update firebase db
                            await FirebaseHandler.Instance.AddOrUpdateManufacturersAsync(AppData.Manufacturers, "manufacturers");
                        }
                        #endregion
                        #region Customers

                        if (userData.Customers?.Count > 0)
                        {
                            if (!userData.Customers.SequenceEqual(AppData.Customers))
                            {
                                AppData.Customers = userData.Customers;
                                AppData.DataChanged = true;
                                await DatabaseHandler.Instance.SetCustomersWithChildrenAsync(userData.Customers, true);
                            }
                        }
                        else
                        {
                            // Update firebase db
                            await FirebaseHandler.Instance.AddOrUpdateCustomersAsync(AppData.Customers, "customers");
                        }
                        #endregion
                        #region Calculations

                        // Calculations are saved with the single-argument form of
                        // SetCalculationsWithChildrenAsync, without the true argument passed for
                        // the other collections; the upload path is "calculations-enhanced".
                        if (userData.Calculations?.Count > 0)
                        {
                            if (!userData.Calculations.SequenceEqual(AppData.Calculations))
                            {
                                AppData.Calculations = userData.Calculations;
                                AppData.DataChanged = true;
                                await DatabaseHandler.Instance.SetCalculationsWithChildrenAsync(userData.Calculations);
                            }
                        }
                        else
                        {
                            // Update firebase db
                            await FirebaseHandler.Instance.AddOrUpdateCalculationsAsync(AppData.Calculations, "calculations-enhanced");
                        }
                        #endregion
                        #region Worksteps

                        // Worksteps and their categories follow the same compare,
                        // replace-and-persist or upload pattern, each with its own Firebase path.
                        if (userData.Worksteps?.Count > 0)
                        {
                            if (!userData.Worksteps.SequenceEqual(AppData.Worksteps))
                            {
                                AppData.Worksteps = userData.Worksteps;
                                AppData.DataChanged = true;
                                await DatabaseHandler.Instance.SetWorkstepsWithChildrenAsync(userData.Worksteps, true);
                            }
                        }
                        else
                        {
                            // Update firebase db
                            await FirebaseHandler.Instance.AddOrUpdateWorkstepsAsync(AppData.Worksteps, "worksteps");
                        }
                        #endregion
                        #region WorkstepCategories
                        if (userData.WorkstepCategories?.Count > 0)
                        {
                            if (!userData.WorkstepCategories.SequenceEqual(AppData.WorkstepCategories))
                            {
                                AppData.WorkstepCategories = userData.WorkstepCategories;
                                AppData.DataChanged = true;
                                await DatabaseHandler.Instance.SetWorkstepCategoriesWithChildrenAsync(userData.WorkstepCategories, true);
                            }
                        }
                        else
                        {
                            // Update firebase db
                            await FirebaseHandler.Instance.AddOrUpdateWorkstepCategoriesAsync(AppData.WorkstepCategories, "workstep_categories");
                        }
                        #endregion
                        #region HourlyMachineRates

                        // The remote list is read from Hourlymachinerates and compared with
                        // AppData.HourlyMachineRates; it is uploaded to "hourlymachinerates" when
                        // absent or empty.
                        if (userData.Hourlymachinerates?.Count > 0)
                        {
                            if (!userData.Hourlymachinerates.SequenceEqual(AppData.HourlyMachineRates))
                            {
                                AppData.HourlyMachineRates = userData.Hourlymachinerates;
                                AppData.DataChanged = true;
                                await DatabaseHandler.Instance.SetHourlyMachineRatesWithChildrenAsync(userData.Hourlymachinerates, true);
                            }
                        }
                        else
                        {
                            // Update firebase db
                            await FirebaseHandler.Instance.AddOrUpdateHourlyMachineRatesAsync(AppData.HourlyMachineRates, "hourlymachinerates");
                        }
                        #endregion
                        #region Files
                        // Files, items and procedure additions repeat the pattern; a difference in
                        // any one of them replaces only that collection, leaving the others as
                        // they are.
                        if (userData.Files?.Count > 0)
                        {
                            if (!userData.Files.SequenceEqual(AppData.Files))
                            {
                                AppData.Files = userData.Files;
                                AppData.DataChanged = true;
                                await DatabaseHandler.Instance.SetFilesWithChildrenAsync(userData.Files, true);
                            }
                        }
                        else
                        {
                            // Update firebase db
                            await FirebaseHandler.Instance.AddOrUpdateFilesAsync(AppData.Files, "files");
                        }
                        #endregion
                        #region Items
                        if (userData.Items?.Count > 0)
                        {
                            if (!userData.Items.SequenceEqual(AppData.Items))
                            {
                                AppData.Items = userData.Items;
                                AppData.DataChanged = true;
                                await DatabaseHandler.Instance.SetItemsWithChildrenAsync(userData.Items, true);
                            }
                        }
                        else
                        {
                            // Update firebase db
                            await FirebaseHandler.Instance.AddOrUpdateItemsAsync(AppData.Items, "items");
                        }
                        #endregion
                        #region ProcedureAdditions
                        if (userData.ProcedureAdditions?.Count > 0)
                        {
                            if (!userData.ProcedureAdditions.SequenceEqual(AppData.ProcedureAdditions))
                            {
                                AppData.ProcedureAdditions = userData.ProcedureAdditions;
                                AppData.DataChanged = true;
                                await DatabaseHandler.Instance.SetProcedureAdditionsWithChildrenAsync(userData.ProcedureAdditions, true);
                            }
                        }
                        else
                        {
                            // Update firebase db
                            await FirebaseHandler.Instance.AddOrUpdateProcedureAdditionsAsync(AppData.ProcedureAdditions, "procedure_additions");
                        }
                        #endregion
                        #region ProcedureCalculationParameters
                        // The remote ProcedureParameters list is matched against
                        // AppData.ProcedureCalculationParameters, persisted through
                        // SetCalculationProcedureParametersWithChildrenAsync, and uploaded under
                        // "procedure_calculation_parameters" when absent or empty.
                        if (userData.ProcedureParameters?.Count > 0)
                        {
                            if (!userData.ProcedureParameters.SequenceEqual(AppData.ProcedureCalculationParameters))
                            {
                                AppData.ProcedureCalculationParameters = userData.ProcedureParameters;
                                AppData.DataChanged = true;
                                await DatabaseHandler.Instance.SetCalculationProcedureParametersWithChildrenAsync(userData.ProcedureParameters, true);
                            }
                        }
                        else
                        {
                            // Update firebase db
                            await FirebaseHandler.Instance.AddOrUpdateProcedureCalculationParametersAsync(AppData.ProcedureCalculationParameters, "procedure_calculation_parameters");
                        }
                        #endregion
                        #region Storages
                        // Storages are the last collection reconciled; an exception in any earlier
                        // collection skips all later ones and jumps to the outer handler.
                        if (userData.Storages?.Count > 0)
                        {
                            if (!userData.Storages.SequenceEqual(AppData.Storages))
                            {
                                AppData.Storages = userData.Storages;
                                AppData.DataChanged = true;
                                await DatabaseHandler.Instance.SetStoragesWithChildrenAsync(userData.Storages, true);
                            }
                        }
                        else
                        {
                            // Update firebase db
                            await FirebaseHandler.Instance.AddOrUpdateStoragesAsync(AppData.Storages, "storages");
                        }
                        #endregion
                    }
                }
                // Stamps the refresh time and clears DataChanged whatever the outcome of the
                // reconciliation above, whether or not a user was signed in.
                AppData.LastRefresh = DateTime.Now;
                AppData.DataChanged = false;
                try
                {
                    // Unlike the earlier dispatches, this call is not awaited; IsLoadingFirebase
                    // is lowered inside this callback together with the UI update and the log
                    // entry.
                    DispatchManager.Instance.Dispatch(() =>
                    {
                        UpdateFromInstanceData();
                        EventManager.Instance.LogInfo(new AppInfoEvent { Message = $"{Microsoft.Maui.ApplicationModel.AppInfo.Current.Name}: Client data refreshed from server at {DateTime.Now}.", SourceName = nameof(OnLoadDataAsync) });
                        IsLoadingFirebase = false;
                    });
                }
                catch (Exception ex)
                {
                    EventManager.Instance.LogError(ex);
                }
            }
            catch(Exception ex) { EventManager.Instance.LogError(ex); }
            // Placed after the outer handler, so busy is also cleared when an exception was
            // logged.
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Fetches the Firebase remote config into RemoteConfig, then writes
        /// AppData.DefaultManufacturers and AppData.DefaultMaterialTypes to the local database. An
        /// exception anywhere is logged and skips the remaining steps, including both writes.
        /// </summary>
        protected async Task LoadAppDefaultDataAsync()
        {
            try
            {
                // Sets busy itself, so a caller that has already set busy sees it cleared when
                // this method returns.
                await SetBusyAsync(true, Dispatcher);

                // Load remote config after login
                if (!EnableFirebase || CurrentUser is null)
                {
                    // With Firebase disabled or nobody signed in, a default account is used, with
                    // credentials taken from FirebaseSetup.
                    string email = FirebaseSetup.DefaultUserName();
                    string password = FirebaseSetup.DefaultUserPassword();
                    // The salt comes from the hex string returned by the hash helper; an empty
                    // salt leaves both credentials exactly as FirebaseSetup returned them, while a
                    // non-empty one decrypts each from Base64 with that salt.
                    byte[] salt = EncryptionManager.GetSaltFromHexString(Models.Encryption.EncryptionHashManager.Hash());
                    if (salt.Length > 0)
                    {
                        email = EncryptionManager.DecryptStringFromBase64String(email, salt);
                        password = EncryptionManager.DecryptStringFromBase64String(password, salt);
                    }
                    // A non-null login result means the default account signed in, and the config
                    // is then read under that session.
                    if (await LoginWithEmail(email, password) is not null)
                    {
                        try
                        {
                            await Task.Delay(250);
                            // The finally block signs the default account out even if reading the
                            // config or dispatching the assignment throws; such an exception still
                            // reaches the outer handler afterwards.
                            FirebaseRemoteConfig config = await FirebaseHandler.Instance.GetRemoteConfigAsync();
                            await DispatchManager.Instance.DispatchAsync(() =>
                            {
                                RemoteConfig = config;
                            });
                        }
                        finally
                        {
                            // Logout
                            FirebaseHandler.Instance.Logout();
                        }
                    }
                    // Without the default account, the config is the one read without a user
                    // (empty default lists), as in the signed-in branch below.
                    else
                    {
                        FirebaseRemoteConfig config = await FirebaseHandler.Instance.GetRemoteConfigAsync();
                        await DispatchManager.Instance.DispatchAsync(() => RemoteConfig = config);
                    }
                }
                else
                {
                    // With Firebase enabled and a user present, the config is read under that
                    // user's existing session, and no login or logout takes place.
                    FirebaseRemoteConfig config = await FirebaseHandler.Instance.GetRemoteConfigAsync();
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        RemoteConfig = config;
                    });
                }
                // Both writes come after the config fetch on every branch, so they run only once
                // the dispatched RemoteConfig assignment has been awaited.
                await DatabaseHandler.Instance.SetManufacturersWithChildrenAsync(AppData.DefaultManufacturers, true);
                await DatabaseHandler.Instance.SetMaterialTypesWithChildrenAsync(AppData.DefaultMaterialTypes, true);
            }
            catch (Exception ex) { EventManager.Instance.LogError(ex); }
            // Clears busy after the handler, whether or not an exception was logged.
            await SetBusyAsync(false, Dispatcher);
        }
        #endregion
    }
}
