/*
 * Holds one localization entry as an observable model: each partial property marked
 * ObservableProperty gets a toolkit-generated body that raises change notifications when its value
 * changes, and the type is also registered for source-generated JSON.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Resources;
using System.Text.Json;

namespace TelmeNia.Shared.Core.Localization
{
    public partial class LocalizationInfo : ObservableObject
    {
        #region Properties
        [ObservableProperty]
        public partial string Container { get; set; }
        /// <summary>
        /// Nullable, so an entry can exist with no resource lookup attached.
        /// </summary>
        [ObservableProperty]
        public partial ResourceManager? Resources { get; set; }
        [ObservableProperty]
        public partial CultureInfo SystemLanguage { get; set; }
        [ObservableProperty]
        public partial string Code { get; set; }
        [ObservableProperty]
        public partial string? CountryCode { get; set; }
        [ObservableProperty]
        public partial string? LanguageCode { get; set; }
        [ObservableProperty]
        public partial string LanguageIdentifier { get; set; } = "en-US";
        [ObservableProperty]
        public partial bool Default { get; set; } = false;
        #endregion
    }
}
