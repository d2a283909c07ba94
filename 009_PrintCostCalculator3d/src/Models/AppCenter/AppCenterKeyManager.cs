/*
 * Supplies the App Center key for each platform from the PrintCostCalculator3d section of the
 * secret app settings. Each of the four accessors reads that section itself on every call, then
 * returns its own key, or an empty string when the section or that key is null.
 */
using PrintCostCalculator3d.Utilities;

namespace PrintCostCalculator3d.Models.AppCenter
{
    public static class AppCenterKeyManager
    {
        public static string IOSKey()
        {
            var appSettings = SecretAppSettingReader.ReadSection<SecretAppSetting>("PrintCostCalculator3d", null);
            return appSettings?.AppCenterKeyiOS ?? string.Empty;
        }
        public static string AndroidKey()
        {
            var appSettings = SecretAppSettingReader.ReadSection<SecretAppSetting>("PrintCostCalculator3d", null);
            return appSettings?.AppCenterKeyAndroid ?? string.Empty;
        }
        public static string WindowsKey()
        {
            var appSettings = SecretAppSettingReader.ReadSection<SecretAppSetting>("PrintCostCalculator3d", null);
            return appSettings?.AppCenterKeyWindows ?? string.Empty;
        }
        public static string MacOSKey()
        {
            var appSettings = SecretAppSettingReader.ReadSection<SecretAppSetting>("PrintCostCalculator3d", null);
            return appSettings?.AppCenterKeyMacOS ?? string.Empty;
        }
    }
}
