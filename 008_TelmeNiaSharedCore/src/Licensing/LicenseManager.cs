/*
 * Talks to the licence and update servers over a shared HttpClient. The three public licence
 * queries all go through QueryAsync. It posts the licence to a route built from the target and the
 * action, and turns any transport, status or parsing failure into an unsuccessful result. It then
 * writes the verdict back onto the licence object it was given. Setting CurrentLicense is separate
 * from querying: it only stores the value and raises LicenseChanged. AppUpdateManager compares the
 * server's version with the running app's and reports the outcome through its return value and its
 * events.
 */
using System.Net.Http.Json;
using System.Text.Json;
using TelmeNia.Shared.Core.Licensing.Enums;
using TelmeNia.Shared.Core.Licensing.Events;
using TelmeNia.Shared.Core.Licensing.Interfaces;
using TelmeNia.Shared.Core.Update;

namespace TelmeNia.Shared.Core.Licensing
{
    /// <summary>
    /// The licence server's address and the app's API key.
    /// </summary>
    public record LicenseServerOptions(Uri ServerUri, string ApiKey);

    /// <summary>
    /// Client of the licence server: POST <c>{server}/{target}/license/{check|activate|deactivate}</c>
    /// with the licence as JSON, answered by <c>{"success":…,"valid":…,"message":…}</c>. No answer
    /// (or any other answer) counts as a failed query and an invalid licence.
    /// </summary>
    public class LicenseManager(HttpClient client, LicenseServerOptions options) : ILicenseManager
    {
        #region Properties
        /// <summary>
        /// Backing field for CurrentLicense; the query methods never touch it.
        /// </summary>
        ILicenseInfo? currentLicense;
        public ILicenseInfo? CurrentLicense
        {
            get => currentLicense;
            set
            {
                currentLicense = value;
                // Raised on every set, even for the same value or null; null gives Valid false, an
                // empty key and the current time as check date.
                LicenseChanged?.Invoke(this, new LicenseChangedEventArgs
                {
                    Valid = value?.IsValid ?? false,
                    LicenseKey = value?.License ?? string.Empty,
                    CheckDate = value?.LastCheck ?? DateTimeOffset.Now,
                });
            }
        }
        #endregion

        #region Events
        public event EventHandler? LicenseChanged;
        #endregion

        #region Methods
        /// <summary>
        /// The default target is SumUp, the enum's first value, so a check posts to
        /// "sumup/license/check" relative to ServerUri.
        /// </summary>
        public Task<ILicenseQueryResult?> CheckLicenseAsync(ILicenseInfo license, LicenseServerTarget target = default) => QueryAsync("check", license, target);
        public Task<ILicenseQueryResult?> ActivateLicenseAsync(ILicenseInfo license, LicenseServerTarget target = default) => QueryAsync("activate", license, target);
        public Task<ILicenseQueryResult?> DeactivateLicenseAsync(ILicenseInfo license, LicenseServerTarget target = default) => QueryAsync("deactivate", license, target);

        /// <summary>
        /// Asks the server and records its verdict in <paramref name="license"/> (IsValid,
        /// LastCheck; IsActive after activation or deactivation).
        /// </summary>
        async Task<ILicenseQueryResult?> QueryAsync(string action, ILicenseInfo license, LicenseServerTarget target)
        {
            LicenseQueryResult result;
            // The relative route replaces the last segment of a ServerUri without a trailing
            // slash. The body is serialized with the runtime type, so a LicenseInfo also sends its
            // ProductCode and Domain.
            try
            {
                using HttpRequestMessage request = new(HttpMethod.Post, new Uri(options.ServerUri, $"{target.ToString().ToLowerInvariant()}/license/{action}"))
                {
                    Content = JsonContent.Create(license, license.GetType()),
                };
                // The header is sent only when a key was configured.
                if (!string.IsNullOrEmpty(options.ApiKey))
                    request.Headers.Add("X-Api-Key", options.ApiKey);
                using HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);
                // A non-2xx status throws here and ends in the catch below.
                response.EnsureSuccessStatusCode();
                result = await response.Content.ReadFromJsonAsync<LicenseQueryResult>().ConfigureAwait(false)
                    ?? throw new JsonException("The licence server sent no answer.");
            }
            catch (Exception ex)
            {
                // The exception text becomes the result's message for the caller to show.
                result = new() { Success = false, Valid = false, Message = ex.Message };
            }
            // A licence counts as valid only when the query succeeded and the server called it
            // valid.
            license.IsValid = result.Success && result.Valid;
            license.LastCheck = DateTimeOffset.Now;
            // Only a successful activate or deactivate on a LicenseInfo changes IsActive, e.g. a
            // successful deactivate sets it false; a check leaves it as it was.
            if (license is LicenseInfo info && result.Success && action != "check")
                info.IsActive = action == "activate";
            return result;
        }
        #endregion
    }

    /// <summary>
    /// Client of the update server: GET <c>{server}/update/{productCode}/latest</c> answered by
    /// <c>{"version":"1.2.3"}</c>.
    /// </summary>
    public class AppUpdateManager(HttpClient client, LicenseServerOptions? options) : IAppUpdateManager
    {
        #region Events
        public event EventHandler<UpdateAvailableArgs>? UpdateAvailable;
        public event EventHandler? NoUpdateAvailable;
        #endregion

        #region Methods
        public async Task<bool> CheckForUpdateAsync(string productCode)
        {
            try
            {
                // Without options, nothing is asked and the call ends as "no update".
                if (options is not null)
                {
                    Uri uri = new(options.ServerUri, $"update/{Uri.EscapeDataString(productCode)}/latest");
                    using JsonDocument answer = JsonDocument.Parse(await client.GetStringAsync(uri).ConfigureAwait(false));
                    // A missing "version" property or an unparsable value throws and is caught
                    // below.
                    Version latest = Version.Parse(answer.RootElement.GetProperty("version").GetString()!);
                    // For example, "1.3.0" from the server against a running 1.2.5 gives true.
                    if (latest > AppInfo.Current.Version)
                    {
                        UpdateAvailable?.Invoke(this, new UpdateAvailableArgs { LatestVersion = latest });
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures go only to the debug output and then count as no update.
                System.Diagnostics.Debug.WriteLine($"{nameof(AppUpdateManager)}: {ex.Message}");
            }
            NoUpdateAvailable?.Invoke(this, EventArgs.Empty);
            return false;
        }
        #endregion
    }
}
