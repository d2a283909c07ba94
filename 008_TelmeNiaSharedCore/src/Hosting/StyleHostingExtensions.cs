namespace TelmeNia.Shared.Hosting
{
    public static class SharedStylesHostingExtensions
    {
        /// <summary>
        /// Registers the fonts the shared styles name by alias (MaterialDesignIcons, MontserratSemiBold, ...).
        /// </summary>
        public static MauiAppBuilder InitializeSharedMauiStyles(this MauiAppBuilder builder) => builder.ConfigureFonts(fonts =>
        {
            fonts.AddFont("materialdesignicons-webfont.ttf", "MaterialDesignIcons");
            fonts.AddFont("Montserrat-SemiBold.ttf", "MontserratSemiBold");
        });
    }
}

namespace TelmeNia.Shared.Syncfusion.Hosting
{
    public static class SharedSyncfusionStylesHostingExtensions
    {
        /// <summary>
        /// Registers the icon font the shared Syncfusion styles name by alias (FontIcons).
        /// </summary>
        public static MauiAppBuilder InitializeSharedSyncfusionStyles(this MauiAppBuilder builder)
            => builder.ConfigureFonts(fonts => fonts.AddFont("Syncfusion-Icons.ttf", "FontIcons"));
    }
}
