namespace TelmeNia.Maui.Attributes
{
    /// <summary>
    /// Marks a property of a settings class as a stored setting.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MauiSettingAttribute : Attribute
    {
        #region Properties
        /// <summary>
        /// The storage key.
        /// </summary>
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// The value on first start and after a reset; converted to the property's type.
        /// </summary>
        public object? DefaultValue { get; set; }
        /// <summary>
        /// Kept in the platform's secure storage instead of the preferences.
        /// </summary>
        public bool Secure { get; set; }
        /// <summary>
        /// Stored encrypted when the load/save call gets a pass phrase.
        /// </summary>
        public bool Encrypt { get; set; }
        /// <summary>
        /// Left out of settings exports and cloud copies.
        /// </summary>
        public bool SkipForExport { get; set; }
        #endregion
    }
}
