using System;

namespace Syncfusion.Maui.AIAssistView
{
	/// <summary>
	/// An interface that defines the structure of an AIAssistView item.
	/// </summary>
	/// <remarks>The <see cref="IAssistItem"/> interface standardizes the properties and behavior of items displayed 
	/// in the AIAssistView. It enables consistent handling of request items,  their content, and metadata such as 
	/// user information, timestamps, categories, and scoring.</remarks>
	public interface IAssistItem
	{
		/// <summary>
		/// Gets or sets the text content of the request message item.
		/// </summary>
		/// <remarks>This property specifies the text to be displayed or processed  as part of the request message item in the AIAssistView.</remarks>
		string Text { get; set; }

		/// <summary>
		/// Gets or sets the profile associated with the request item. 
		/// </summary>
		/// <remarks>This property is typically used to encapsulate user-specific information or settings  that are relevant to the request item.</remarks>
		Profile Profile { get; set; }

		/// <summary>
		/// Gets or sets the date and time associated with an item in the AIAssistView.
		/// </summary>
		/// <remarks>This property is typically used to track when the item was created, modified, or scheduled. 
		/// The value is expected to be in the local time zone unless otherwise specified by the implementation.</remarks>
		DateTime DateTime { get; set; }

		/// <summary>
		/// Gets or sets the suggestion associated with the request item.
		/// </summary>
		/// <remarks>
		/// This property is used to provide a suggestion  related to the request item, which can be displayed 
		/// to the user or used for  context-specific processing.
		/// </remarks>
		AssistItemSuggestion Suggestion { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the assist item has been requested.
		/// </summary>
		/// <remarks>This property can be used to track whether an assist item has been marked as requested
		/// by the user.</remarks>
		bool IsRequested { get; set; }

		/// <summary>
		/// Gets or sets the item associated with the request.
		/// </summary>
		/// <remarks>This property can be used to store or retrieve the item that is part of the current
		/// request context.</remarks>
		object RequestItem { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the assist item has been liked.
		/// </summary>
		bool? IsLiked { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the assist item footer should be displayed.
		/// </summary>
		/// <remarks>This property controls the visibility of the footer section of an assist item. Set to
		/// <see langword="true"/> to display the footer,  or <see langword="false"/> to hide it.</remarks>
		bool ShowAssistItemFooter { get; set; }

		/// <summary>
		/// Gets or sets the data associated with the assist item.
		/// </summary>
		/// <remarks>This property allows for the storage of arbitrary data related to the assist item.  The type
		/// of the data can vary and is not constrained, making it suitable for  storing a wide range of information
		/// depending on the application's requirements.</remarks>
		object Data { get; set; }

		/// <summary>
		/// Gets or sets the error message that provides details about an issue encountered during the operation.
		/// </summary>
		/// <remarks>
		/// This property is typically used to retrieve or set descriptive text about errors.
		/// </remarks>
		string ErrorMessage { get; set; }
	}
}
