/*
 * Runs a modal page that shows and manages license state. The constructor loads settings. On
 * appearing, the page reloads settings, or on its first appearance runs Refresh instead. Refresh
 * fills the license fields from an in-app purchase, using the device id as key, or from a server
 * check of the current license, which it also writes to encrypted settings. Activate and
 * deactivate call the license manager and then update the same fields; activation finishes through
 * Refresh. Each operation sets busy state first and clears it afterwards, even when an exception
 * was caught and logged.
 */
using PrintCostCalculator3d.Services;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Licensing.Enums;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using System;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class LicenseDetailsModalPageViewModel : BaseViewModel
{
    #region Properties
    #region ObservableProperties
    /// <summary>
    /// Changing this re-evaluates RefreshCommand's CanExecute, so Refresh cannot be started again
    /// while it is true; Refresh itself resets it to false at the end.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    bool isRefreshing = false;

    [ObservableProperty]
    bool hasChanges = false;

    [ObservableProperty]
    bool isEdit = false;

    [ObservableProperty]
    bool askOnLeaving = true;
    #endregion

    #endregion
    public LicenseDetailsModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        IsLoading = true;
        LoadSettings();
        IsLoading = false;
    }

    #region Commands

    /// <summary>
    /// Persists nothing itself; it only navigates back.
    /// </summary>
    [RelayCommand]
    Task<bool> Save() => Back();

    bool RefreshCommand_CanExcecute() => !IsRefreshing;

    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    async Task Refresh()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);

            // In the purchase branch no server call is made, the license is marked valid
            // unconditionally, and settings are not saved.
            if (ProUpgradeInAppPurchased)
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    LicenseKey = DeviceProviderService.GetDeviceId() ?? string.Empty;
                    LastLicenseCheck = DateTime.Now;
                    LicenseValid = true;
                });

            }
            else if (LicenseManager?.CurrentLicense is not null)
            {
                // A null result counts as invalid when LicenseValid is assigned below.
                var result = await LicenseManager.CheckLicenseAsync(LicenseManager.CurrentLicense, LicenseServerTarget.Cloudflare);
                await DispatchManager.Instance.DispatchAsync(async () =>
                {
                    LicenseKey = LicenseManager?.CurrentLicense?.License ?? string.Empty;
                    LastLicenseCheck = DateTime.Now;
                    LicenseValid = result?.Valid ?? false;
                    SettingsApp.LicenseInfo = LicenseManager.CurrentLicense.ToSettingsString() ?? string.Empty;
                    await SettingsApp.SaveSettingsEncryptedAsync(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password);
                });
            }

        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        // Placed after the try/catch, so busy state and IsRefreshing are cleared on both success
        // and failure.
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        });
    }

    [RelayCommand]
    async Task DeactivateLicense()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            bool answer = await ShellNavigator.Instance.DisplayAlertAsync(
                Strings.DialogDeactivateLicenseHeadline,
                Strings.DialogDeactivateLicenseContent,
                Strings.Deactiviate,
                Strings.Cancel);
            if (answer && LicenseManager?.CurrentLicense is not null)
            {
                var result = await LicenseManager.DeactivateLicenseAsync(LicenseManager.CurrentLicense, LicenseServerTarget.Cloudflare);
                await DispatchManager.Instance.DispatchAsync(async () =>
                {
                    LicenseKey = LicenseManager?.CurrentLicense?.License ?? string.Empty;
                    LastLicenseCheck = DateTime.Now;
                    // Keeps the license valid only if it was valid before and deactivation did not
                    // succeed. For example, Success true gives false, while a null result leaves
                    // the previous value unchanged.
                    LicenseValid = (!(result?.Success ?? false)) && LicenseValid;
                    SettingsApp.LicenseInfo = LicenseManager?.CurrentLicense?.ToSettingsString() ?? string.Empty;
                    SettingsApp.App_LastSettingsChange = DateTime.Now;
                    await SettingsApp.SaveSettingsEncryptedAsync(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password);
                });
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    async Task ActivateLicense()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            if (LicenseManager?.CurrentLicense is not null)
            {
                var result = await LicenseManager.ActivateLicenseAsync(LicenseManager.CurrentLicense, LicenseServerTarget.Cloudflare);
                // Refresh rechecks the license and saves settings. It also clears busy state, and
                // the call after the catch clears it again.
                await Refresh();
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    Task<string?> ShowLicense() => ShellNavigator.Instance.DisplayPromptAsync(
        Strings.License,
        Strings.LicenseKey,
        Strings.OK,
        Strings.Cancel,
        null,
        -1,
        null,
        LicenseKey);

    [RelayCommand]
    Task<bool> EnterLicense() => ShellNavigator.Instance.GoToAsync(nameof(PrintCostCalculator3d.Views.Modals.EnterLicenseModalPage));

    public async Task OnAppearing()
    {
        try
        {
            base.OnAppearing();
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(true);
                // Copies LicenseValid as it stands before settings are reloaded or refreshed.
                HasLicense = LicenseValid;
            });
            // IsStartUp is cleared at the end of this method, so only the first appearance
            // triggers a server refresh; later ones just reload settings on the dispatcher.
            if (!IsStartUp)
            {
                await DispatchManager.Instance.DispatchAsync(LoadSettings);
            }
            else
            {
                await Refresh();
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        DispatchManager.Instance.Dispatch(() =>
        {
            IsStartUp = false;
            SetBusy(false);
        });
    }
    #endregion
}
