/*
 * Lets the user pick a theme color from the list the theme manager offers, starting from a hex
 * code passed in by the caller, and hands the chosen color back when navigating back. The
 * constructor and OnAppearing fill DefaultColors. ApplyQueryAttributes stores the incoming code in
 * HexColorCode. Pages_Loaded then picks the matching entry. Save returns the selected color's hex
 * under the same "hcc" key that ApplyQueryAttributes reads.
 */
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Theme;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Utilities;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class SelectThemeColorModalPageViewModel : BaseViewModel, IQueryAttributable
    {
        #region Properties
        [ObservableProperty]
        public partial string HexColorCode { get; set; } = string.Empty;

        [ObservableProperty]
        public partial ObservableCollection<ThemeColorInfo> DefaultColors { get; set; } = [];

        [ObservableProperty]
        public partial ThemeColorInfo? SelectedColor { get; set; } = default;

        /// <summary>
        /// When this changes, RefreshCommand's CanExecute is re-checked, so only one refresh can
        /// run at a time.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        public partial bool IsRefreshing { get; set; } = false;
        #endregion

        #region Constructors
        public SelectThemeColorModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(
            dispatcher: dispatcher,
            provider: provider
            )
        {
            Dispatcher = dispatcher;
            // The query attributes have not been applied yet, so HexColorCode is still empty here
            // and the selection falls back to the first color until LoadCurrentTheme runs.
            LoadSettings();
        }
        #endregion

        #region Functions
        void LoadSettings()
        {
            base.LoadSettings();
            IsLoading = true;

            // Rebuilds the collection on each call, so any earlier SelectedColor instance no
            // longer belongs to it and is replaced below.
            DefaultColors = new(ThemeManager.Instance.AvailableThemes);

            SelectedColor = DefaultColors?.FirstOrDefault(theme => theme.PrimaryColor?.ToArgbHex() == HexColorCode)
                ?? DefaultColors?.FirstOrDefault(); // Fallback to default

            IsLoading = false;
        }

        [RelayCommand]
        async Task Save()
        {
            try
            {
                await SetBusyAsync(true, this.Dispatcher);
                // With no selected color, or one without a primary color, the page stays open and
                // only the busy state is cleared.
                if (SelectedColor?.PrimaryColor != null)
                {
                    string hex = SelectedColor.PrimaryColor.ToHex();
                    await ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>()
                    {
                        { "hcc", hex }
                    });
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Placed after the try/catch so the busy state is cleared whether or not navigation
            // failed.
            await SetBusyAsync(false, this.Dispatcher);
        }

        bool RefreshCommand_CanExcecute() => !IsRefreshing;
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        void Refresh()
        {
            try
            {
                SetBusy(true, this.Dispatcher);
                LoadSettings();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Resetting busy and IsRefreshing is dispatched, and IsRefreshing going false enables
            // the refresh command again.
            DispatchManager.Instance.Dispatch(delegate ()
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }
        void LoadCurrentTheme()
        {
            try
            {
                if (!string.IsNullOrEmpty(HexColorCode))
                {
                    // An unmatched code falls back to the entry flagged as the app default rather
                    // than the first entry, unlike LoadSettings.
                    SelectedColor = DefaultColors?.FirstOrDefault(themeInfo => themeInfo.PrimaryColor?.ToArgbHex() == HexColorCode)
                    ?? DefaultColors?.FirstOrDefault(themeInfo => themeInfo.IsAppDefault); // Fallback to default
                }
                else
                {
                    SelectedColor = DefaultColors.FirstOrDefault(themeInfo => themeInfo.IsAppDefault); // Fallback to default
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, showAlert: true);
            }
        }
        #endregion

        #region Interfaces
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // A missing key or a non-string value leaves HexColorCode as it was.
            if (query.TryGetValue("hcc", out object? value) && value is string hexColorCode)
            {
                HexColorCode = hexColorCode;
                // Raises a notification even when the value is unchanged.
                OnPropertyChanged(nameof(HexColorCode));
            }
        }
        #endregion

        #region Events
        public void Pages_Loaded(object sender, EventArgs e)
        {
            // Runs after the query attributes are applied, so this is where the incoming code
            // actually selects a color.
            LoadCurrentTheme();
        }
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, this.Dispatcher);
                // The first appearance skips reloading because the constructor already loaded the
                // colors.
                if (!IsStartUp)
                    LoadSettings();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // IsStartUp is cleared in the dispatched step, so only later appearances reload.
            DispatchManager.Instance.Dispatch(delegate ()
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion
    }
}
