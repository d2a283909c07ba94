namespace TelmeNia.Logging.Enums
{
    /// <summary>
    /// An event's level, and the least severe level written to the log file. The values match the app's
    /// Debugger_LogLevel setting as the debugger page labels it (0 = critical errors, 1 = warnings, 2 = events,
    /// 3 = all); None writes nothing.
    /// </summary>
    public enum LogLevel
    {
        None = -1,
        Critical = 0,
        Error = 0,
        Warning = 1,
        Information = 2,
        Debug = 3,
        Trace = 3,
    }
}
