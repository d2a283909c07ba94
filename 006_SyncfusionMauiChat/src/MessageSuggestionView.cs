using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represent the suggestion view for the chat section which is for the message based suggestions.
    /// </summary>
    public class MessageSuggestionView : ContentView
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageSuggestionView"/> class.
        /// </summary>
        public MessageSuggestionView()
        {

        }
        #endregion
    }
}
