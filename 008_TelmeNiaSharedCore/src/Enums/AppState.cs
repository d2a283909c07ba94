namespace TelmeNia.Shared.Enums
{
    /// <summary>
    /// Where the app is in its life cycle.
    /// </summary>
    public enum AppState
    {
        Initializing,
        Foreground,
        Background,
        Ready,
    }
}
