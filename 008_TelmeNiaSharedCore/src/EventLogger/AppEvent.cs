using TelmeNia.Shared.Core.Enums;

namespace TelmeNia.Shared.Core.EventLogger
{
    /// <summary>
    /// One entry of the app's event log.
    /// </summary>
    public class AppEvent
    {
        #region Properties
        public string Message { get; set; } = string.Empty;
        /// <summary>
        /// The class or method the event comes from.
        /// </summary>
        public string SourceName { get; set; } = string.Empty;
        public virtual ErrorLevel Level { get; set; } = ErrorLevel.Info;
        public object? Args { get; set; }
        public DateTimeOffset TimeStamp { get; set; } = DateTimeOffset.Now;
        #endregion

        #region Methods
        public override string ToString() => $"{TimeStamp:O} [{Level}] {SourceName}: {Message}{(Args is null ? "" : $" ({Args})")}";
        #endregion
    }

    public class AppInfoEvent : AppEvent { }

    public class AppWarningEvent : AppEvent
    {
        public override ErrorLevel Level { get; set; } = ErrorLevel.Warning;
    }

    public class AppErrorEvent : AppEvent
    {
        #region Properties
        /// <summary>
        /// The app's error type code (see the app's ErrorType; 99 = miscellaneous).
        /// </summary>
        public int Type { get; set; }
        public override ErrorLevel Level { get; set; } = ErrorLevel.Error;
        public Exception? Exception { get; set; }
        #endregion

        #region Methods
        public override string ToString() => base.ToString() + (Exception is null ? "" : Environment.NewLine + Exception);
        #endregion
    }
}
