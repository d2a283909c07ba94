using System.Collections.ObjectModel;
using TelmeNia.Logging.Enums;

namespace TelmeNia.Shared.Core.EventLogger
{
    /// <summary>
    /// The app's event log: keeps the events for the event page and writes them to a log file
    /// when file logging is on. No member throws.
    /// </summary>
    public interface IEventManager
    {
        #region Properties
        ObservableCollection<AppEvent> Events { get; }
        bool AllowAnalyticsData { get; set; }
        bool AllowCrashAnalyticsData { get; set; }
        #endregion

        #region Methods
        bool LogError(Exception exc, bool showAlert = false, IDispatcher? dispatcher = null);
        bool LogError(AppErrorEvent e, bool showAlert = false, IDispatcher? dispatcher = null);
        /// <param name="sendToFirebase">Also report the event to the cloud's analytics.</param>
        bool LogInfo(AppInfoEvent e, bool sendToFirebase = false, IDispatcher? dispatcher = null);
        bool LogWarning(AppWarningEvent e);
        /// <param name="sendToFirebase">Also report the event to the cloud's analytics.</param>
        bool LogEvent(AppEvent e, bool sendToFirebase = false);
        void Clear();
        void ConfigureLogger(bool enableFileLogging, string path, LogLevel level);
        #endregion
    }
}
