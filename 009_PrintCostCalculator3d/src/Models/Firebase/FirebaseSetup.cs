/*
 * Exposes Firebase connection settings from the application's secret settings section; each
 * accessor returns an empty string when the section or its value is null.
 */
namespace PrintCostCalculator3d.Models.Firebase
{
    using PrintCostCalculator3d.Utilities;

    static class FirebaseSetup
    {
        /// <summary>
        /// Read once, before any accessor runs, and shared by all of them.
        /// </summary>
        private static readonly SecretAppSetting secrets = SecretAppSettingReader.ReadSection<SecretAppSetting>("PrintCostCalculator3d", null);
        public static string ApiKey() => secrets?.FirebaseApiKey ?? string.Empty;
        public static string AuthDomain() => secrets?.FirebaseAuthDomain ?? string.Empty;
        // Default user
        public static string DefaultUserName() => secrets?.FirebaseDefaultUser ?? string.Empty;
        public static string DefaultUserPassword() => secrets?.FirebaseDefaultUserPassword ?? string.Empty;
        public static string BaseUri() => secrets?.FirebaseUri ?? string.Empty;
    }
}
