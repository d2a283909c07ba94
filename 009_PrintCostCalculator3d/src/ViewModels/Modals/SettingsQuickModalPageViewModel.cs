/*
 * View model for a quick-settings modal that binds four on/off options to the static values held
 * in SettingsApp. LoadSettings copies those values into the observable properties while IsLoading
 * is set, so the generated change handlers do not write them straight back. Once loading ends, a
 * change from the page goes through its handler, which updates SettingsApp and saves that one
 * setting. OnAppearing reloads values on every appearance after the first, and two commands open
 * the related settings pages by route name.
 */
using TelmeNia.Maui;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Interfaces;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using System.Diagnostics.CodeAnalysis;
using static PrintCostCalculator3d.Models.Settings.SettingsApp;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class SettingsQuickModalPageViewModel : BaseViewModel
    {
        #region Properties

        // Settings General
        [ObservableProperty]
        bool refreshOnPageAppearing = true;
        [ObservableProperty]
        bool saveLastState = true;

        [ObservableProperty]
        bool useAutoCompleteControls = true;

        [ObservableProperty]
        bool useVolumeForCalculation = true;

        #endregion

        #region Constructor
        public SettingsQuickModalPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            this.Dispatcher = dispatcher;
            Provider = provider;
            LoadSettings();
        }
        #endregion

        #region Load

        void LoadSettings()
        {
            base.LoadSettings();
            // The property assignments below fire the On...Changed handlers, and this flag makes
            // them skip saving, so loading does not re-save unchanged values.
            IsLoading = true;

            // Calculator
            RefreshOnPageAppearing = SettingsApp.General_RefreshOnPageAppearing;
            SaveLastState = SettingsApp.Calculator_AutomaticallySaveLastState;
            UseAutoCompleteControls = SettingsApp.Calculator_UseAutoCompleteControls;
            UseVolumeForCalculation = SettingsApp.General_UseVolumeInsteadOfWeight;

            // Clearing the flag here means later changes made from the page are stored.
            IsLoading = false;
        }
        [RelayCommand]
        Task<bool> OpenProjectNamePage()
        {
            // The command's task completes with the result of the navigation to this route.
            return ShellNavigator.Instance.GoToAsync("SettingsCalculatorProjectNameModalPage");
        }
        [RelayCommand]
        Task<bool> OpenCalculatorPrintFilePage()
        {
            return ShellNavigator.Instance.GoToAsync("SettingsCalculatorPrintFileModalPage");
        }

        #endregion

        #region EventHandlers

        public void OnAppearing()
        {
            try
            {
#pragma warning disable CA1416 // Validate platform compatibility
                base.OnAppearing();
#pragma warning restore CA1416 // Validate platform compatibility
                SetBusy(true, Dispatcher);
                // The constructor has already loaded values for the first appearance, so the
                // reload runs only on later ones, picking up any values changed in SettingsApp
                // since then.
                if (!IsStartUp)
                    LoadSettings();
            }
            catch (Exception e)
            {
                // Errors are only logged, and the dispatch below still runs, so the busy state is
                // still cleared.
                EventManager.Instance.LogError(e);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                // From here on, each appearance reloads the settings.
                IsStartUp = false;
                SetBusy(false);
            },
            false);
        }
        #endregion

        #region Property Changed
        partial void OnRefreshOnPageAppearingChanged(bool value)
        {
            if (!IsLoading)
            {
                // The static value changes first, so the save call below stores the new value; the
                // lambda only selects which setting to write.
                SettingsApp.General_RefreshOnPageAppearing = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.General_RefreshOnPageAppearing);
            }
        }

        partial void OnSaveLastStateChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_AutomaticallySaveLastState = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculator_AutomaticallySaveLastState);
            }
        }

        partial void OnUseAutoCompleteControlsChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_UseAutoCompleteControls = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Calculator_UseAutoCompleteControls);
            }
        }

        partial void OnUseVolumeForCalculationChanged(bool value)
        {
            if (!IsLoading)
            {
                // A true value stands for using volume instead of weight, following the
                // SettingsApp name it is stored in.
                SettingsApp.General_UseVolumeInsteadOfWeight = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.General_UseVolumeInsteadOfWeight);
            }
        }
        #endregion
    }
}
