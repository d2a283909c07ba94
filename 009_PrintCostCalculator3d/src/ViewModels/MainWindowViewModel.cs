/*
 * Backs the main window: it holds the title-bar and search-bar switches, starts a background
 * update check when it is constructed, and offers commands that navigate to settings routes
 * through the shared shell navigator.
 */
using System;
using System.Threading.Tasks;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Licensing.Interfaces;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class MainWindowViewModel : BaseViewModel
    {
        #region Properties

        [ObservableProperty]
        public partial bool EnableTitleBar { get; set; } = true;

        [ObservableProperty]
        public partial bool EnableSearchBar { get; set; } = false;

        #endregion

        #region Constructor
        public MainWindowViewModel(IDispatcher dispatcher, IServiceProvider ?provider, IAppUpdateManager ?updater)
                : base(dispatcher, provider, updater)
        {

            // Task.Run lets the constructor return without waiting; the update check's result is
            // discarded, and nothing here observes an exception from the task.
            _ = Task.Run(async () =>
            {
                _ = await CheckForUpdates();
            });
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command returns the navigator's task, so the generated command stays running until
        /// navigation completes.
        /// </summary>
        [RelayCommand]
        Task<bool> ShowSettings() => ShellNavigator.Instance.GoToAsync("SettingsPage");

        [RelayCommand]
        Task<bool> ShowHelp() => ShellNavigator.Instance.GoToAsync("SettingsPage");

        [RelayCommand]
        Task<bool> ShowThemeSettings() => ShellNavigator.Instance.GoToAsync("SettingsLookAndFeelPage");
        #endregion
    }
}
