/*
 * Loads and edits the look-and-feel settings: dark mode, device-default theme, primary colour,
 * refresh-on-appearing and flyout behaviour. Values come from the app settings at construction and
 * again on user-data changes, with IsLoading raised so the change hooks do not write them back.
 * Choosing a colour navigates to a modal page and sends the current hex under the "hcc" key. The
 * chosen value returns through the same key in ApplyQueryAttributes.
 */
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Dispatch;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TelmeNia.Maui;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.Dispatching;

namespace PrintCostCalculator3d.ViewModels.Settings;

public partial class SettingsLookAndFeelPageViewModel : AppViewModel, IQueryAttributable
{
    #region Methods
    /// <summary>
    /// Receives "hcc" from Shell navigation. Missing keys and non-string values leave HexCode
    /// unchanged.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("hcc", out var data))
            if (data is string hex)
            {
                HexCode = hex;
                // Raises the notification explicitly, even if the value is unchanged, so the view
                // refreshes its colour display.
                OnPropertyChanged(nameof(HexCode));
            }
    }
    #endregion

    #region Constructor
    public SettingsLookAndFeelPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
        FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
        LoadSettings();
        RegisterMessages();
    }
    ~SettingsLookAndFeelPageViewModel()
    {
        FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
    }

    private void LoadSettings()
    {
        base.LoadSettings();

        IsLoading = true;
        // Dark mode counts only on desktop idioms. On a phone it is false even when the saved flag
        // is set.
        Darkmode = DeviceInfo.Idiom == DeviceIdiom.Desktop && SettingsApp.Theme_UseDarkTheme;
        DeviceDefault = SettingsApp.Theme_UseDeviceDefaultSettings;
        HexCode = SettingsApp.Theme_PrimaryThemeColor;
        // With no saved colour, the hex falls back to the app's "PrimaryColor" resource, for
        // example a resource Color is turned into its ToHex string. If the resource is missing or
        // not a Color, HexCode stays null or empty.
        if (string.IsNullOrEmpty(HexCode))
        {
            if (Application.Current?.Resources.TryGetValue("PrimaryColor", out var rPrimaryColor) == true)
            {
                if (rPrimaryColor is Color clr)
                    HexCode = clr.ToHex();
            }
        }

        RefreshOnPageAppearing = SettingsApp.General_RefreshOnPageAppearing;
        KeepFlyoutOpen = SettingsApp.General_KeepFlyoutOpen;
        IsLoading = false;
    }

    /// <summary>
    /// Reloads on the dispatcher, and only for UserDataChangedEventArgs, after the base handler has
    /// run.
    /// </summary>
    private void Instance_UserDataChanged(object sender, EventArgs e)
    {
        base.Instance_UserDataChanged(sender, e);
        DispatchManager.Instance.Dispatch(() =>
        {
            if (e is UserDataChangedEventArgs)
            {
                LoadSettings();
            }
        });
    }
    #endregion

    #region Messages
    #endregion

    #region Commands

    [RelayCommand]
    async Task SelectColor()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);

            // The current hex goes out under "hcc", the key ApplyQueryAttributes reads back.
            Dictionary<string, object> parameters = new()
            {
                { "hcc", HexCode },
            };
            await NavigationManager.ShellNavigator.Instance.GoToAsync("SelectThemeColorModalPage", parameters);
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        await SetBusyAsync(false, Dispatcher);
    }
    #endregion

    #region ObservableProperties
    [ObservableProperty]
    bool refreshOnPageAppearing = true;
    /// <summary>
    /// Saves only for user changes. The IsLoading guard keeps LoadSettings from re-saving the
    /// values it just read.
    /// </summary>
    partial void OnRefreshOnPageAppearingChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.General_RefreshOnPageAppearing = value;
            // The lambda names the single setting to persist instead of saving everything.
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.General_RefreshOnPageAppearing);
        }
    }
    #endregion
}
