/*
 * Source-generated license key pattern: "AR-" then three hyphen-separated eight-character
 * alphanumeric groups.
 */
using System.Text.RegularExpressions;

namespace PrintCostCalculator3d.Utilities
{
    public static partial class RegexHelperApp
    {
        [GeneratedRegex(@"^([A][R][-][A-Za-z0-9]{8}[-][A-Za-z0-9]{8}[-][A-Za-z0-9]{8})$")]
        public static partial Regex LicenseKeyGeneratedRegex();
    }
}
