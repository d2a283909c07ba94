/*
 * Resource dictionary filled from its XAML markup when constructed.
 */
using TelmeNia.Shared;
using RemoteControlRepetierServer.Themes;

namespace PrintCostCalculator3d.Themes;
public partial class DefaultTheme : ResourceDictionary
{
    public DefaultTheme()
    {
        // Loads the markup's resources into this dictionary.
        InitializeComponent();
    }
}
