using Microsoft.Maui;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represents a contract that defines the behavior of the <see cref ="SfChat"/> that should contain suggestion details.
    /// </summary>
    public interface ISuggestion : IBindableObject
    {
        /// <summary>
        /// Identifies the <see cref="Text"/> bindable property.
        /// </summary>
        /// <value>
        /// The identifier of the <see cref="Text"/> bindable property.
        /// </value>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string),
            typeof(ISuggestion), null);

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        string Text { get; }

        /// <summary>
        /// Identifies the <see cref="Image"/> bindable property.
        /// </summary>
        /// <value>The identifier for the <see cref="Image"/>.</value>
        internal static readonly BindableProperty ImageProperty = BindableProperty.CreateAttached(nameof(Image),
            typeof(ImageSource), typeof(ISuggestion), null);

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        ImageSource Image { get; }
    }
}
