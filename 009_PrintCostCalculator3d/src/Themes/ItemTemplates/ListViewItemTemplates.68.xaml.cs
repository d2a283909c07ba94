using System.Runtime.Versioning;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

#if ANDROID || APPLE || WINDOWS
[SupportedOSPlatform("ios15.0")]
[SupportedOSPlatform("maccatalyst15.0")]
[SupportedOSPlatform("android30.0")]
[SupportedOSPlatform("windows10.0.17763.0")]
#endif
public partial class ListViewItemTemplates
{
}
