using System.Collections.ObjectModel;
using System.Globalization;
using TelmeNia.Shared.Core.Events;
using TelmeNia.Shared.Core.Interfaces;

namespace TelmeNia.Shared.Core.Localization
{
    /// <summary>
    /// Keeps the offered languages and the current one; the thread cultures and resources are set
    /// by whoever handles <see cref="LanguageChanged"/>.
    /// </summary>
    /// <param name="defaultCulture">Code used when the stored code matches no language; empty = the system language.</param>
    public class LocalizationManager(IEnumerable<LocalizationInfo> languages, string? defaultCulture = null) : ILocalizationManager
    {
        #region Properties
        public ObservableCollection<LocalizationInfo> Languages { get; } = [.. languages];
        public LocalizationInfo? CurrentLanguage { get; private set; }
        public CultureInfo? CurrentCulture { get; private set; }
        #endregion

        #region Events
        public event EventHandler? LanguageChanged;
        #endregion

        #region Methods
        /// <summary>
        /// Picks the language for <paramref name="cultureCode"/>; falls back to the default
        /// culture, the system language, the first default language and the first language.
        /// </summary>
        public void InitialLanguage(string? cultureCode)
        {
            LocalizationInfo? language = Find(cultureCode) ?? Find(defaultCulture) ?? Find(CultureInfo.CurrentUICulture.Name)
                ?? Languages.FirstOrDefault(l => l.Default) ?? Languages.FirstOrDefault();
            if (language is not null)
                Change(language);
        }

        public void Change(LocalizationInfo language)
        {
            CurrentLanguage = language;
            // A new, writable instance: the app may adjust its number format.
            CurrentCulture = new CultureInfo(language.Code);
            LanguageChanged?.Invoke(this, new LanguageChangedEventArgs
            {
                Culture = CurrentCulture,
                LanguageInfo = language,
                Code = language.Code,
                LanguageIdentifier = language.LanguageIdentifier,
                LanguageCode = CurrentCulture.TwoLetterISOLanguageName,
                CountryCode = language.CountryCode ?? string.Empty,
                CountryName = CurrentCulture.Name.Contains('-') ? new RegionInfo(CurrentCulture.Name).EnglishName : string.Empty,
                LanguageName = CurrentCulture.EnglishName,
                NativeLanguageName = CurrentCulture.NativeName,
                Default = language.Default,
            });
        }

        LocalizationInfo? Find(string? code) => string.IsNullOrEmpty(code) ? null
            : Languages.FirstOrDefault(l => string.Equals(l.Code, code, StringComparison.OrdinalIgnoreCase))
            ?? Languages.FirstOrDefault(l => string.Equals(l.LanguageCode, code.Split('-')[0], StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The flag image of a culture: <paramref name="basePath"/> + "flag_de_de.png" (MAUI image names are lower case).
        /// </summary>
        public static string GetImageUri(string basePath, string cultureCode)
            => $"{basePath}flag_{cultureCode.Replace('-', '_').ToLowerInvariant()}.png";
        #endregion
    }
}
