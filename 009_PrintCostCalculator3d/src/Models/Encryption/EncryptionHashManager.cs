/*
 * Reads an encryption value once from the secret settings section and returns it, or an empty
 * string if missing.
 */
using PrintCostCalculator3d.Utilities;

namespace PrintCostCalculator3d.Models.Encryption;
 internal class EncryptionHashManager
{
    private static SecretAppSetting? secrets = SecretAppSettingReader.ReadSection<SecretAppSetting>("PrintCostCalculator3d");
    public static string Hash() => secrets?.Encryption ?? string.Empty;
}
