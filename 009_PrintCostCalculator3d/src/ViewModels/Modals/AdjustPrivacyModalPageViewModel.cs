/*
 * View model for a privacy settings modal that shows stored privacy and display settings as bound
 * properties. LoadSettings raises IsLoading while it copies stored values into the properties, so
 * the change handlers do not write them back. The personalized-ads and app-tracking toggles are
 * saved as soon as they change, and switching tracking on asks the device for authorization. Save
 * pushes the analytics flags to EventManager and navigates back. Refresh and OnAppearing reload
 * the stored values.
 */
using TelmeNia.Maui;
using TelmeNia.Shared.Core.Dispatch;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Services;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.EventLogger;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class AdjustPrivacyModalPageViewModel : BaseViewModel
{
    #region Properties

    #region Observable
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    private bool isRefreshing = false;

    [ObservableProperty]
    private bool allowPersonalizedAds = false;

    /// <summary>
    /// Runs only when the generated setter sees a new value; the IsLoading check stops LoadSettings
    /// from saving the values it has just read.
    /// </summary>
    partial void OnAllowPersonalizedAdsChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.Privacy_AllowPersonalizedAds = value;
            SettingsApp.SaveSetting(x => SettingsApp.Privacy_AllowPersonalizedAds, default);
        }
    }

    [ObservableProperty]
    private bool allowAppTracking = false;

    /// <summary>
    /// Same save guard as above. The authorization request is started without awaiting, so the
    /// setter returns at once. Its answer is written back to AllowAppTracking, which re-enters this
    /// handler only if the answer differs: a false answer saves false and asks nothing more.
    /// </summary>
    partial void OnAllowAppTrackingChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.Privacy_AllowAppTracking = value;
            SettingsApp.SaveSetting(x => SettingsApp.Privacy_AllowAppTracking, default);
            if (value)
            {
                _ = Task.Run(RequestTrackingAuthorization);
            }
        }
    }

    #endregion

    #endregion

    #region Constructor

    /// <summary>
    /// Settings are loaded here so the toggles show stored values before the page first appears.
    /// </summary>
    public AdjustPrivacyModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;

        LoadSettings();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Calls the base version first, then copies stored settings into the bound properties.
    /// </summary>
    private void LoadSettings()
    {
        base.LoadSettings();
        IsLoading = true;

        ShowWikiUris = SettingsApp.General_ShowWikiUris;
        ShowTitleInBar = SettingsApp.General_ShowTitlesInBar;
        AllowCrashAnalytics = SettingsApp.Privacy_AllowCrashAnalytics;
        AllowAnalyticsData = SettingsApp.Privacy_AllowAnalyticsData;
        AllowPersonalizedAds = SettingsApp.Privacy_AllowPersonalizedAds;
        AllowAppTracking = SettingsApp.Privacy_AllowAppTracking;

        IsLoading = false;
    }

    #endregion

    #region Commands

    [RelayCommand]
    /// <summary>
    /// Setzt die Einstellungen in den App-Settings.
    /// Diese Methode wird durch einen Command getriggert.
    /// </summary>
    private async Task Save()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);

            // When tracking is on, the device is asked once more. Its answer replaces
            // AllowAppTracking and is saved through the change handler.
            if (AllowAppTracking)
                await RequestTrackingAuthorization();

            // The analytics and crash flags reach EventManager only here, on the dispatcher, not
            // when their toggles change.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                EventManager.Instance.AllowAnalyticsData = AllowAnalyticsData;
                EventManager.Instance.AllowCrashAnalyticsData = AllowCrashAnalytics;
            });

            await Back();
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        // This sits after the catch, so the busy state is cleared whether saving succeeded or
        // threw.
        await SetBusyAsync(false, Dispatcher);
    }

    /// <summary>
    /// The NotifyCanExecuteChangedFor attribute on isRefreshing re-evaluates this whenever the flag
    /// changes.
    /// </summary>
    private bool RefreshCommand_CanExcecute() => !IsRefreshing;

    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    /// <summary>
    /// Setzt die Einstellungen aus den App-Settings. 
    /// Kann genutzt werden um verlorene Einstellungen wieder herzustellen.
    /// Diese Methode wird durch einen Command getriggert.
    /// </summary>
    private void Refresh()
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
        // The busy state and IsRefreshing are reset on the dispatcher even when reloading threw.
        DispatchManager.Instance.Dispatch(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        });
    }

    [RelayCommand]
    /// <summary>
    /// Fragt eine Zustimmung aller Tracking-Optionen ab.
    /// Diese Methode wird durch einen Command getriggert.
    /// </summary>
    private async Task RequestTrackingAuthorization()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            // A new service instance is created on each call.
            bool allowed = await new AppTrackingTransparencyService().RequestAppTrackingAsync();

            bool allowAppTracking = allowed;
            // The answer is applied on the dispatcher because this method can run from Task.Run
            // off the UI thread.
            DispatchManager.Instance.Dispatch(() =>
            {
                AllowAppTracking = allowAppTracking;
            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false, Dispatcher);
    }
    #endregion

    #region Overrides

    /// <summary>
    /// On the first appearance the constructor's load is reused. Later appearances reload so
    /// changes stored elsewhere show up. IsStartUp is cleared together with the busy state.
    /// </summary>
    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true);
            if (!IsStartUp)
            {
                LoadSettings();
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
