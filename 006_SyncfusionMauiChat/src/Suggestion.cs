using Microsoft.Maui;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represents a Suggestion
    /// </summary>
    /// <seealso cref="Microsoft.Maui.Controls.BindableObject" />
    public class Suggestion : BindableObject, ISuggestion
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Suggestion"/> class.
        /// </summary>
        public Suggestion()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Suggestion"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="image">The image.</param>
        public Suggestion(string text, ImageSource image)
        {
            // Both values may be null; nothing is checked here.
            Text = text;
            Image = image;
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text
        {
            // Null unless passed to the constructor or set afterwards.
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        public ImageSource Image
        {
            // An image is optional; a suggestion can carry text only.
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Image"/> bindable property.
        /// </summary>
        /// <value>The identifier for the <see cref="Image"/>.</value>
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(ImageSource),
            typeof(Suggestion), null);

        /// <summary>
        /// Identifies the <see cref="Text"/> bindable property.
        /// </summary>
        /// <value>
        /// The identifier of the <see cref="Text"/> bindable property.
        /// </value>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string),
            typeof(Suggestion), null);
    }
}
