/*
 * ScrollView subclass whose constructor gives it a style targeting its own type.
 */
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.AIAssistView.Helpers
{
	internal class SfScrollView : ScrollView
	{
		internal SfScrollView()
		{
			Style = new Style(typeof(SfScrollView)); 
		}
	}
}
