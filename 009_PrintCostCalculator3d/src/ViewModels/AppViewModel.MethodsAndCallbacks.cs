/*
 * Handles Firebase sign-in and registration, keeps settings dictionaries in sync with the cloud
 * copy through a timestamp entry, hashes user ids, localizes calculation attribute types,
 * refreshes or stops 3D print server clients in parallel, and forwards selection changes into the
 * shared AppData object. Nearly every method catches its own exceptions, logs them through
 * EventManager and falls back to a neutral result such as null, false, an empty dictionary or
 * DateTime.MinValue. The busy flag is raised around the login, registration, download and load
 * paths and is cleared after the catch, so it also drops after an error. The upload path writes
 * the current time into the settings before sending them, and the comparison helper later reads
 * that same entry back from both the local and the cloud side. The selection callbacks write to
 * AppData only while IsLoading is false, but their derived flags and storage collections update in
 * every case.
 */
using TelmeNia.API.Print3dServer.Core.Events;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Print3dServer.Core.Models;
using TelmeNia.Core.Utilities;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.EventLogger;
using TelmeNia.Shared.Core.Interfaces;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Mvvm.ComponentModel;
using Firebase.Auth;
using Microsoft.Extensions.Primitives;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.SourceGeneration;
using PrintCostCalculator3d.Views;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using TelmeNia.Maui;
using static PrintCostCalculator3d.Models.Settings.SettingsApp;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class AppViewModel : BaseViewModel, IQueryAttributable
    {
        #region IQueryAttributable
        #endregion
        #region Methods
        #region Protected
        /// <summary>
        /// Login anonymously and sets the property CurrentUser to the active firebase user.
        /// </summary>
        protected async Task<UserCredential> LoginFirebaseAnonymouslyAsync(Func<Task> onSuccess = null, Func<Task> onFail = null)
        {
            // Declared outside the try so the method returns null when the login throws; the busy
            // flag is still cleared after the catch.
            UserCredential userInfo = null;
            try
            {
                await SetBusyAsync(true);
                userInfo = await FirebaseHandler.Instance.LoginAnonymouslyAsync();
                string userToken = userInfo != null ? await FirebaseHandler.GetUserTokenAsync(userInfo) : string.Empty;
                // CurrentUser is assigned through the dispatch manager even when the login
                // returned null, so a failed login also clears any previous user.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    CurrentUser = userInfo;
                });
                // The callbacks are awaited inline here, unlike the registration method, and an
                // exception thrown inside a callback lands in the catch below and is only logged.
                if (userInfo != null)
                {
                    if (onSuccess is not null) await onSuccess();
                }
                // Login fail!
                else
                {
                    if (onFail is not null) await onFail();
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            await SetBusyAsync(false);
            return userInfo;
        }

        /// <summary>
        /// Registers a new account and hands FirebaseHandler a callback that receives each cloud
        /// setting as a key with a (value, type) pair. The inBackground flag decides whether the
        /// success and fail callbacks are run on the thread pool or on the caller's context.
        /// </summary>
        protected async Task<UserCredential> RegisterFirebaseWithCredentialsAsync(string email, string username, string password, Func<Task> onSuccess = null, Func<Task> onFail = null, bool inBackground = true)
        {
            UserCredential userInfo = null;
            try
            {
                await SetBusyAsync(true);
                userInfo = await FirebaseHandler.Instance.RegisterWithEmailAndPasswordAsync(email, password, username, new Func<Tuple<string, Tuple<object, Type>>, Task>(async (p) =>
                {
                    // When an encryption password is configured, the stored Firebase passphrase is
                    // decrypted with a salt built from that password's hex string, and the result
                    // becomes the key; otherwise the passphrase is used unchanged.
                    string tmpEncryptionKey = !string.IsNullOrEmpty(SettingsApp.Encryption_Password) ? EncryptionManager.DecryptStringFromBase64String(SettingsApp.Firebase_PassPhrase, EncryptionManager.GetSaltFromHexString(SettingsApp.Encryption_Password)) : SettingsApp.Firebase_PassPhrase;
                    // Each delivered setting is loaded into SettingsApp under its key (Item1) with
                    // its value and type (Item2), using the app's source generation context and
                    // the key derived above.
                    await SettingsApp.LoadSettingsAsync(p.Item1, p.Item2, sourceGenerationContext: AppSourceGenerationContext.Default, true, tmpEncryptionKey);
                }), subscribeSettingsChanges: true);
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    CurrentUser = userInfo;
                });
                if (userInfo != null)
                {
                    if (onSuccess is not null)
                    {
                        // Task.Run only moves the callback onto the thread pool; it is still
                        // awaited, so the method does not return before the callback finishes, and
                        // callback errors reach the catch blocks.
                        if (inBackground) await Task.Run(onSuccess);
                        else await onSuccess();
                    }
                }
                // Login fail!
                else
                {
                    if (onFail is not null)
                    {
                        if (inBackground) await Task.Run(onFail);
                        else await onFail();
                    }
                }
            }
            catch (FirebaseAuthHttpException ex)
            {
                // A refused registration (e.g. the email exists already) is a failed one.
                EventManager.Instance.LogError(ex);
                // Calling onFail here makes a refused registration look the same to the caller as
                // a null result, while other exceptions are only logged and onFail is not called;
                // in both cases userInfo stays null.
                if (onFail is not null)
                {
                    if (inBackground) await Task.Run(onFail);
                    else await onFail();
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            await SetBusyAsync(false);
            return userInfo;
        }

        /// <summary>
        /// Returns the settings stored in the Firebase cloud for the logged in user.
        /// </summary>
        protected async Task<Dictionary<string, Tuple<object, Type>>> GetFirebaseSettingsAsync()
        {
            await SetBusyAsync(true);
            // Starts as an empty dictionary so callers get an empty result rather than null when
            // nobody is signed in or the download fails.
            Dictionary<string, Tuple<object, Type>> cloudSettings = [];
            try
            {
                // Without a signed-in user the cloud is not queried at all.
                if(CurrentUser is not null)
                {
                    cloudSettings = await FirebaseHandler.Instance.GetAppSettingsDictionaryAsync("settings");
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            await SetBusyAsync(false);
            return cloudSettings;
        }

        /// <summary>
        /// Uploads the settings to the Firebase cloud for the logged in user.
        /// </summary>
        protected async Task<bool> SetFirebaseSettingsAsync(Dictionary<string, Tuple<object, Type>> localSettings)
        {
            try
            {
                // The current time is written into the caller's dictionary itself before the
                // upload, so the same object carries the new stamp afterwards; if stamping fails,
                // nothing is uploaded and false is returned. This method does not touch the busy
                // flag.
                bool hasDateTimeSetCorrectly = SetTimeStampFromSettings(localSettings, DateTime.Now);
                if (hasDateTimeSetCorrectly)
                {
                    bool response = await FirebaseHandler.Instance.AddOrUpdateAppSettingsDictionaryAsync(localSettings, "settings");
                    return response;
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            return false;
        }

        /// <summary>
        /// Check if the firebase settings base64 string hold the correct decryption key.
        /// </summary>
        protected async Task<bool> TryFirebaseSettingsDecrytptionAsync(Dictionary<string, Tuple<object, Type>> settings, string key)
        {
            try
            {
                // Tries to load the given settings with the candidate key and no source generation
                // context; any exception is logged and counts as a wrong key.
                bool test = await SettingsApp.TryLoadSettingsAsync(settings, sourceGenerationContext: null, key);
                return test;
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            return false;
        }

        /// <summary>
        /// Compares the Firebase time stamps in the local settings against the cloud settings.
        /// </summary>
        protected bool CompareTimeStampFromFirebaseSettings(Dictionary<string, Tuple<object, Type>> localSettings, Dictionary<string, Tuple<object, Type>> cloudSettings)
        {
            try
            {
                // Missing or unparsable stamps become DateTime.MinValue, so when both sides lack a
                // stamp, MinValue >= MinValue gives true.
                DateTime localTimeStamp = GetTimeStampFromSettings(localSettings),
                    cloudTimeStamp = GetTimeStampFromSettings(cloudSettings);
                // True means the local copy is at least as new as the cloud one; for example,
                // local 10:00 against cloud 09:00 returns true, and equal stamps also return true.
                // An exception also yields true.
                return localTimeStamp >= cloudTimeStamp;
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            return true;
        }

        /// <summary>
        /// Set the timestamp value in the settings.
        /// </summary>
        protected bool SetTimeStampFromSettings(Dictionary<string, Tuple<object, Type>> settings, DateTime dt, string settingsKey = "AR_v1_App_LastSettingsChange")
        {
            try
            {
                // Matching uses Contains, not equality, so any key that contains the setting name
                // counts. When nothing matches, FirstOrDefault returns a default pair whose Key is
                // null, which is why Key is checked instead of HasValue.
                KeyValuePair<string, Tuple<object, Type>>? foundValue = settings.FirstOrDefault((kp) => kp.Key.Contains(settingsKey));
                if (foundValue?.Key is not null)
                {
                    // Override the settings value
                    settings[foundValue.Value.Key] = new Tuple<object, Type>(dt, typeof(DateTime));
                    return true;
                }
                else
                {
                    // Add new value to the list
                    return settings.TryAdd(settingsKey, new Tuple<object, Type>(dt, typeof(DateTime)));
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            return false;
        }

        /// <summary>
        /// Gets the DateTime parameter based on the settings value
        /// </summary>
        protected DateTime GetTimeStampFromSettings(Dictionary<string, Tuple<object, Type>> settings, string settingsKey = "AR_v1_App_LastSettingsChange")
        {
            DateTime result = DateTime.MinValue;
            try
            {
                // A null dictionary or a missing key both leave foundSetting null, and result
                // stays DateTime.MinValue.
                var foundSetting = settings?.FirstOrDefault((kp) => kp.Key.Contains(settingsKey)).Value;
                // Stamps may arrive as strings, for example after deserialization, and are then
                // parsed; a string that fails to parse leaves MinValue. A DateTime value is taken
                // as it is.
                if (foundSetting?.Item1 is string strValue && DateTime.TryParse(strValue, out DateTime dt))
                    result = dt;
                else if (foundSetting?.Item1 is DateTime dtValue)
                    result = dtValue;
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// Gets the hashed form of the provided user id. This value can be used as an additional identifier.
        /// </summary>
        /// <param name="hashString">The string for the salt generation process. If not provided the application key is used</param>
        /// <returns>The hashed for of the clear string or null in case of an error</returns>
        protected string GetHashedPasswordFromUserId(string userId, string hashString = null)
        {
            try
            {
                // A null or empty id skips hashing and returns null.
                if (!string.IsNullOrEmpty(userId))
                {
                    // Only null switches to the default application hash string; any other value,
                    // including an empty one, is passed on unchanged.
                    if(hashString is null)
                        hashString = Models.Encryption.EncryptionHashManager.Hash();

                    // The hex string is turned into salt bytes, the id is salted with them, and
                    // the resulting bytes are converted back into a hex string.
                    byte[] salt = EncryptionManager.GetSaltFromHexString(hashString);
                    return EncryptionManager.GetHexStringFromSalt(EncryptionManager.SaltWithPasswordString(userId, salt));
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            return null;
        }

        /// <summary>
        /// Gets the hashed form of the user id. This value can be used as an additional identifier.
        /// </summary>
        /// <param name="hashString">The string for the salt generation process. If not provided the application key is used</param>
        /// <returns>The hashed for of the clear string or null in case of an error</returns>
        protected string GetHashedPasswordFromUser(UserCredential user, string hashString = null)
        {
            try
            {
                if (user?.User is not null)
                {
                    // Anonymous users never get a hash, so for them, as for a missing user, the
                    // method returns null.
                    if (user.User?.IsAnonymous == false)
                    {
                        return GetHashedPasswordFromUserId(user.User.Uid, hashString);
                    }
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            return null;
        }

        /// <summary>
        /// Any enum value without its own arm falls back to its plain ToString name instead of a
        /// localized text.
        /// </summary>
        public static string GetLocalizedCalculationAttributeType(CalculationAttributeType type) => type switch
        {
            CalculationAttributeType.All => Strings.All,
            CalculationAttributeType.Machine => Strings.Machine,
            CalculationAttributeType.Material => Strings.Material,
            CalculationAttributeType.Energy => Strings.Energy,
            CalculationAttributeType.Workstep => Strings.Workstep,
            CalculationAttributeType.Margin => Strings.Margin,
            CalculationAttributeType.Tax => Strings.Tax,
            CalculationAttributeType.CustomAddition => Strings.CustomAddition,
            CalculationAttributeType.FixCost => Strings.FixCost,
            CalculationAttributeType.ProcedureSpecific => Strings.ProcedureSpecific,
            CalculationAttributeType.Additional => Strings.Additional,
            CalculationAttributeType.HandlingFee => Strings.HandlingFee,
            _ => type.ToString(),
        };

        /// <summary>
        /// Each server is refreshed in its own thread-pool task, and the tasks are awaited
        /// together. RefreshServerAsync catches errors per server, so one failing server does not
        /// stop the others. A null collection makes Cast throw, and that is logged here.
        /// </summary>
        protected static async Task RefreshAllServersAsync(ObservableCollection<IPrint3dServerClient> servers)
        {
            try
            {
                List<Task> tasks = new();
                // Add all tasks to the list without awaiting each one.
                tasks.AddRange(servers.Cast<IPrint3dServerClient>().Select(server =>
                {
                    return Task.Run(async () =>
                    {
                        await RefreshServerAsync(server);
                    });
                }));
                // Wait for all of the tasks to complete at once.
                if (tasks?.Count > 0)
                    await Task.WhenAll(tasks);
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
        }

        protected static async Task RefreshServerAsync(IPrint3dServerClient server)
        {
            try
            {
                if (server is null)
                    return;
                // Each of the following steps depends on the online check: an offline server gets
                // no further calls.
                await server.CheckOnlineAsync(2500);
                if (server.IsOnline)
                {
                    // A printer is activated with the arguments -1 and true only when the server
                    // has none active yet.
                    if (server.ActivePrinter is null)
                        await server.SetPrinterActiveAsync(-1, true);
                    // Listening is started only once per server, and RefreshAllAsync runs right
                    // after it starts. A server that is already listening is not refreshed again
                    // by this method.
                    if (!server.IsListening)
                    {
                        await server.StartListeningAsync(true);
                        await server.RefreshAllAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
        }

        protected static async Task StopAllServersAsync(ObservableCollection<IPrint3dServerClient> servers)
        {
            try
            {
                // The stops run in parallel, but unlike the refresh path there is no per-server
                // catch. A failing stop surfaces from WhenAll after all tasks have ended and is
                // logged once here.
                List<Task> tasks = new();
                // Add all tasks to the list without awaiting each one.
                tasks.AddRange(servers.Cast<IPrint3dServerClient>().Select(server =>
                {
                    return Task.Run(async () =>
                    {
                        // Servers that are not listening are skipped, so calling this method again
                        // is harmless.
                        if (server.IsListening)
                            await server.StopListeningAsync();
                    });
                }));
                // Wait for all of the tasks to complete at once.
                if (tasks?.Count > 0)
                    await Task.WhenAll(tasks);
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
        }

        protected static async Task StopServerAsync(IPrint3dServerClient server)
        {
            try
            {
                // A null server is ignored rather than logged.
                if (server is null)
                    return;
                if (server.IsListening)
                    await server.StopListeningAsync();
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
        }

        public async Task OnLoadedAsync()
        {
            try
            {
                await SetBusyAsync(true);
                // The view model reloads from the instance data only when AppData reports no
                // pending changes; if changes exist, the current view model state is left as it
                // is.
                bool hasDataChanged = AppData.DataChanged;
                if(!hasDataChanged)
                    await DispatchManager.Instance.DispatchAsync(UpdateFromInstanceData);
                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    Message = $"{AppInfo.Current.Name}: {nameof(OnLoadedAsync)} called from {nameof(AppViewModel)}.",
                    SourceName = nameof(OnLoadedAsync),
                });
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            await SetBusyAsync(false);
        }
        #endregion
        #endregion

        #region Callbacks
        /// <summary>
        /// CommunityToolkit calls these generated partial hooks after each Selected property
        /// changes. IsPrinterSelected updates every time, while AppData is written only outside
        /// loading, so filling the view model from stored data does not write those values straight
        /// back.
        /// </summary>
        partial void OnSelectedPrinterChanged(global::TelmeNia.Print3d.SQLite.Printer3d value)
        {
            IsPrinterSelected = value is not null;
            if (!IsLoading)
                AppData.Printer = value;
        }

        partial void OnSelectedManufacturerChanged(global::TelmeNia.Print3d.SQLite.Manufacturer value)
        {
            if (!IsLoading)
                AppData.Manufacturer = value;
        }

        partial void OnSelectedMaterialChanged(global::TelmeNia.Print3d.SQLite.Material3d value)
        {
            if (!IsLoading)
                AppData.Material = value;
        }

        partial void OnSelectedWorkstepChanged(global::TelmeNia.Print3d.SQLite.Workstep value)
        {
            if (!IsLoading)
                AppData.Workstep = value;
        }

        partial void OnSelectedWorkstepUsageChanged(global::TelmeNia.Print3d.SQLite.WorkstepUsage value)
        {
            if (!IsLoading)
                AppData.WorkstepUsage = value;
        }

        partial void OnSelectedWorkstepCategoryChanged(global::TelmeNia.Print3d.SQLite.WorkstepCategory value)
        {
            if (!IsLoading)
                AppData.WorkstepCategory = value;
        }

        partial void OnSelectedHourlyMachineRateChanged(global::TelmeNia.Print3d.SQLite.HourlyMachineRate value)
        {
            if (!IsLoading)
                AppData.HourlyMachineRate = value;
        }

        partial void OnSelectedPrintInfoChanged(global::TelmeNia.Print3d.SQLite.Print3dInfo value)
        {
            if (!IsLoading)
                AppData.PrintInfo = value;
        }

        partial void OnSelectedFileChanged(global::TelmeNia.Print3d.SQLite.File3d value)
        {
            if (!IsLoading)
                AppData.File = value;
        }

        partial void OnSelectedCustomerChanged(global::TelmeNia.Print3d.SQLite.Customer3d value)
        {
            // The customer flag follows the selection even during loading, just as the printer
            // flag does.
            IsCustomerSelected = value is not null;
            if (!IsLoading)
                AppData.Customer = value;
        }

        partial void OnSelectedCalculationChanged(global::TelmeNia.Print3d.SQLite.Calculation3dEnhanced value)
        {
            if (!IsLoading)
                AppData.Calculation = value;
        }

        partial void OnSelectedCalculationProfileChanged(global::TelmeNia.Print3d.SQLite.Calculation3dProfile value)
        {
            if (!IsLoading)
                AppData.CalculationProfile = value;
        }

        partial void OnSelectedItemChanged(Item3d value)
        {
            if (!IsLoading)
                AppData.Item = value;
        }

        partial void OnSelectedItemUsageChanged(Item3dUsage value)
        {
            if (!IsLoading)
                AppData.ItemUsage = value;
        }

        partial void OnSelectedProcedureAdditionChanged(global::TelmeNia.Print3d.SQLite.ProcedureAddition value)
        {
            if (!IsLoading)
                AppData.ProcedureAddition = value;
        }

        partial void OnSelectedProcedureCalculationParameterChanged(global::TelmeNia.Print3d.SQLite.ProcedureCalculationParameter value)
        {
            if (!IsLoading)
                AppData.ProcedureCalculationParameter = value;
        }

        /// <summary>
        /// Selecting a storage rebuilds StorageLocations as a new collection from its Locations; a
        /// null storage or a storage with null Locations yields an empty collection, so the bound
        /// list never holds stale locations.
        /// </summary>
        partial void OnSelectedStorageChanged(Storage3d value)
        {
            if (!IsLoading)
                AppData.Storage = value;

            StorageLocations = value?.Locations is not null ? new(value?.Locations) : [];

            HasStorageSelected = value is not null;
        }

        partial void OnSelectedStorageLocationChanged(Storage3dLocation value)
        {
            if (!IsLoading)
                AppData.StorageLocation = value;

            // Same drill-down one level deeper: the items of the chosen location replace
            // StorageItems, or an empty collection when there is no location or it has no items.
            StorageItems = value?.Items is not null ? new(value?.Items) : [];

            HasStorageLocationSelected = value is not null;
        }

        partial void OnSelectedStorageItemChanged(Storage3dItem value)
        {
            if (!IsLoading)
                AppData.StorageItem = value;

            // The transactions of the chosen item replace StorageTransactions, and
            // HasStorageItemSelected tracks whether any item is chosen.
            StorageTransactions = value?.Transactions is not null ? new(value?.Transactions) : [];

            HasStorageItemSelected = value is not null;
        }
        #endregion
    }
}
