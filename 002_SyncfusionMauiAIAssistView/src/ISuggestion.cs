using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.AIAssistView
{
	/// <summary>
	/// An interface that defines the structure of a suggestion.
	/// </summary>
	public interface ISuggestion 
	{
		/// <summary>
		/// Gets or sets the text content of the current instance.
		/// </summary>
		string Text { get; set; }

		/// <summary>
		/// Gets or sets the image source that is displayed as suggestion icon.
		/// </summary>
		ImageSource? ImageSource { get; set; }
	}
}
