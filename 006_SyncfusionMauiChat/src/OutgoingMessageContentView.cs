using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represent the content view for the outgoing message.
    /// </summary>
    public class OutgoingMessageContentView : ContentView
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OutgoingMessageContentView"/> class.
        /// </summary>
        public OutgoingMessageContentView()
        {
         
        }
        #endregion
    }
}
