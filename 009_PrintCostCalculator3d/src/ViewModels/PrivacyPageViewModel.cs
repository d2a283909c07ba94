using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System.Text;
using System.Text.Json;

namespace PrintCostCalculator3d.ViewModels;

#if WINDOWS
[WinRT.GeneratedBindableCustomProperty]
#endif
public partial class PrivacyPageViewModel : AppViewModel
{
    public PrivacyPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
    }

    #region Commands
    [RelayCommand]
    Task<bool> ShowPrivacySettings() => ShellNavigator.Instance.GoToAsync("AdjustPrivacyModalPage");

    [RelayCommand]
    Task OpenWebSite() => ConfirmExternalUriHelper.OpenExternalUriAsync("https://www.printcalc.example/privacy/", true);

    [RelayCommand]
    async Task DownloadFirebaseData()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);

            // Requires a signed-in, non-anonymous user. A null user or a null IsAnonymous falls
            // through to the must-be-logged-in dialog.
            if (IsLoggedIn && CurrentUser?.User?.IsAnonymous is not null && CurrentUser?.User?.IsAnonymous == false)
            {
                // A null serialization result is treated the same as having no stored data.
                string? data = JsonConvertHelper.ToSettingsString(await FirebaseHandler.Instance.GetUserDataAsync<FirebaseUserData>());
                if (data is not null)
                {
                    // Encoding.Default is UTF-8 on .NET Core and later, which matches the
                    // application/json content type.
                    using (MemoryStream stream = new(Encoding.Default.GetBytes(data)))
                    {
                        // The file name is built from the display name, for example
                        // "Alex_data.json". The stream stays open until the save-and-show step
                        // returns.
                        if (await FileHelper.SaveAndShowFileAsync(FileSaver.Default, $"{CurrentUser.User.Info.DisplayName}_data.json", stream, Launcher.Default, Strings.OpenFile, null, contentType: "application/json"))
                        {
                            await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogDataDownloadSucceededHeadline, Strings.DialogDataDownloadSucceededContent, Strings.OK);

                        }
                        else
                        {
                            await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogDataSavingFailedHeadline, Strings.DialogDataSavingFailedHeadline, Strings.OK);
                        }
                    }
                }
                else
                {
                    await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogNoUserDataFoundHeadline, Strings.DialogNoUserDataFoundContent, Strings.OK);
                }
            }
            else
            {
                await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogMustBeLoggedInToPerformActionHeadline, Strings.DialogMustBeLoggedInToPerformActionContent, Strings.OK);
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false);
        }
        await SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    async Task DeleteFirebaseData()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);

            if (IsLoggedIn && CurrentUser?.User?.IsAnonymous is not null && CurrentUser?.User?.IsAnonymous == false)
            {
                if (await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogDeleteCloudDateHeadline, 
                    Strings.DialogDeleteCloudDateContent, Strings.Delete, Strings.Cancel))
                {
                    // The stored cloud data is replaced with an empty FirebaseUserData instead of
                    // calling a separate delete.
                    FirebaseUserData dummy = new();
                    // First overwrite the stored data with dummy content
                    await FirebaseHandler.Instance.AddOrUpdateUserDataAsync(dummy);
                    // The sign-out and the disabling of Firebase happen only after the overwrite.
                    // If the overwrite throws, the exception is logged and the user stays signed
                    // in.
                    await LogoutFirebase();
                    EnableFirebase = false;
                    // The success dialog is shown only after all three steps have completed
                    // without an exception.
                    await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogDataDeletionSucceededHeadline, Strings.DialogDataDeletionSucceededContent, Strings.OK);
                }
            }
            else
            {
                await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogMustBeLoggedInToPerformActionHeadline, Strings.DialogMustBeLoggedInToPerformActionContent, Strings.OK);
            }

        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false);
        }
        await SetBusyAsync(false, Dispatcher);
    }
    #endregion
}
