using System.Collections.ObjectModel;
using System.Diagnostics;
using TelmeNia.Logging.Enums;
using TelmeNia.Shared.Core.Enums;
using TelmeNia.Shared.Core.EventLogger;
using TelmeNia.Shared.Core.NavigationManager;

namespace PrintCostCalculator3d.Models.EventLogger
{
    /// <summary>
    /// The app's event log. Events are kept in <see cref="Events"/> (changed on the UI thread), go
    /// to the debug output and, once <see cref="ConfigureLogger"/> turned it on, to a daily log file.
    /// No member throws: logging must never break the code that logs.
    /// </summary>
    public class EventManager(IDispatcher? dispatcher) : IEventManager
    {
        #region Instance
        public static EventManager Instance => instance ?? Interlocked.CompareExchange(ref instance, new EventManager(null), null) ?? instance;
        static EventManager? instance;
        #endregion

        #region Fields
        readonly object fileLock = new();
        string? logFolder;
        LogLevel minimumLevel = LogLevel.None;
        #endregion

        #region Properties
        public ObservableCollection<AppEvent> Events { get; } = [];
        /// <summary>
        /// The user allows usage data to be sent. This build has no analytics service, so nothing is sent.
        /// </summary>
        public bool AllowAnalyticsData { get; set; }
        /// <summary>
        /// The user allows crash reports to be sent. This build has no crash service, so nothing is sent.
        /// </summary>
        public bool AllowCrashAnalyticsData { get; set; }
        #endregion

        #region Logging
        /// <param name="showAlert">Also tell the user in a dialog.</param>
        public bool LogError(Exception exc, bool showAlert = false, IDispatcher? dispatcher = null) => LogError(new AppErrorEvent
        {
            Exception = exc,
            Message = exc?.Message ?? string.Empty,
            SourceName = exc?.TargetSite?.DeclaringType?.Name ?? exc?.Source ?? string.Empty,
        }, showAlert, dispatcher);

        public bool LogError(AppErrorEvent e, bool showAlert = false, IDispatcher? dispatcher = null) => Log(e, LogLevel.Error, showAlert, dispatcher);
        /// <param name="sendToFirebase">Meant for the cloud's analytics; this build has none, so the event is only kept and logged.</param>
        public bool LogInfo(AppInfoEvent e, bool sendToFirebase = false, IDispatcher? dispatcher = null) => Log(e, LogLevel.Information, false, dispatcher);
        public bool LogWarning(AppWarningEvent e) => Log(e, LogLevel.Warning, false, null);
        /// <inheritdoc cref="LogInfo"/>
        public bool LogEvent(AppEvent e, bool sendToFirebase = false) => Log(e, LogLevel.Information, false, null);

        bool Log(AppEvent e, LogLevel level, bool showAlert, IDispatcher? caller)
        {
            try
            {
                if (e is null) return false;
                if (e.Level is ErrorLevel.Logic or ErrorLevel.Critical) level = LogLevel.Critical;
                Debug.WriteLine($"{nameof(EventManager)}: {e}");
                WriteToFile(e, level);
                OnUi(caller, () => Events.Add(e));
                if (showAlert)
                    OnUi(caller, () => _ = ShellNavigator.Instance.DisplayAlertAsync(e.Level.ToString(), e.Message, "OK").ContinueWith(t => _ = t.Exception));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Clear()
        {
            try { OnUi(null, Events.Clear); }
            catch (Exception exc) { Debug.WriteLine($"{nameof(EventManager)}: {exc.Message}"); }
        }

        /// <summary>
        /// Runs on the UI thread (the caller's dispatcher, this manager's, the app's) or here when there is none.
        /// </summary>
        void OnUi(IDispatcher? caller, Action action)
        {
            IDispatcher? ui = caller ?? dispatcher ?? Application.Current?.Dispatcher ?? Dispatcher.GetForCurrentThread();
            if (ui is { IsDispatchRequired: true })
                ui.Dispatch(() => { try { action(); } catch (Exception exc) { Debug.WriteLine($"{nameof(EventManager)}: {exc.Message}"); } });
            else
                action();
        }
        #endregion

        #region File logging
        /// <summary>
        /// Writes events of at least <paramref name="level"/> to a file per day (yyyy-MM-dd.log) in
        /// the folder <paramref name="path"/> (empty = "Logs" in the app's data folder).
        /// </summary>
        public void ConfigureLogger(bool enableFileLogging, string path, LogLevel level)
        {
            try
            {
                lock (fileLock)
                {
                    logFolder = null;
                    minimumLevel = level;
                    if (!enableFileLogging || level == LogLevel.None) return;
                    logFolder = Directory.CreateDirectory(string.IsNullOrEmpty(path) ? Path.Combine(FileSystem.Current.AppDataDirectory, "Logs") : path).FullName;
                }
            }
            catch (Exception exc)
            {
                Debug.WriteLine($"{nameof(EventManager)}: file logging is off: {exc.Message}");
            }
        }

        void WriteToFile(AppEvent e, LogLevel level)
        {
            lock (fileLock)
            {
                if (logFolder is null || level > minimumLevel) return;
                try { File.AppendAllText(Path.Combine(logFolder, $"{DateTime.Now:yyyy-MM-dd}.log"), $"{e}{Environment.NewLine}"); }
                catch (Exception exc) { Debug.WriteLine($"{nameof(EventManager)}: {exc.Message}"); }
            }
        }
        #endregion
    }
}
