using Microsoft.Maui;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represents a message that contains an image.
    /// </summary>
    public class ImageMessage : TextMessage, IImageMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageMessage"/> class.
        /// </summary>
        public ImageMessage()
        {
            // Assigned in the constructor so every image message starts with a zero width and
            // height instead of relying on the property default. A 0 by 0 size is the "not set"
            // value templates will see.
            Size = new Size(0, 0);
        }

        /// <summary>
        /// Identifies the <see cref="Size"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SizeProperty = BindableProperty.Create(nameof(Size), typeof(Size),
            typeof(ImageMessage), null);

        /// <summary>
        /// Gets or sets the image size.
        /// </summary>
        /// <value>
        /// The image size.
        /// </value>
        public Size Size
        {
            // Size is a struct, so the getter returns a copy. Changing Width on the result does
            // not update the message; assign a whole new Size instead.
            get { return (Size)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Aspect"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect),
            typeof(ImageMessage), null);

        /// <summary>
        /// Gets or sets the image aspect.
        /// </summary>
        /// <value>
        /// The image aspect.
        /// </value>
        public Aspect Aspect
        {
            // Aspect is a value type, so reading it before any assignment gives the enum's default
            // member.
            get { return (Aspect)GetValue(AspectProperty); }
            set { SetValue(AspectProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Source"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource),
            typeof(ImageMessage), null);

        /// <summary>
        /// Gets or sets the image source.
        /// </summary>
        /// <value>
        /// The image source.
        /// </value>
        public ImageSource Source
        {
            // Null until a source is assigned.
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}
