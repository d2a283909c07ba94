/*
 * Backs a page that presents the pro version's feature list and links onward. The constructor
 * takes the feature list from ProVersionManager into the bindable Features property. The three
 * commands either open an external address through ConfirmExternalUriHelper or navigate in the
 * shell. OnAppearing toggles the busy state around reloading settings and skips the reload while
 * IsStartUp is set.
 */
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Documentation;
using TelmeNia.Shared.Core.NavigationManager;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Microsoft.Maui.Dispatching;

using Newtonsoft.Json.Linq;

using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Documentation;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Utilities;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Pages;

public partial class AboutProVersionPageViewModel : BaseViewModel
{
    #region Properties
    [ObservableProperty]
    public partial bool AskOnLeaving { get; set; } = true;

    [ObservableProperty]
    public partial List<ProVersionFeature> Features { get; set; } = [];
    #endregion
    #region Methods
    public AboutProVersionPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        base.Dispatcher = dispatcher;
        base.Provider = provider;

        Features = ProVersionManager.List;
    }
    #endregion

    #region Command Methods
    /// <summary>
    /// The toolkit generates a GoProCommand property from this method for the view to bind, and the
    /// address comes from ProVersionManager rather than being fixed here.
    /// </summary>
    [RelayCommand]
    Task<bool> GoPro() => ConfirmExternalUriHelper.OpenExternalUriAsync(ProVersionManager.ProVersionLink, true);
    [RelayCommand]
    Task<bool> OpenFullChangelog() => ConfirmExternalUriHelper.OpenExternalUriAsync("https://calculator.example/changelog/", true);
    /// <summary>
    /// nameof yields the string ProjectOverviewPage, which is passed as the shell route.
    /// </summary>
    [RelayCommand]
    Task<bool> ShowProjectOverview() => ShellNavigator.Instance.GoToAsync(nameof(ShellNavigator.PageRoute.ProjectOverviewPage));
    #endregion

    public new void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true, Dispatcher);
            if (!IsStartUp)
            {
                LoadSettings();
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        finally
        {
            // Queued from finally, so the busy flag is cleared and IsStartUp is turned off even
            // when loading settings throws.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
    }
}
