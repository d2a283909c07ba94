/*
 * A view model for the privacy settings page that mirrors stored privacy flags into bindable
 * properties and writes changes back. The personalized-ads and app-tracking toggles save to
 * SettingsApp as soon as they change. The two analytics flags are handed to EventManager only when
 * Save runs or the page disappears. LoadSettings fills the properties under an IsLoading guard so
 * that the change handlers do not save during a load. It runs at construction, on refresh and
 * whenever FirebaseHandler reports changed user data.
 */
using TelmeNia.Maui;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Services;
using PrintCostCalculator3d.Views;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsCrashAndAnalyticsPageViewModel : AppViewModel
    {
        #region Properties
        /// <summary>
        /// NotifyCanExecuteChangedFor makes RefreshCommand re-check RefreshCommand_CanExcecute on
        /// each change, so refresh is disabled while this is true and enabled again once Refresh
        /// clears it.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        bool isRefreshing;

        [ObservableProperty]
        bool allowPersonalizedAds;
        partial void OnAllowPersonalizedAdsChanged(bool value)
        {
            // Without this guard, LoadSettings would write back every value it had just read; user
            // toggles outside a load are saved at once.
            if (!IsLoading)
            {
                SettingsApp.Privacy_AllowPersonalizedAds = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Privacy_AllowPersonalizedAds);
            }
        }

        [ObservableProperty]
        bool allowAppTracking;
        partial void OnAllowAppTrackingChanged(bool value)
        {
            // This handler also runs when RequestTrackingAuthorization assigns the result from the
            // operating system, which is how that result gets persisted.
            if (!IsLoading)
            {
                SettingsApp.Privacy_AllowAppTracking = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Privacy_AllowAppTracking);
            }
        }
        #endregion

        #region Constructor
        public SettingsCrashAndAnalyticsPageViewModel(IDispatcher dispatcher, IServiceProvider provider)
            : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            // Inside this class the name binds to the hiding handler declared below, not to the
            // base one, so reloading is part of each notification.
            FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
            LoadSettings();
        }
        ~SettingsCrashAndAnalyticsPageViewModel()
        {
            FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
        }
        #endregion


        #region Methods
        void LoadSettings()
        {
            base.LoadSettings();
            IsLoading = true; // Prevent saving on every load
            AllowCrashAnalytics = SettingsApp.Privacy_AllowCrashAnalytics;
            AllowAnalyticsData = SettingsApp.Privacy_AllowAnalyticsData;
            AllowPersonalizedAds = SettingsApp.Privacy_AllowPersonalizedAds;
            AllowAppTracking = SettingsApp.Privacy_AllowAppTracking;
            IsLoading = false;
        }
        #endregion


        #region Overrides
        new void Instance_UserDataChanged(object sender, EventArgs e)
        {
            base.Instance_UserDataChanged(sender, e);
            DispatchManager.Instance.Dispatch(() =>
            {
                // Only UserDataChangedEventArgs triggers a reload; any other event args are
                // handled by the base handler alone.
                if (e is UserDataChangedEventArgs userArgs)
                {
                    LoadSettings();
                }
            });
        }
        #endregion

        #region Commands
        [RelayCommand]
        async Task Save()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                // When tracking is on, the permission request runs before navigating back. A
                // granted or denied result is stored through OnAllowAppTrackingChanged.
                if (AllowAppTracking)
                {
                    await RequestTrackingAuthorization();
                }

                // Analytics flags are applied only here and in OnDisappearing, on the dispatcher,
                // after any permission prompt has finished.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    EventManager.Instance.AllowAnalyticsData = AllowAnalyticsData;
                    EventManager.Instance.AllowCrashAnalyticsData = AllowCrashAnalytics;
                });

                await ShellNavigator.Instance.GoBackAsync();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Runs after both a successful save and a logged exception, so the busy state is
            // always cleared.
            await SetBusyAsync(false, Dispatcher);
        }

        bool RefreshCommand_CanExcecute() => !IsRefreshing;
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        void Refresh()
        {
            try
            {
                SetBusy(true, Dispatcher);
                LoadSettings();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Dispatched whether or not loading threw; clearing IsRefreshing re-enables
            // RefreshCommand through its CanExecute.
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        [RelayCommand]
        async Task RequestTrackingAuthorization()
        {
            // If the request throws, nothing is assigned, and AllowAppTracking keeps its previous
            // value.
            bool allowAppTracking;
            try
            {
                await SetBusyAsync(true, Dispatcher);

                allowAppTracking = await new AppTrackingTransparencyService().RequestAppTrackingAsync();

                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // Because IsLoading is false here, this assignment runs
                    // OnAllowAppTrackingChanged and saves the granted or denied result.
                    AllowAppTracking = allowAppTracking;
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Repeats Save's permission request and analytics hand-off without the busy indicator or
        /// navigation, and exceptions are logged rather than rethrown.
        /// </summary>
        public async Task OnDisappearing()
        {
            try
            {
                if (AllowAppTracking)
                {
                    await RequestTrackingAuthorization();
                }

                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    EventManager.Instance.AllowAnalyticsData = AllowAnalyticsData;
                    EventManager.Instance.AllowCrashAnalyticsData = AllowCrashAnalytics;
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion
    }
}
