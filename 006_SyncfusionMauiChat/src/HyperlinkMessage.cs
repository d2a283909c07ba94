using Microsoft.Maui;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represents a message that contains a hyperlink.
    /// </summary>
    public class HyperlinkMessage : TextMessage, IHyperlinkMessage
    {
        /// <summary>
        /// Identifies the <see cref="Url"/> bindable property.
        /// </summary>
        public static readonly BindableProperty UrlProperty = BindableProperty.Create(nameof(Url), typeof(string),
            typeof(HyperlinkMessage), null);

        /// <summary>
        /// Gets or sets the Url.
        /// </summary>
        /// <value>
        /// The Url.
        /// </value>
        public string Url
        {
            // The value is stored as given and is not checked or parsed here, so any string or
            // null can be assigned.
            get { return (string)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }
    }
}
