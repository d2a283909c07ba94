/*
 * Backs the project overview page, exposing the running app's version and build strings and
 * commands that open the project site and its bug and feature request forms. The constructor reads
 * Version and Build once from the MAUI AppInfo. Each command hands its fixed address to
 * ConfirmExternalUriHelper with the flag set to true and returns the helper's result. OnAppearing
 * follows the same busy, load and startup pattern as the other page view models.
 */
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Documentation;

using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Microsoft.Maui.ApplicationModel;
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

public partial class ProjectOverviewPageViewModel : BaseViewModel
{
    #region Properties
    [ObservableProperty]
    public partial bool AskOnLeaving { get; set; } = true;
    [ObservableProperty]
    public partial List<string> Versions { get; set; } = [];
    #endregion
    #region Methods
    public ProjectOverviewPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        base.Dispatcher = dispatcher;
        base.Provider = provider;

        // Set only here, so OnAppearing does not refresh these values.
        Version = AppInfo.VersionString;
        Build = AppInfo.BuildString;
    }
    #endregion

    #region Command Methods
    [RelayCommand]
    Task<bool> OpenProjectWebsite() => ConfirmExternalUriHelper.OpenExternalUriAsync("https://github.com/example-user/3dPrintCostCalculatorApp", true);
    /// <summary>
    /// The query string preselects the issue template and leaves the title empty, so the form opens
    /// partly filled.
    /// </summary>
    [RelayCommand]
    Task<bool> OpenSubmitBug() => ConfirmExternalUriHelper.OpenExternalUriAsync("https://github.com/example-user/3dPrintCostCalculatorApp/issues/new?assignees=&labels=&template=bug_report.md&title=", true);
    [RelayCommand]
    Task<bool> OpenSubmitFeature() => ConfirmExternalUriHelper.OpenExternalUriAsync("https://github.com/example-user/3dPrintCostCalculatorApp/issues/new?assignees=example-user&labels=enhancement&template=feature_request.md&title=%5BFeatureRequest%5D", true);
    #endregion
    /// <summary>
    /// Declared with new rather than override, so only a call made through this type runs it, and a
    /// call through a BaseViewModel reference runs just the base method.
    /// </summary>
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
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
    }
}
