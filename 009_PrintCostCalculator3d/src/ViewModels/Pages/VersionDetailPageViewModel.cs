/*
 * Backs the version detail page, filling bindable collections from ChangelogManager. The
 * constructor loads the list of version strings and the app's version and build, then runs
 * LoadSettings at once, which rebuilds VersionInfos from the manager's entries. OnAppearing
 * repeats that rebuild on later appearances and skips it while IsStartUp is set, so the
 * constructor's load covers the first appearance.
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
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Pages;

public partial class VersionDetailPageViewModel : BaseViewModel
{
    #region Properties
    [ObservableProperty]
    public partial bool AskOnLeaving { get; set; } = true;

    [ObservableProperty]
    public partial ObservableCollection<ChangeInfo> Changelogs { get; set; } = [];

    [ObservableProperty]
    public partial ObservableCollection<VersionInfo> VersionInfos { get; set; } = [];

    [ObservableProperty]
    public partial List<string> Versions { get; set; } = [];
    #endregion
    #region Methods
    public VersionDetailPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        base.Dispatcher = dispatcher;
        base.Provider = provider;
        
        Versions = ChangelogManager.GetAllVersionStrings();

        Version = Microsoft.Maui.ApplicationModel.AppInfo.VersionString;
        Build = Microsoft.Maui.ApplicationModel.AppInfo.BuildString;

        LoadSettings();
    }
    #endregion

    /// <summary>
    /// Private and named like the base method, so calls inside this class, including the one in
    /// OnAppearing, reach this version, which still runs the base logic first.
    /// </summary>
    private void LoadSettings()
    {
        base.LoadSettings();
        IsLoading = true;
        // Filled as a separate collection and assigned once, so the setter raises one change
        // notification instead of one per item.
        ObservableCollection<VersionInfo> newVersions = [];
        foreach (VersionInfo item in ChangelogManager.VersionInfos)
        {
            newVersions.Add(item);
        }
        VersionInfos = newVersions;
        IsLoading = false;
    }

    #region Command Methods
    [RelayCommand]
    Task<bool> OpenFullChangelog() => ConfirmExternalUriHelper.OpenExternalUriAsync("https://calculator.example/changelog/", true);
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
            // Runs after any failure as well, clearing the busy state and marking startup done so
            // that the next appearance reloads.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
    }
}
