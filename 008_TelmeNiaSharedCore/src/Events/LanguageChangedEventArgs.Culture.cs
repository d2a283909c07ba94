using System.Globalization;
using TelmeNia.Shared.Core.Localization;

namespace TelmeNia.Shared.Core.Events
{
    public partial class LanguageChangedEventArgs
    {
        #region Properties
        /// <summary>
        /// The culture of the new language.
        /// </summary>
        public CultureInfo? Culture { get; set; }
        /// <summary>
        /// The new language.
        /// </summary>
        public LocalizationInfo? LanguageInfo { get; set; }
        #endregion
    }
}
