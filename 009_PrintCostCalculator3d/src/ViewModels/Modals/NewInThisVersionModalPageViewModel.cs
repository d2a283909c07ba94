/*
 * Shows the changelog entries for the app's current version in a modal. LoadSettings asks
 * ChangelogManager for the version infos of Version and flattens their changes into Changelogs.
 * The constructor loads once. Refresh and OnAppearing reload while setting the busy state and then
 * clear it through a dispatched action, and Save just navigates back. IsRefreshing gates the
 * refresh command.
 */
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Documentation;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.Documentation;
using PrintCostCalculator3d.Models.EventLogger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class NewInThisVersionModalPageViewModel : BaseViewModel
    {
        #region Properties
        /// <summary>
        /// Changing this re-evaluates RefreshCommand's CanExecute, so refresh stays disabled while
        /// it is true. Refresh resets it to false afterward.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        public partial bool IsRefreshing { get; set; } = false;

        [ObservableProperty]
        public partial ObservableCollection<ChangeInfo> Changelogs { get; set; } = [];

        [ObservableProperty]
        public partial ObservableCollection<VersionInfo> VersionInfos { get; set; } = [];

        [ObservableProperty]
        public partial VersionInfo? SelectedVersion { get; set; } = null;

        [ObservableProperty]
        public partial ChangeInfo? SelectedChangelog { get; set; } = null;
        #endregion

        #region Constructor
        public NewInThisVersionModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;

            LoadSettings();
            UpdateVersionBuild();
        }
        #endregion


        #region Methods
        private void LoadSettings()
        {

            base.LoadSettings();
            IsLoading = true;

            // Replaces the collection rather than clearing it, so bindings get a single
            // property-change notification.
            VersionInfos = new(ChangelogManager.GetChangesForVersion(Version));

            // Flattens all versions' changes in version order, so two versions with 3 and 2
            // changes give 5 entries.
            List<ChangeInfo> changes = [.. VersionInfos.SelectMany(infos => infos.Changes )];

            // Filled off to the side and assigned once, so bound views see one replacement instead
            // of an update per added item.
            ObservableCollection<ChangeInfo> tempCLs = [];

            foreach(var change in changes)
            {
                tempCLs.Add(change);
            }
            Changelogs = tempCLs;

            IsLoading = false;
        }

        #endregion

        #region Commands

        [RelayCommand]
        private Task Save()
        {
            return Back();
        }

        private bool RefreshCommand_CanExcecute()
        {
            return !IsRefreshing;
        }
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        private void Refresh()
        {
            try
            {
                SetBusy(true, Dispatcher);
                LoadSettings();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }
            // Runs whether or not loading threw, because the catch only logs, so the busy and
            // refreshing flags are always cleared.
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);

                // The first appearance after construction skips reloading, since the constructor
                // has already loaded.
                if (!IsStartUp)
                {
                    LoadSettings();
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                // Cleared afterward so that later appearances reload the changelog.
                IsStartUp = false;
                SetBusy(false);
            });
        }

        #endregion
    }
}
