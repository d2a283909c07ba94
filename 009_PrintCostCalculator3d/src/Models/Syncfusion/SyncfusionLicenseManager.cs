/*
 * Reads the Syncfusion key from the PrintCostCalculator3d secret settings section, returning an
 * empty string when absent.
 */
using PrintCostCalculator3d.Utilities;

namespace PrintCostCalculator3d.Models.Syncfusion;
class SyncfusionLicenseManager
{
    #region Functions
    public static string LicenseKey()
    {
        SecretAppSetting settings = SecretAppSettingReader.ReadSection<SecretAppSetting>("PrintCostCalculator3d", null);
        return settings?.SyncfusionApiKey ?? string.Empty; 
    }
    #endregion
}
