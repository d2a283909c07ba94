namespace TelmeNia.Shared.Core.Enums
{
    /// <summary>
    /// How serious a logged event is; the event list sorts and filters on it.
    /// </summary>
    public enum ErrorLevel
    {
        Info,
        Warning,
        Error,
        /// <summary>
        /// A fault in the app's own logic (a state that should not occur).
        /// </summary>
        Logic,
        Critical,
        /// <summary>
        /// A timing or performance note (the event list shows it with its own icon).
        /// </summary>
        Performance,
    }
}
