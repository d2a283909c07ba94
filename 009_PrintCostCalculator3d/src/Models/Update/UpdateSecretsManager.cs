/*
 * Reads the license-manager product code from the secret settings section, or an empty string when
 * it is absent.
 */
using PrintCostCalculator3d.Utilities;

namespace PrintCostCalculator3d.Models.Update;

internal class UpdateSecretsManager
{
    public static string ProductCode() => SecretAppSettingReader.ReadSection<SecretAppSetting>("PrintCostCalculator3d", null)?.LicenseManagerProductCode ?? string.Empty;
}
