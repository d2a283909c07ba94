using System.Runtime.Versioning;
using Windows.Security.Cryptography;
using Windows.System.Profile;

namespace PrintCostCalculator3d.Services;

[SupportedOSPlatform("Windows10.0.17763.0")]
public class DeviceProviderService
{
    public string GetDeviceId()
    {
        // Hex-encoded per-publisher system ID, so it stays the same for this publisher on this
        // device.
        return CryptographicBuffer.EncodeToHexString(SystemIdentification.GetSystemIdForPublisher().Id);
    }
}
