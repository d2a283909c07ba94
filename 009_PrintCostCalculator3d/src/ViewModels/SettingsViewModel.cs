/*
 * Backs the settings screen: it holds the demo-mode switch, exposes relay commands that open
 * settings sub-pages or external web pages, and offers a command that deletes all stored settings
 * after the user confirms. A demo-mode change is written to SettingsApp as soon as it happens.
 * While the constructor runs, IsLoading is true, so copying the stored value into the switch does
 * not save it again. Each change also raises DemoModeToggled. OnDisappearing checks that flag and,
 * when it is set, broadcasts one DemoModeChangedMessage with the final value, then clears the
 * flag.
 */
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using System;
using System.Threading.Tasks;
using TelmeNia.Maui;
using PrintCostCalculator3d.Models.Messages;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class SettingsViewModel : BaseViewModel
    {

        #region Properties

        #region Settings

        #region General

        /// <summary>
        /// Bound to the demo-mode switch; the attribute also raises a change notification for
        /// DemoModeToggled whenever DemoMode changes.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(DemoModeToggled))]
        bool demoMode;
        /// <summary>
        /// Generated hook that runs after DemoMode takes a new value. The IsLoading check keeps the
        /// constructor's assignment from saving the value it has just read.
        /// </summary>
        partial void OnDemoModeChanged(bool value)
        {
            if (IsLoading == false)
            {
                SettingsApp.DemoMode_Enabled = value;
                // The lambda names the SettingsApp member to persist.
                SettingsApp.SaveSetting(setting => SettingsApp.DemoMode_Enabled);
            }
            // This line sits outside the IsLoading check, so the flag is raised on every change.
            // That includes the constructor's assignment when the stored value is true.
            DemoModeToggled = true;
        }

        /// <summary>
        /// Marks a change that has not yet been broadcast; OnDisappearing reads it and resets it.
        /// </summary>
        [ObservableProperty]
        bool demoModeToggled = false;

        #endregion

        #endregion

        #endregion

        #region Constructor

        public SettingsViewModel(
            Microsoft.Maui.Dispatching.IDispatcher dispatcher,
             IServiceProvider provider
            ) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            // Must be set before DemoMode is assigned below, so the change hook skips saving.
            IsLoading = true;
            LoadSettings();
            // The switch shows the stored demo mode (the base load reads it into IsDemoModeOn).
            DemoMode = IsDemoModeOn;
            // From here on, each user toggle is saved immediately by OnDemoModeChanged.
            IsLoading = false;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each navigation command hands a route name to the shared ShellNavigator and returns its
        /// bool task unchanged. The string must match the route of the target page.
        /// </summary>
        [RelayCommand]
        Task<bool> OpenCloudSyncSetupPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsCloudSyncPage");

        [RelayCommand]
        Task<bool> OpenCalculatorDefaultsPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsCalculatorDefaultsPage");


        [RelayCommand]
        Task<bool> OpenDefaultMaterialTypesPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsMaterialTypesModalPage");

        [RelayCommand]
        Task<bool> OpenProjectNamePage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsCalculatorProjectNamePage");

        [RelayCommand]
        Task<bool> OpenCalculatorExportPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsCalculatorExportPage");

        [RelayCommand]
        Task<bool> OpenCalculatorPrintFilePage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsCalculatorPrintFilePage");

        [RelayCommand]
        Task<bool> OpenCalculatorCurrencyPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsCalculatorCurrencyPage");

        [RelayCommand]
        Task<bool> OpenCalculatorClearPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsCalculatorClearPage");

        [RelayCommand]
        Task<bool> OpenSynchronizationLexOfficePage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsSynchronizationLexOfficePage");


        [RelayCommand]
        Task<bool> OpenSynchronizationSevDeskPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsSynchronizationSevDeskPage");


        [RelayCommand]
        Task<bool> OpenCrashAndAnalyticsPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsCrashAndAnalyticsPage");

        [RelayCommand]
        Task<bool> OpenDebuggerPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsDebuggerPage");

        [RelayCommand]
        Task<bool> OpenPermissionPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsPermissionPage");

        [RelayCommand]
        Task<bool> OpenAppLookAndFeelPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsLookAndFeelPage");


        [RelayCommand]
        Task<bool> OpenAppLanguagePage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsLanguagePage");

        [RelayCommand]
        Task<bool> OpenAppEntryPointPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsAppEntryPointPage");

        [RelayCommand]
        Task<bool> OpenDatabasePage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsDatabasePage");

        /// <summary>
        /// The route name here does not follow the Settings…Page pattern the other commands use.
        /// </summary>
        [RelayCommand]
        Task<bool> OpenPassPhrasePage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"FirebaseEncryptionModalPage");

        [RelayCommand]
        Task<bool> OpenExporterExcelPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsExporterExcelModalPage");


        [RelayCommand]
        Task<bool> OpenBackupPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsBackupPage");

        [RelayCommand]
        Task<bool> OpenRestorePage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsRestorePage");

        [RelayCommand]
        async Task OpenAdSetupPage()
        {
            try
            {
                await Task.Delay(10);
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
        }

        [RelayCommand]
        Task<bool> OpenHelpPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsHelpPage");

        [RelayCommand]
        Task<bool> OpenTermsOfServicePage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsSupportTermsOfUsePage");

        [RelayCommand]
        Task<bool> OpenFAQPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsSupportFAQPage");

        /// <summary>
        /// The external links go through ConfirmExternalUriHelper, and the command returns that
        /// helper's bool task.
        /// </summary>
        [RelayCommand]
        Task<bool> OpenProjectWebsite()
            => Utilities.ConfirmExternalUriHelper.OpenExternalUriAsync(@"https://code.example/calc-team/3dPrintCostCalculatorApp");

        [RelayCommand]
        Task<bool> OpenSubmitBug()
            => Utilities.ConfirmExternalUriHelper.OpenExternalUriAsync(@"https://code.example/calc-team/3dPrintCostCalculatorApp/issues/new?assignees=&labels=&template=bug_report.md&title=");

        [RelayCommand]
        Task<bool> OpenSubmitFeature()
            => Utilities.ConfirmExternalUriHelper.OpenExternalUriAsync(@"https://code.example/calc-team/3dPrintCostCalculatorApp/issues/new?assignees=calc-team&labels=enhancement&template=feature_request.md&title=%5BFeatureRequest%5D");

        [RelayCommand]
        async Task DeleteAllSettings()
        {
            try
            {
                // Busy state is raised before the confirmation dialog so the page shows it is
                // occupied while waiting.
                await SetBusyAsync(true, Dispatcher);
                bool delete = await NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(
                    Strings.DialogDeleteAllSettingsHeadline,
                    Strings.DialogDeleteAllSettingsContent,
                    Strings.DeleteAllSettings,
                    Strings.Cancel);
                // Choosing Cancel returns false and leaves the settings untouched.
                if (delete)
                {
                    // The DemoMode value held by this view model is not reloaded after the delete.
                    SettingsApp.DeleteSettings();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so control always reaches the busy reset
                // below.
                EventManager.Instance.LogError(ex);
            }
            // Placed outside the try block so the busy state is cleared after a confirm, a cancel
            // or an error.
            await SetBusyAsync(false, Dispatcher);
        }

        [RelayCommand]
        Task<bool> OpenAndroidSpecificPage()
            => NavigationManager.ShellNavigator.Instance.GoToAsync($"SettingsAndroidSpecificPage");

        #endregion

        #region Functions

        /// <summary>
        /// Meant to be called when the page leaves view; the base handler runs first.
        /// </summary>
        public void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
                // Send the signal
                if (DemoModeToggled)
                {
                    // Sends the current DemoMode value, so several toggles on one visit produce a
                    // single message carrying the final state. This holds even when that state
                    // equals the starting one.
                    WeakReferenceMessenger.Default.Send(new DemoModeChangedMessage(DemoMode));
                    // Reset so that leaving the page again without a change sends nothing.
                    DemoModeToggled = false;
                }
            }
            catch (Exception ex)
            {
                // Errors from the base handler or the messenger are logged, not rethrown.
                EventManager.Instance.LogError(ex);
            }
        }

        #endregion

    }
}
