using Microsoft.Maui;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represents a author.
    /// </summary>
    public class Author : BindableObject
    {
        /// <summary>
        /// Identifies the <see cref="Name"/> bindable property.
        /// </summary>
        public static readonly BindableProperty NameProperty = BindableProperty.Create(nameof(Name), typeof(string),
            typeof(Author), null);

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name of the author.
        /// </value>
        public string Name
        {
            // May be null; nothing here requires a name.
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Avatar"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AvatarProperty = BindableProperty.Create(nameof(Avatar), typeof(ImageSource),
            typeof(Author), null);

        /// <summary>
        /// Gets or sets the avatar.
        /// </summary>
        /// <value>
        /// The avatar of the author.
        /// </value>
        public ImageSource Avatar
        {
            // Null unless assigned; the author can be shown without an image.
            get { return (ImageSource)GetValue(AvatarProperty); }
            set { SetValue(AvatarProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Author"/> class.
        /// </summary>
        public Author() { }
    }
}
