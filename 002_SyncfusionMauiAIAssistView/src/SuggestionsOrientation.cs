namespace Syncfusion.Maui.AIAssistView
{
	/// <summary>
	/// Defines the orientation options for suggestions.
	/// </summary>
	/// <remarks>Use this enumeration to specify whether suggestions should be displayed in a vertical or
	/// horizontal layout.</remarks>
	public enum SuggestionsOrientation
	{
		/// <summary>
		/// Gets the vertical suggestions of the <see cref="SfAIAssistView"/>. 
		/// </summary>
		/// <remarks>The suggestions are arranged vertically to display each suggestion item vertically one by one.</remarks>	
		Vertical,
		/// <summary>
		/// Gets the horizontal suggestions of the <see cref="SfAIAssistView"/>. 
		/// </summary>
		/// <remarks>The suggestions are arranged horizontally to display each suggestion item horizontally one by one.</remarks>	
		Horizontal
	}
}
