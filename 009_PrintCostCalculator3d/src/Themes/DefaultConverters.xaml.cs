/*
 * Resource dictionary whose constructor loads its paired XAML markup, defining its entries.
 */
using TelmeNia.Shared.Core.Converters;

namespace RemoteControlRepetierServer.Themes;

public partial class DefaultConverters : ResourceDictionary
{
	public DefaultConverters()
	{
		InitializeComponent();
	}
}
