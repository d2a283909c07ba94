// Stand-in for the control vendor's licensing (Syncfusion.Licensing: SyncfusionLicenseProvider, Platform; and the
// controls' LicenseHelper). The key the app registers is recorded; this stand-in cannot verify any vendor key, so a
// control's licence check never passes.
namespace Syncfusion.Licensing
{
    public enum Platform { MAUI }

    public static class SyncfusionLicenseProvider
    {
        /// <summary>The key last given to <see cref="RegisterLicense"/>, or null.</summary>
        public static string? RegisteredKey { get; private set; }

        public static void RegisterLicense(string licenseKey) => RegisteredKey = licenseKey;
    }
}

namespace Syncfusion.Maui.Core
{
    internal static class LicenseHelper
    {
        /// <summary>
        /// Checks the licence for a control. A key can only be verified by the vendor's own code, which is absent,
        /// so the check fails whether or not a key was registered; the control still works, as unlicensed.
        /// </summary>
        internal static bool ValidateLicense(object control, bool showLicenseMessage = true, Syncfusion.Licensing.Platform platform = Syncfusion.Licensing.Platform.MAUI, string productName = "")
        {
            var key = Syncfusion.Licensing.SyncfusionLicenseProvider.RegisteredKey;
            System.Diagnostics.Debug.WriteLine(string.IsNullOrEmpty(key)
                ? $"{control.GetType().Name}: no licence key registered"
                : $"{control.GetType().Name}: licence key could not be verified");
            return false;
        }
    }
}
