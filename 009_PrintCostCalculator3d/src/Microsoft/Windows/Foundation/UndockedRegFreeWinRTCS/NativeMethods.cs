namespace Microsoft.Windows.Foundation.UndockedRegFreeWinRTCS;

/// <summary>
/// ExactSpelling makes the runtime look up this exact export name, with no A or W suffix tried.
/// </summary>
internal static class NativeMethods
{
    // Calls the native WindowAppRuntime_EnsureIsLoaded() to ensure the native Windows App SDK Runtime DLL is loaded.
    [System.Runtime.InteropServices.DllImport("Microsoft.WindowsAppRuntime.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true)]
    internal static extern int WindowsAppRuntime_EnsureIsLoaded();
}
