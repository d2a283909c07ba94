namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represents a contract that defines the behavior of the <see cref ="SfChat"/> that should contain image details.
    /// </summary>
    public interface IImageMessage : ITextMessage
    {
        /// <summary>
        /// Gets the image size.
        /// </summary>
        /// <value>
        /// The image size.
        /// </value>
        Microsoft.Maui.Graphics.Size Size { get; }

        /// <summary>
        /// Gets the image aspect.
        /// </summary>
        /// <value>
        /// The image apect.
        /// </value>
        Microsoft.Maui.Aspect Aspect { get; }

        /// <summary>
        /// Gets the image source.
        /// </summary>
        /// <value>
        /// The image source.
        /// </value>
        ImageSource Source { get; }
    }
}
