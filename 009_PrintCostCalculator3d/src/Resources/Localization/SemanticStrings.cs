/*
 * Serves accessibility texts for buttons and images, read by name from an embedded resource table.
 * All properties share one lazily built ResourceManager and the Culture set on the class.
 */
using System.Globalization;
using System.Resources;

namespace PrintCostCalculator3d.Resources.Localization
{
    /// <summary>
    /// Semantic descriptions (screen-reader texts) of buttons and images, from SemanticStrings.resx in the culture of <see cref="Culture"/>.
    /// </summary>
    public static class SemanticStrings
    {
        static ResourceManager? resourceManager;
        /// <summary>
        /// The first access creates the manager; later accesses reuse it.
        /// </summary>
        public static ResourceManager ResourceManager => resourceManager ??= new("PrintCostCalculator3d.Resources.Localization.SemanticStrings", typeof(SemanticStrings).Assembly);
        public static CultureInfo? Culture { get; set; }

        static string? Get(string name) => ResourceManager.GetString(name, Culture);

        /// <summary>
        /// Each key is the property's own name via nameof, so ButtoneDeleteAccount reads the entry
        /// with exactly that spelling.
        /// </summary>
        public static string? ButtonChangePassword => Get(nameof(ButtonChangePassword));
        public static string? ButtonClose => Get(nameof(ButtonClose));
        public static string? ButtonLogin => Get(nameof(ButtonLogin));
        public static string? ButtonLogout => Get(nameof(ButtonLogout));
        public static string? ButtonRegister => Get(nameof(ButtonRegister));
        public static string? ButtoneDeleteAccount => Get(nameof(ButtoneDeleteAccount));
        public static string? ImageTutorial => Get(nameof(ImageTutorial));
    }
}
