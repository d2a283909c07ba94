// Stands in for the platforms' named font sizes (Device.GetNamedSize, FontSize="Large"): one table of sizes in
// device-independent units, as a desktop platform gives them.
using Microsoft.Maui.Controls.Internals;

namespace MauiHost;

#pragma warning disable CS0612, CS0618 // NamedSize and IFontNamedSizeService are obsolete in MAUI, still used by Device.GetNamedSize
sealed class HostFontNamedSizes : IFontNamedSizeService
{
    public static void Register() => DependencyService.Register<IFontNamedSizeService, HostFontNamedSizes>();

    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small or NamedSize.Caption => 12,
        NamedSize.Medium or NamedSize.Body or NamedSize.Subtitle => 16,
        NamedSize.Large => 20,
        NamedSize.Title => 24,
        _ => 14,
    };
}
