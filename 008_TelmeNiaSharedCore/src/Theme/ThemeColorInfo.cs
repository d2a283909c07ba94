namespace TelmeNia.Shared.Core.Theme
{
    /// <summary>
    /// A theme: its primary colour with a lighter and a darker shade.
    /// </summary>
    public partial class ThemeColorInfo : ObservableObject
    {
        #region Properties
        [ObservableProperty]
        public partial string ThemeName { get; set; } = string.Empty;
        [ObservableProperty]
        public partial Color? PrimaryColor { get; set; }
        [ObservableProperty]
        public partial Color PrimaryLigtherColor { get; set; } = Colors.Transparent;
        [ObservableProperty]
        public partial Color PrimaryDarkerColor { get; set; } = Colors.Transparent;
        [ObservableProperty]
        public partial bool IsAppDefault { get; set; }
        #endregion

        #region Constructor
        public ThemeColorInfo() { }
        /// <summary>
        /// A theme whose shades are <paramref name="primaryColor"/> 20 % lighter and darker.
        /// </summary>
        public ThemeColorInfo(string themeName, Color primaryColor, bool isAppDefault = false)
        {
            ThemeName = themeName;
            PrimaryColor = primaryColor;
            PrimaryLigtherColor = primaryColor.AddLuminosity(0.2f);
            PrimaryDarkerColor = primaryColor.AddLuminosity(-0.2f);
            IsAppDefault = isAppDefault;
        }
        #endregion
    }

    /// <summary>
    /// A named colour (e.g. a filament colour preset).
    /// </summary>
    public partial class ColorInfo : ObservableObject
    {
        [ObservableProperty]
        public partial string Name { get; set; } = string.Empty;
        [ObservableProperty]
        public partial Color? Color { get; set; }
    }
}
