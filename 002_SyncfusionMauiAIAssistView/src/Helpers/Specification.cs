/*
 * Fixed layout sizes for suggestions and image messages, with separate image defaults for mobile
 * and window layouts.
 */
using Microsoft.Maui;

namespace Syncfusion.Maui.AIAssistView.Helpers
{
	internal static class Specification
	{
		internal const double SuggestionHeight = 190;
		
		internal const double DefaultImageHeightMobile = 172;
		
		internal const double DefaultImageHeightWindow = 216;

		internal const double DefaultImageWidthMobile = 250;

		internal const double DefaultImageWidthWindow = 340;

		internal const double ImageMessagePadding = 18;
	}
}
