/*
 * Holds app secrets as string properties: encryption values, service API keys, a license product
 * code and default account credentials. Every property defaults to empty, so properties missing
 * from the input stay empty instead of null.
 */
namespace PrintCostCalculator3d.Utilities
{
    public class SecretAppSetting
    {
        public string Encryption { get; set; } = string.Empty;
        public string Passphrase { get; set; } = string.Empty;
        public string SyncfusionApiKey { get; set; } = string.Empty;

        // AppCenter keys
        public string AppCenterKeyiOS { get; set; } = string.Empty;
        public string AppCenterKeyAndroid { get; set; } = string.Empty;
        public string AppCenterKeyWindows { get; set; } = string.Empty;
        public string AppCenterKeyMacOS { get; set; } = string.Empty;
        public string LexOfficeApiKey { get; set; } = string.Empty;
        public string SevDeskApiKey { get; set; } = string.Empty;
        public string LicenseManagerProductCode { get; set; } = string.Empty;

        /// <summary>
        /// These five values configure one remote backend: its endpoint, API key, auth domain and a
        /// default sign-in account.
        /// </summary>
        public string FirebaseUri { get; set; } = string.Empty;
        public string FirebaseApiKey { get; set; } = string.Empty;
        public string FirebaseAuthDomain { get; set; } = string.Empty;
        public string FirebaseDefaultUser { get; set; } = string.Empty;
        public string FirebaseDefaultUserPassword { get; set; } = string.Empty;

        /// <summary>
        /// The parameterless constructor lets a serializer create an instance before setting its
        /// properties.
        /// </summary>
        public SecretAppSetting()
        {
            
        }
    }
    
}
