/*
 * Loads the language list and the selected language for the language settings page. It reads them
 * once at construction and again whenever the shared user-data event reports a change, rebuilding
 * the state on the dispatcher.
 */
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Localization;
using TelmeNia.Shared.Core.Utilities;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Messages;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Dispatching;

namespace PrintCostCalculator3d.ViewModels.Settings;

public partial class SettingsLanguagePageViewModel : AppViewModel
{
    #region Constructor
    public SettingsLanguagePageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
        FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
        LoadSettings();
    }

    /// <summary>
    /// The base handler runs first. The reload is dispatched because the event can arrive off the
    /// UI thread, and only UserDataChangedEventArgs triggers it.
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

    ~SettingsLanguagePageViewModel()
    {
        FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
    }
    #endregion
    #region Methods
    /// <summary>
    /// The assignments run while IsLoading is true.
    /// </summary>
    private void LoadSettings()
    {
        base.LoadSettings();

        IsLoading = true;
        if (LocalizationManager?.Languages is not null)
        {
            // Copies the languages into a new collection, so the page receives a fresh instance
            // instead of a shared one. A null manager or language list gives an empty collection.
            ObservableCollection<LocalizationInfo> list = [];
            foreach (var item in LocalizationManager.Languages)
                list.Add(item);
            Languages = list;
        }
        else Languages = [];

        CultureCode = SettingsApp.Localization_CultureCode;
        // Matches by Code, so a different instance with the same code still selects. If no entry
        // matches, or there is no current language, CurrentLanguage becomes null.
        CurrentLanguage = Languages.Cast<LocalizationInfo>().FirstOrDefault(x => x.Code == LocalizationManager?.CurrentLanguage?.Code);
        IsLoading = false;
    }
    #endregion
}
