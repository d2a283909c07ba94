namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represents a contract that defines the behavior of the <see cref ="SfChat"/> that should contain text details.
    /// </summary>
    public interface ITextMessage : IMessage
    {
        /// <summary>
        /// Identifies the <see cref="Text"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty TextProperty = BindableProperty.CreateAttached(nameof(Text), typeof(string),
            typeof(ITextMessage), null);

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        string Text { get; set; }
    }
}
