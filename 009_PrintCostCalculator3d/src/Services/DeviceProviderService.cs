using System.Runtime.Versioning;
#if WINDOWS
using Windows.Security.Cryptography;
using Windows.System.Profile;
#endif

namespace PrintCostCalculator3d.Services;

public class DeviceProviderService
{
    public static string GetDeviceId()
    {
#if WINDOWS
        // Hex-encoded per-publisher system ID, so it stays the same for this publisher on this
        // device.
        return CryptographicBuffer.EncodeToHexString(SystemIdentification.GetSystemIdForPublisher().Id);
#else
        // Elsewhere: the hex-encoded SHA-256 of the machine name, which also stays the same on this device.
        return Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName)));
#endif
    }
}
