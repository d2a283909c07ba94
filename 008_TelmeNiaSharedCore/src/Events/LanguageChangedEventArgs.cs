/*
 * Event data describing a language choice, also registered in the source-generated JSON context
 * for serialization.
 */
namespace TelmeNia.Shared.Core.Events
{
    public partial class LanguageChangedEventArgs : EventArgs
	{
        #region Properties
        public string Code { get; set; } = string.Empty;
        public string LanguageIdentifier { get; set; } = "en-US";
        /// <summary>
        /// These remaining strings have no initializer, so they stay null until set.
        /// </summary>
        public string LanguageCode { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string LanguageName { get; set; }
        public string NativeLanguageName { get; set; }
        public bool Default { get; set; } = false;
        #endregion
    }
}
