using System.Collections.ObjectModel;
using System.Globalization;
using TelmeNia.Shared.Core.Localization;

namespace TelmeNia.Shared.Core.Interfaces
{
    /// <summary>
    /// The languages the app offers and the one in use. The app applies a language when
    /// <see cref="LanguageChanged"/> is raised (with <see cref="Events.LanguageChangedEventArgs"/>).
    /// </summary>
    public interface ILocalizationManager
    {
        #region Properties
        ObservableCollection<LocalizationInfo> Languages { get; }
        LocalizationInfo? CurrentLanguage { get; }
        CultureInfo? CurrentCulture { get; }
        #endregion

        #region Events
        event EventHandler? LanguageChanged;
        #endregion

        #region Methods
        void InitialLanguage(string? cultureCode);
        void Change(LocalizationInfo language);
        #endregion
    }
}
