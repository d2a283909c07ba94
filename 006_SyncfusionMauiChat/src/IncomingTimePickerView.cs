namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represents the view for displaying an incoming time picker message.
    /// </summary>
    internal class IncomingTimePickerView : TimePickerMessageView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingTimePickerView"/> class.
        /// </summary>
        public IncomingTimePickerView()
        {
        }
    }
}
