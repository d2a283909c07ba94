namespace TelmeNia.Shared.Core.Theme
{
    /// <summary>
    /// The app's colour themes and the light/dark choice.
    /// </summary>
    public class ThemeManager
    {
        #region Instance
        public static ThemeManager Instance { get; } = new();
        #endregion

        #region Properties
        public IEnumerable<ThemeColorInfo> AvailableThemes { get; } =
        [
            new("Black", Color.FromArgb("#000000"), true),
            new("Orange", Color.FromArgb("#F37921")),
            new("Red", Color.FromArgb("#F83300")),
            new("Pink", Color.FromArgb("#D54381")),
            new("Purple", Color.FromArgb("#7644AD")),
            new("Blue", Color.FromArgb("#1E88E5")),
            new("Teal", Color.FromArgb("#00897B")),
            new("Green", Color.FromArgb("#43A047")),
        ];
        public ThemeColorInfo AppDefaultTheme => AvailableThemes.First(t => t.IsAppDefault);
        #endregion

        #region Methods
        /// <summary>
        /// The theme whose primary colour is <paramref name="hex"/> (#RRGGBB or #AARRGGBB, any case), else the app default.
        /// </summary>
        public ThemeColorInfo? FindThemeOrDefault(string? hex)
            => AvailableThemes.FirstOrDefault(t => string.Equals(t.PrimaryColor?.ToHex(), hex, StringComparison.OrdinalIgnoreCase)
                || string.Equals(t.PrimaryColor?.ToArgbHex(), hex, StringComparison.OrdinalIgnoreCase)) ?? AppDefaultTheme;

        /// <summary>
        /// Puts the theme's colours into the app's resources (PrimaryColor, PrimaryLighterColor,
        /// PrimaryDarkColor, PrimaryDarkenColor), which the styles use as dynamic resources.
        /// </summary>
        public void UpdatePrimaryThemeColor(ThemeColorInfo? theme, Application? app)
        {
            if (theme?.PrimaryColor is null || app is null) return;
            app.Resources["PrimaryColor"] = theme.PrimaryColor;
            app.Resources["PrimaryLighterColor"] = theme.PrimaryLigtherColor;
            app.Resources["PrimaryDarkColor"] = theme.PrimaryDarkerColor;
            app.Resources["PrimaryDarkenColor"] = theme.PrimaryDarkerColor;
        }

        /// <summary>
        /// Colours the platform's own bars (status bar) on a device. This build has no platform
        /// bars, so there is nothing to colour.
        /// </summary>
        public void UpdatePlatformThemeColor(ThemeColorInfo? theme) { }

        public void ApplyTheme(AppTheme theme, Application? app)
        {
            if (app is not null) app.UserAppTheme = theme;
        }
        #endregion
    }
}
