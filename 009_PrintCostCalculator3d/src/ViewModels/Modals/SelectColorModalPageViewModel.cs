/*
 * A view model for a modal color picker. It copies preset colors from shared app data and takes a
 * starting hex code and a custom-color flag from navigation query attributes. Generated change
 * callbacks keep Color, its four 0–255 channels, its hex code and the selected preset in step: a
 * channel edit rebuilds Color, a new Color writes channels and hex back, and picking a preset sets
 * Color. The IsLoading flag stops these write-backs while the preset list is being rebuilt. Save
 * returns to the previous page with the hex code under "hcc", the same key read on entry.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TelmeNia.Shared.Core.NavigationManager;
using Microsoft.Maui.Graphics;
using TelmeNia.Shared.Core.Theme;
using PrintCostCalculator3d.Models.EventLogger;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class SelectColorModalPageViewModel : BaseViewModel, IQueryAttributable
    {
        #region Properties

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        public partial bool IsRefreshing { get; set; }

        [ObservableProperty]
        public partial string HexColorCode { get; set; } = string.Empty;

        [ObservableProperty]
        public partial bool AllowCustom { get; set; } = false;

        [ObservableProperty]
        public partial int Red { get; set; }

        [ObservableProperty]
        public partial int Green { get; set; }

        [ObservableProperty]
        public partial int Blue { get; set; }

        /// <summary>
        /// Starts at 255, so colors built from channel edits are fully opaque until Alpha itself
        /// changes.
        /// </summary>
        [ObservableProperty]
        public partial int Alpha { get; set; } = 255;

        [ObservableProperty]
        public partial Color? Color { get; set; }

        [ObservableProperty]
        public partial ObservableCollection<ColorInfo> DefaultColors { get; set; } = [];

        [ObservableProperty]
        public partial ColorInfo? SelectedColor { get; set; }

        #endregion

        #region Constructor

        public SelectColorModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            // Runs before query attributes arrive, so the preset match inside uses whatever
            // HexColorCode holds at construction; Pages_Loaded matches again later.
            LoadSettings();
        }

        #endregion

        #region Methods

        void LoadSettings()
        {
            base.LoadSettings();
            // Keeps OnSelectedColorChanged from pushing the matched preset into Color while the
            // list is rebuilt.
            IsLoading = true;
            ObservableCollection<ColorInfo> defaultColors = [];
            foreach (ColorInfo color in Models.Singleton.AppData.DefaultColors)
                defaultColors.Add(color);
            DefaultColors = defaultColors;
            // Compares ARGB hex strings exactly, so a code that differs only in letter case or
            // format matches nothing and leaves SelectedColor null.
            SelectedColor = DefaultColors?.FirstOrDefault(theme => theme.Color?.ToArgbHex() == HexColorCode);
            IsLoading = false;
        }

        #endregion

        #region Commands
        [RelayCommand]
        async Task Save()
        {
            try
            {
                await SetBusyAsync(true);
                // With no Color the page stays open and nothing is returned.
                if (Color is not null)
                {
                    string code = Color.ToHex();
                    await ShellNavigator.Instance.GoBackAsync(
                    parameters: new()
                    {
                        { "hcc", code },
                    }
                    );
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Sits after the catch, so the busy state is cleared whether navigation succeeded or
            // was logged as an error.
            await SetBusyAsync(false);
        }

        /// <summary>
        /// IsRefreshing notifies this command, so the command is disabled for the whole refresh and
        /// enabled again once the flag is cleared.
        /// </summary>
        bool RefreshCommand_CanExcecute()
        {
            return !IsRefreshing;
        }
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        void Refresh()
        {
            try
            {
                SetBusy(true);
                LoadSettings();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Busy and refresh flags are cleared through the dispatcher, after the reload and any
            // logged error.
            Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        /// <summary>
        /// With a hex code this selects the exact ARGB match, or null if none exists. Without one
        /// it selects the first preset, or null when the list is empty.
        /// </summary>
        void LoadCurrentTheme()
        {
            try
            {
                if (!string.IsNullOrEmpty(HexColorCode))
                {
                    SelectedColor = DefaultColors?.FirstOrDefault(themeInfo => themeInfo.Color?.ToArgbHex() == HexColorCode);
                }
                else
                    SelectedColor = DefaultColors?.FirstOrDefault();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, true);
            }
        }
        #endregion

        #region EventHandler

        public void Pages_Loaded(object sender, EventArgs e)
        {
            LoadCurrentTheme();
        }

        /// <summary>
        /// Declared with new, so it hides rather than overrides the base method; only calls made
        /// through this type reach it.
        /// </summary>
        public new void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true);
                // The constructor already loaded the presets, so the reload is skipped on first
                // appearance; IsStartUp is cleared afterwards on the dispatcher.
                if (!IsStartUp)
                {
                    LoadSettings();
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion

        #region Overrides
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("hcc", out object? itemHexColorCode))
            {
                // Values of any other type are ignored and leave the property as it was.
                if (itemHexColorCode is string hexItemHexColorCode)
                {
                    // Goes through OnHexColorCodeChanged, so the incoming code also sets Color
                    // and, from there, the channels.
                    HexColorCode = hexItemHexColorCode;
                    OnPropertyChanged(nameof(HexColorCode));
                }
            }
            if (query.TryGetValue("allowcustom", out object? AllowCustomColor))
            {
                if (AllowCustomColor is bool ptyAllowCustom)
                {
                    AllowCustom = ptyAllowCustom;
                    OnPropertyChanged(nameof(AllowCustom));
                }
            }
        }
        #endregion

        #region OnChanged

        partial void OnHexColorCodeChanged(string? value)
        {
            // An empty code leaves the current Color untouched.
            if (!string.IsNullOrEmpty(value))
            {
                Color = Color.FromArgb(value);
            }
        }

        partial void OnRedChanged(int value)
        {
            Color = Color.FromRgba(value, Green, Blue, Alpha);
        }

        partial void OnGreenChanged(int value)
        {
            Color = Color.FromRgba(Red, value, Blue, Alpha);
        }

        partial void OnBlueChanged(int value)
        {
            Color = Color.FromRgba(Red, Green, value, Alpha);
        }

        partial void OnAlphaChanged(int value)
        {
            Color = Color.FromRgba(Red, Green, Blue, value);
        }

        /// <summary>
        /// Each generated setter runs this only when the value actually changes.
        /// </summary>
        partial void OnColorChanged(Color? value)
        {
            if (value is not null && !IsLoading)
            {
                // Channels are floats from 0 to 1, scaled and truncated to 0–255; for example 0.5
                // × 255 = 127.5 gives 127.
                Red = (int)(value.Red * 255.0f);
                Blue = (int)(value.Blue * 255.0f);
                Green = (int)(value.Green * 255.0f);
                Alpha = (int)(value.Alpha * 255.0f);
                HexColorCode = value.ToArgbHex();
            }
        }

        partial void OnSelectedColorChanged(ColorInfo? value)
        {
            // Ignored during loading, so the automatic preset match does not overwrite the color
            // passed in.
            if (value is not null && !IsLoading)
            {
                Color = value.Color;
            }
        }
        #endregion
    }
}
