/*
 * Backs the help settings page, holding two bindable web addresses and a command that opens
 * whatever address a view passes to it. The busy flag is set before the open attempt and cleared
 * afterwards, whether or not it succeeded.
 */
using TelmeNia.Shared.Core.Localization;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;

namespace PrintCostCalculator3d.ViewModels.Settings;

public partial class SettingsHelpPageViewModel : AppViewModel
{
    #region Properties
    /// <summary>
    /// Bindable address of the documentation site; views can pass it as the command parameter.
    /// </summary>
    [ObservableProperty]
    string documentationUri = "https://calculator.example/docs/3d-druckkosten-kalkulator-3-0/";

    [ObservableProperty]
    string helpPageUri = "https://calculator.example/en/help-page/";
    #endregion
    #region Constructor
    public SettingsHelpPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
    }
    #endregion

    #region Commands

    /// <summary>
    /// Generates OpenWebSiteCommand; a parameter that is not a string is ignored without error.
    /// </summary>
    [RelayCommand]
    async Task OpenWebSite(object uri)
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            if (uri is string link)
                await ConfirmExternalUriHelper.OpenExternalUriAsync(link, true);
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        // Placed after the catch so the busy flag is cleared even when opening the address throws.
        await SetBusyAsync(false, Dispatcher);
    }
    #endregion
}
