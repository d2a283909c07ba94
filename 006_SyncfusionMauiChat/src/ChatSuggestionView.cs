using Microsoft.Maui.Controls;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represent the suggestion view for the chat section in which is used to hold the suggestions based on the input value in input bar view.
    /// </summary>
    public class ChatSuggestionView : ContentView
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ChatSuggestionView"/> class.
        /// </summary>
        public ChatSuggestionView()
        {

        }
        #endregion
    }
}
