/*
 * Serves each version's change notes as strings, read by name from an embedded resource table in
 * the culture set on Culture. One ResourceManager is built on first use and then shared by every
 * property. Each property looks up the key that is spelled like its own name, so renaming a
 * property changes which entry it reads.
 */
using System.Globalization;
using System.Resources;

namespace PrintCostCalculator3d.Resources.Localization
{
    /// <summary>
    /// The change notes of each version (see ChangelogManager), from Changelog.resx in the culture of <see cref="Culture"/>.
    /// </summary>
    public static class Changelog
    {
        static ResourceManager? resourceManager;
        /// <summary>
        /// The manager is created lazily with ??=, so the first access builds it and later accesses
        /// reuse it. The base name must equal the embedded resource's full name, or GetString
        /// throws MissingManifestResourceException.
        /// </summary>
        public static ResourceManager ResourceManager => resourceManager ??= new("PrintCostCalculator3d.Resources.Localization.Changelog", typeof(Changelog).Assembly);
        /// <summary>
        /// When this is null, GetString uses the current UI culture. Setting it affects every
        /// property of this class at once.
        /// </summary>
        public static CultureInfo? Culture { get; set; }

        /// <summary>
        /// Returns null when the key is absent from the resolved culture and all its fallbacks.
        /// </summary>
        static string? Get(string name) => ResourceManager.GetString(name, Culture);

        /// <summary>
        /// The key comes from nameof, so the property name and the resource key are always the same
        /// string.
        /// </summary>
        public static string? v001_InitialRelease => Get(nameof(v001_InitialRelease));
        public static string? v002_EnabledAppCenterForAlpha => Get(nameof(v002_EnabledAppCenterForAlpha));
        public static string? v002_EnabledLogoSelectionForExport => Get(nameof(v002_EnabledLogoSelectionForExport));
        public static string? v002_FixWelcomeModalPageProLicenseOnAlpha => Get(nameof(v002_FixWelcomeModalPageProLicenseOnAlpha));
        public static string? v002_FixedBackgroundExceptions => Get(nameof(v002_FixedBackgroundExceptions));
        public static string? v002_FixedItemTemplatesCutOff => Get(nameof(v002_FixedItemTemplatesCutOff));
        public static string? v002_FixedLinkerProblemsOnIOS => Get(nameof(v002_FixedLinkerProblemsOnIOS));
        public static string? v002_ImprovedPrintJobInfoModalPage => Get(nameof(v002_ImprovedPrintJobInfoModalPage));
        public static string? v002_SecureSettingsNotSaved => Get(nameof(v002_SecureSettingsNotSaved));
        public static string? v002_SelectedCalculationNotUpdated => Get(nameof(v002_SelectedCalculationNotUpdated));
        public static string? v002_UpdatedDataBaseAndLogPathes => Get(nameof(v002_UpdatedDataBaseAndLogPathes));
        public static string? v002_UpdatedDependencies => Get(nameof(v002_UpdatedDependencies));
    }
}
