using Syncfusion.Maui.Chat;

namespace Syncfusion.Maui.AIAssistView
{
	/// <summary>
	/// An interface to convert the custom request item to ai assist item and vice versa.
	/// </summary>
	public interface IAssistItemConverter
	{
		/// <summary>
		/// Converts the data to assist item.
		/// </summary>
		/// <param name="data">The custom chat message.</param>
		/// <param name="assistView">An <see cref="SfAIAssistView"/>.</param>
		/// <returns>An assist item.</returns>
		IAssistItem ConvertToAssistItem(object data, SfAIAssistView assistView);

		/// <summary>
		/// Converts the assist item to data.
		/// </summary>
		/// <param name="assistItem">An <see cref="IAssistItem"/>.</param>
		/// <param name="assistView">An <see cref="SfAIAssistView"/>.</param>
		/// <returns>An item.</returns>
		object ConvertToData(object assistItem, SfAIAssistView assistView);
	}
}
