using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Maui;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Defines the ChatTypingIndicator.
    /// </summary>
    public class ChatTypingIndicator : BindableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChatTypingIndicator"/> class.
        /// </summary>
        public ChatTypingIndicator()
        {
            // Each indicator starts with its own empty collection rather than sharing one, so
            // authors added to one indicator never show up in another. Replacing it with null is
            // allowed by the property.
            Authors = new ObservableCollection<Author>();
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text
        {
            // The value comes from the bindable property store, so setting it raises change
            // notification for bindings. It is null until assigned.
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the authors.
        /// </summary>
        /// <value>
        /// The authors.
        /// </value>
        public IList<Author> Authors
        {
            // The stored instance is returned as is, so adding to or removing from the list is
            // seen by everything bound to it.
            get { return (IList<Author>)GetValue(AuthorsProperty); }
            set { SetValue(AuthorsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the type of the avatar view.
        /// </summary>
        /// <value>
        /// The type of the avatar view.
        /// </value>
        public AvatarViewType AvatarViewType
        {
            // Defaults to AvatarViewType.Image when never set.
            get { return (AvatarViewType)GetValue(AvatarViewTypeProperty); }
            set { SetValue(AvatarViewTypeProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Text"/> bindable property.
        /// </summary>
        /// <value>
        /// The identifier of the <see cref="Text"/> bindable property.
        /// </value>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string),
            typeof(ChatTypingIndicator), null);

        /// <summary>
        /// Identifies the <see cref="Authors"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AuthorsProperty = BindableProperty.Create(nameof(Authors),
            typeof(IList<Author>), typeof(ChatTypingIndicator), null);

        /// <summary>
        /// Identifies the <see cref="AvatarViewType"/> property.
        /// </summary>
        public static readonly BindableProperty AvatarViewTypeProperty = BindableProperty.Create(
            nameof(AvatarViewType), typeof(AvatarViewType), typeof(ChatTypingIndicator), Chat.AvatarViewType.Image);
    }
}
