using System.Text.Json;
using System.Text.Json.Serialization;
using TelmeNia.Shared.Core.Licensing.Enums;
using TelmeNia.Shared.Core.Licensing.Interfaces;

namespace TelmeNia.Shared.Core.Licensing.Interfaces
{
    /// <summary>
    /// A licence key and what the licence server last said about it.
    /// </summary>
    public interface ILicenseInfo
    {
        string License { get; set; }
        bool IsValid { get; set; }
        DateTimeOffset LastCheck { get; set; }
        /// <summary>
        /// The licence as JSON for the settings.
        /// </summary>
        string? ToSettingsString();
    }

    /// <summary>
    /// The licence server's answer.
    /// </summary>
    public interface ILicenseQueryResult
    {
        bool Success { get; }
        bool Valid { get; }
        string Message { get; }
    }

    /// <summary>
    /// Checks, activates and deactivates licences at the licence server.
    /// </summary>
    public interface ILicenseManager
    {
        ILicenseInfo? CurrentLicense { get; set; }
        /// <summary>
        /// Raised with <see cref="Events.LicenseChangedEventArgs"/> when <see cref="CurrentLicense"/> is set.
        /// </summary>
        event EventHandler? LicenseChanged;
        Task<ILicenseQueryResult?> CheckLicenseAsync(ILicenseInfo license, LicenseServerTarget target = default);
        Task<ILicenseQueryResult?> ActivateLicenseAsync(ILicenseInfo license, LicenseServerTarget target = default);
        Task<ILicenseQueryResult?> DeactivateLicenseAsync(ILicenseInfo license, LicenseServerTarget target = default);
    }

    /// <summary>
    /// Asks the update server for the newest app version.
    /// </summary>
    public interface IAppUpdateManager
    {
        event EventHandler<Update.UpdateAvailableArgs>? UpdateAvailable;
        event EventHandler? NoUpdateAvailable;
        /// <summary>
        /// <see langword="true"/> (and <see cref="UpdateAvailable"/>) when the server names a newer
        /// version than the running one; otherwise, also when the server can't be reached,
        /// <see langword="false"/> and <see cref="NoUpdateAvailable"/>.
        /// </summary>
        Task<bool> CheckForUpdateAsync(string productCode);
    }
}

namespace TelmeNia.Shared.Core.Licensing.Enums
{
    /// <summary>
    /// Which of the licence server's back ends answers.
    /// </summary>
    public enum LicenseServerTarget
    {
        SumUp,
        Cloudflare,
    }
}

namespace TelmeNia.Shared.Core.Licensing.Events
{
    public class LicenseChangedEventArgs : EventArgs
    {
        public bool Valid { get; set; }
        public string LicenseKey { get; set; } = string.Empty;
        public DateTimeOffset CheckDate { get; set; }
    }
}

namespace TelmeNia.Shared.Core.Update
{
    public class UpdateAvailableArgs : EventArgs
    {
        public Version LatestVersion { get; set; } = new();
    }
}

namespace TelmeNia.Shared.Core.Licensing
{
    public class LicenseInfo : ILicenseInfo
    {
        #region Properties
        public string License { get; set; } = string.Empty;
        public bool IsValid { get; set; }
        /// <summary>
        /// Activated on this device.
        /// </summary>
        public bool IsActive { get; set; }
        public DateTimeOffset LastCheck { get; set; }
        public string ProductCode { get; set; } = string.Empty;
        /// <summary>
        /// The device (id) the licence is activated for.
        /// </summary>
        public string Domain { get; set; } = string.Empty;
        #endregion

        #region Methods
        public string? ToSettingsString() => JsonSerializer.Serialize(this);
        #endregion
    }

    public class LicenseQueryResult : ILicenseQueryResult
    {
        [JsonPropertyName("success")]
        public bool Success { get; set; }
        [JsonPropertyName("valid")]
        public bool Valid { get; set; }
        [JsonPropertyName("message")]
        public string Message { get; set; } = string.Empty;
    }
}
