/*
 * View model for a modal in which the user enters, activates, checks, deactivates and views a
 * license key. Each edit to License runs a regex check that sets LicenseFormatValid and
 * LicenseEmpty, and these two flags decide whether the Save command is enabled. Save builds a
 * LicenseInfo and asks LicenseManager to activate it. On success it persists the license encrypted
 * in SettingsApp, sets it as the current license and broadcasts a LicenseChangedMessage. Refresh,
 * ActivateLicense and DeactivateLicense act on LicenseManager.CurrentLicense and save what
 * results. Every command and OnAppearing wrap their work in busy state and log exceptions instead
 * of rethrowing them.
 */
using PrintCostCalculator3d.Services;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Licensing;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Messages;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class EnterLicenseModalPageViewModel : AppViewModel
    {
        #region Properties
        /// <summary>
        /// Changing this value re-evaluates RefreshCommand, which stays disabled while the value is
        /// true.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        public partial bool IsRefreshing { get; set; }

        [ObservableProperty]
        public partial string License { get; set; }
        /// <summary>
        /// Runs after every change to License. Only a value that matches the regex is copied into
        /// LicenseKey, so LicenseKey keeps the last well-formed entry while the user types. For
        /// example, a null value leaves LicenseKey unchanged and sets LicenseFormatValid to false
        /// and LicenseEmpty to true.
        /// </summary>
        partial void OnLicenseChanged(string? value)
        {
            if (value is not null && RegexHelperApp.LicenseKeyGeneratedRegex().IsMatch(value))
            {
                LicenseKey = value;
                LicenseFormatValid = true;
            }
            else
            {
                LicenseFormatValid = false;
            }
            // This flag is computed apart from the format check, so both flags are refreshed on
            // every edit whatever the regex result.
            LicenseEmpty = string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Starts false, so Save stays disabled until a value matching the regex has been entered.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial bool LicenseFormatValid { get; set; } = false;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial bool LicenseEmpty { get; set; }

        [ObservableProperty]
        public partial string LicenseStatusMessage { get; set; } = string.Empty;

        /// <summary>
        /// Set only by Save, from the success flag of the activation result.
        /// </summary>
        [ObservableProperty]
        public partial bool LicenseStatus { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Assigning License from LicenseKey after LoadSettings triggers OnLicenseChanged, so the
        /// validity flags match whatever key is loaded when the modal opens.
        /// </summary>
        public EnterLicenseModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider)
            : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;

            // Load settings
            LoadSettings();

            License = LicenseKey;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Save needs both a well-formed key and a non-empty entry.
        /// </summary>
        private bool SaveCommand_CanExecute() => LicenseFormatValid && !LicenseEmpty;
        [RelayCommand(CanExecute = nameof(SaveCommand_CanExecute))]
        private async Task Save()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                // If License is empty, the alert formats LicenseKey into its text, and nothing is
                // activated.
                if (string.IsNullOrEmpty(License))
                {
                    await ShellNavigator.Instance.DisplayAlertAsync(
                        Strings.DialogLicenseKeyInvalidHeadline,
                        string.Format(Strings.DialogLicenseKeyInvalidFormatContent, LicenseKey),
                        Strings.OK);
                }
                else
                {
                    // The product code comes from the "PrintCostCalculator3d" secret section and
                    // the device id is used as Domain. A missing value becomes an empty string.
                    // IsValid starts false and is left to the license manager.
                    SecretAppSetting? secretApp = SecretAppSettingReader.ReadSection<SecretAppSetting>("PrintCostCalculator3d");

                    var license = new LicenseInfo
                    {
                        LastCheck = DateTimeOffset.Now,
                        ProductCode = secretApp?.LicenseManagerProductCode ?? string.Empty,
                        Domain = DeviceProviderService.GetDeviceId() ?? string.Empty,
                        License = License,
                        IsValid = false,
                    };
                    // With no LicenseManager nothing is activated, and control falls through to
                    // the closing step.
                    if (LicenseManager is not null)
                    {
                        var result = await LicenseManager.ActivateLicenseAsync(license);

                        // The status properties are set through the dispatcher. A null result
                        // counts as a failure and shows Strings.Unknown.
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            LicenseStatus = result?.Success ?? false;
                            LicenseStatusMessage = result?.Message ?? Strings.Unknown;
                        });

                        if (result?.Success == true)
                        {
                            // LicenseKey and the encrypted settings change only after the server
                            // reports success.
                            await DispatchManager.Instance.DispatchAsync(async () =>
                            {
                                // Save settings
                                LicenseKey = License;
                                SettingsApp.LicenseInfo = license?.ToSettingsString() ?? string.Empty;
                                SettingsApp.App_LastSettingsChange = DateTime.Now;
                                await SettingsApp.SaveSettingsEncryptedAsync(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password);
                            });

                        }
                        else
                        {
                            // On failure the user is alerted and busy state is cleared. The early
                            // return skips Close, so the modal stays open for another attempt.
                            await ShellNavigator.Instance.DisplayAlertAsync(
                                Strings.LicenseKeyInvalidOrOfflineDialogHeadline,
                                Strings.LicenseKeyInvalidOrOfflineDialogContent,
                                Strings.OK);

                            await DispatchManager.Instance.DispatchAsync(async () =>
                            {
                                SetBusy(false);
                                IsRefreshing = false;
                            });
                            return;
                        }
                        await DispatchManager.Instance.DispatchAsync(() => {
                            // The current license is replaced only after the settings save has
                            // been dispatched. The message is sent afterwards so that listeners
                            // see the new license.
                            LicenseManager.CurrentLicense = license;
                        });

                        WeakReferenceMessenger.Default.Send(new LicenseChangedMessage(license));
                    }
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Reached after a successful activation, an empty License, a null LicenseManager or a
            // caught exception. In each of these cases the modal closes.
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
            await Close();
        }

        /// <summary>
        /// Refresh can run only while no refresh is in progress.
        /// </summary>
        private bool RefreshCommand_CanExcecute() => !IsRefreshing;
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        private async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                // With no current license, Refresh only toggles busy state.
                if (LicenseManager?.CurrentLicense is not null)
                {
                    var result = await LicenseManager.CheckLicenseAsync(LicenseManager.CurrentLicense);

                    await DispatchManager.Instance.DispatchAsync(async () =>
                    {
                        // Mirrors the check into the view state: the key, the time of the check
                        // and validity, where a null result counts as invalid. The updated license
                        // is then stored encrypted.
                        LicenseKey = LicenseManager?.CurrentLicense?.License ?? string.Empty;
                        LastLicenseCheck = DateTimeOffset.Now;
                        LicenseValid = result?.Valid ?? false;

                        // Save settings
                        SettingsApp.LicenseInfo = LicenseManager.CurrentLicense?.ToSettingsString() ?? string.Empty;
                        SettingsApp.App_LastSettingsChange = DateTime.Now;
                        await SettingsApp.SaveSettingsEncryptedAsync(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password);
                    });
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        [RelayCommand]
        private async Task DeactivateLicense()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                // The confirmation dialog is shown first. The null check on CurrentLicense is
                // evaluated only after the user confirms, so the dialog appears even when no
                // license is loaded.
                if (await ShellNavigator.Instance.DisplayAlertAsync(
                        Strings.DialogDeactivateLicenseHeadline,
                        Strings.DialogDeactivateLicenseContent,
                        Strings.Deactiviate,
                        cancel: Strings.Cancel)
                    && LicenseManager?.CurrentLicense is not null)
                {
                    var result = await LicenseManager.DeactivateLicenseAsync(LicenseManager.CurrentLicense);

                    await DispatchManager.Instance.DispatchAsync(async () =>
                    {
                        LicenseKey = LicenseManager?.CurrentLicense?.License ?? string.Empty;
                        LastLicenseCheck = DateTimeOffset.Now;
                        // The license becomes invalid only when deactivation succeeds. If Success
                        // is true, !true && LicenseValid gives false. If Success is false or the
                        // result is null, true && LicenseValid keeps the previous value.
                        LicenseValid = !(result?.Success ?? false) && LicenseValid;

                        // Save settings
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
        private async Task ActivateLicense()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                if (LicenseManager?.CurrentLicense is not null)
                {
                    // The activation result is not inspected. Refresh then re-checks the license
                    // and saves whatever state the server reports.
                    await LicenseManager.ActivateLicenseAsync(LicenseManager.CurrentLicense);
                }
                await Refresh();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        [RelayCommand]
        private async Task ShowLicense()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                // Shows the stored LicenseKey as the prompt's initial value.
                await ShellNavigator.Instance.DisplayPromptAsync(
                    title: Strings.License,
                    message: Strings.LicenseKey,
                    accept: Strings.OK,
                    cancel: Strings.Cancel,
                    placeholder: null,
                    initialValue: LicenseKey
                    );
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }
        #endregion

        #region Misc
        /// <summary>
        /// Called when the page appears. HasLicense takes a snapshot of LicenseValid. When
        /// IsStartUp is false, settings are reloaded on the dispatcher. When IsStartUp is true and
        /// a key is stored, Refresh checks it instead. The end of the method clears IsStartUp, so
        /// later appearances take the reload branch.
        /// </summary>
        public async Task OnAppearing()
        {
            try
            {
                base.OnAppearing();
                DispatchManager.Instance.Dispatch(() =>
                {
                    SetBusy(true);
                    HasLicense = LicenseValid;
                });
                if (!IsStartUp)
                {
                    await DispatchManager.Instance.DispatchAsync(LoadSettings);
                }
                else if (!string.IsNullOrEmpty(LicenseKey))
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
}
