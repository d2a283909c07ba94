namespace TelmeNia.Logging.Enums
{
    /// <summary>
    /// Minimum level an event needs to be written to the log file. The values match the app's
    /// Debugger_LogLevel setting (0 = everything ... 5 = critical only, 6 = nothing).
    /// </summary>
    public enum LogLevel
    {
        Trace = 0,
        Debug = 1,
        Information = 2,
        Warning = 3,
        Error = 4,
        Critical = 5,
        None = 6,
    }
}
