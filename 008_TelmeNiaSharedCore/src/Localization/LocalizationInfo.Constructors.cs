using System.Globalization;

namespace TelmeNia.Shared.Core.Localization
{
    public partial class LocalizationInfo
    {
        #region Properties
        /// <summary>
        /// The language's English name ("German").
        /// </summary>
        [ObservableProperty]
        public partial string CultureName { get; set; } = string.Empty;
        /// <summary>
        /// The language's own name ("Deutsch").
        /// </summary>
        [ObservableProperty]
        public partial string DisplayName { get; set; } = string.Empty;
        /// <summary>
        /// The flag image (see <see cref="LocalizationManager.GetImageUri"/>).
        /// </summary>
        [ObservableProperty]
        public partial string Image { get; set; } = string.Empty;
        /// <summary>
        /// Who translated the texts.
        /// </summary>
        [ObservableProperty]
        public partial string Author { get; set; } = string.Empty;
        /// <summary>
        /// The lowest app version whose texts the translation covers (0 = any).
        /// </summary>
        [ObservableProperty]
        public partial int MinRequiredVersion { get; set; }
        #endregion

        #region Constructors
        public LocalizationInfo() { }

        /// <param name="localCultureName">The culture code ("de-DE"), kept as <see cref="Code"/>.</param>
        /// <param name="isDefault">The translation is complete and maintained.</param>
        public LocalizationInfo(string cultureName, string displayName, string image, string author, string localCultureName, int minRequiredVersion = 0, bool isDefault = false)
        {
            CultureName = cultureName;
            DisplayName = displayName;
            Image = image;
            Author = author;
            MinRequiredVersion = minRequiredVersion;
            Default = isDefault;
            Code = LanguageIdentifier = localCultureName;
            SystemLanguage = new CultureInfo(localCultureName);
            LanguageCode = SystemLanguage.TwoLetterISOLanguageName;
            CountryCode = localCultureName.Split('-').ElementAtOrDefault(1);
        }
        #endregion
    }
}
