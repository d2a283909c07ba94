/*
 * Extends the app view model with three async operations: deleting a workstep, signing in to
 * Firebase by email, and connecting a 3D print server client. Deletion removes the row, reloads
 * the list from the database and then logs. Login marks the view model busy and passes Firebase a
 * callback that loads the app settings, using a passphrase decrypted only when an encryption
 * password is set. It then stores the resulting user and runs the success or failure callback,
 * either directly or on the thread pool. Server subscription attaches an error logger before any
 * network call.
 */
using System;
using System.Threading.Tasks;
using TelmeNia.Maui;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.Input;
using Firebase.Auth;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;


namespace PrintCostCalculator3d.ViewModels
{
    public partial class AppViewModel : BaseViewModel, IQueryAttributable
    {
        public async Task DeleteItem(Workstep workstep)
        {
            // The list is reloaded only after the delete finishes, so the reloaded worksteps no
            // longer include the removed one.
            await DatabaseHandler.Instance.DeleteWorkstepAsync(workstep);
            await LoadWorkstepsFromDatabase();
            EventManager.Instance.LogInfo(new()
            {
                Message = $"{Microsoft.Maui.ApplicationModel.AppInfo.Current.Name}: Workstep deleted: '{workstep.Name}' (ID:{workstep.Id}).",
                SourceName = nameof(DeleteItem),
            }, false);
        }

        public async Task<UserCredential> LoginWithEmail(
            string username,
            string password, 
            bool subscribeSettingsChanges = true,
            Func<Task> onSuccess = null,
            bool inBackground = true,
            Func<Task> onFail = null
            )
        {
            UserCredential userInfo = null;
            // An empty username or password skips everything, including the busy flag, and returns
            // null.
            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
            {
                try
                {
                    await SetBusyAsync(true, Dispatcher);
                    userInfo = await FirebaseHandler.Instance.LoginWithEmailAndPasswordAsync(
                        username,
                        password,
                        async (args) =>
                        {
                            // If Encryption_Password is set, the stored Firebase_PassPhrase is
                            // treated as encrypted and decrypted with a salt from that password;
                            // otherwise it is used as stored.
                            string passPhrase = !string.IsNullOrEmpty(SettingsApp.Encryption_Password)
                                ? EncryptionManager.DecryptStringFromBase64String(
                                    SettingsApp.Firebase_PassPhrase,
                                    EncryptionManager.GetSaltFromHexString(SettingsApp.Encryption_Password),
                                    256)
                                : SettingsApp.Firebase_PassPhrase;

                            // The Firebase handler invokes this callback and supplies the tuple
                            // whose two items are passed to the settings loader.
                            await MauiSettingsGeneric<SettingsApp>.LoadSettingsAsync(args.Item1, args.Item2, SourceGeneration.AppSourceGenerationContext.Default, true, passPhrase);
                        },
                        subscribeSettingsChanges);
                    // Assigned through the dispatcher even when userInfo is null, so a failed
                    // login also clears CurrentUser.
                    await DispatchManager.Instance.DispatchAsync(() => CurrentUser = userInfo, false);
                    if (userInfo is not null)
                    {
                        if (onSuccess is not null)
                        {
                            if (inBackground)
                                await Task.Run(onSuccess);
                            else await onSuccess();
                        }
                    }
                    else
                    {
                        if (onFail is not null)
                        {
                            if (inBackground)
                                await Task.Run(onFail);
                            else await onFail();
                        }
                    }
                }
                catch (FirebaseAuthHttpException execption)
                {
                    // An auth failure is caught and logged here, so a rejected login returns
                    // null and onFail is called.
                    EventManager.Instance.LogError(execption);
                    if (onFail is not null)
                    {
                        if (inBackground)
                            await Task.Run(onFail);
                        else await onFail();
                    }
                }
                catch (Exception exc)
                {
                    // Other exceptions are only logged: onFail is not called, and the method
                    // returns whatever userInfo holds.
                    EventManager.Instance.LogError(exc);
                }
                // Runs after either catch completes, so a logged failure still clears the busy
                // state.
                await SetBusyAsync(false, Dispatcher);
            }
            return userInfo;
        }

        public async Task SubscribeToPrint3dServer(TelmeNia.API.Print3dServer.Core.Interfaces.IPrint3dServerClient server)
        {
            server.Error += (object sender, EventArgs e) =>
            {
                if (e is System.IO.ErrorEventArgs args)
                {
                    EventManager.Instance.LogError(new Exception($"Print3d Server '{server.ServerName}' Error: {args}"));
                }
            };
            // Online state must be checked first, because an offline server gets nothing beyond
            // the error handler.
            await server.CheckOnlineAsync();
            if (server.IsOnline)
            {
                // An existing active printer is kept; one is set only when none is active.
                if(server.ActivePrinter == null)
                    await server.SetPrinterActiveAsync();
                if(!server.IsListening)
                {
                    // A full refresh follows only a fresh start of listening, not a server that is
                    // already listening.
                    await server.StartListeningAsync();
                    await server.RefreshAllAsync();
                }
            }
        }
    }
}
