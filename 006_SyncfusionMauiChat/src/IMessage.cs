using Microsoft.Maui;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Defines the delivery states of a message.
    /// </summary>
    public enum DeliveryStates
    {
        /// <summary>
        /// Default delivery state for a new message.
        /// </summary>
        None,
        Sent,
        Delivered,
        Read,
        Failed
    }

    /// <summary>
    /// Represents a contract that defines the behavior of the <see cref ="SfChat"/> that should contain common details.
    /// </summary>
    public interface IMessage : IAppearanceProperties
    {
        /// <summary>
        /// Identifies the <see cref="Author"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty AuthorProperty = BindableProperty.CreateAttached(nameof(Author),
            typeof(Author), typeof(IMessage), null);

        /// <summary>
        /// Gets the author.
        /// </summary>
        /// <value>
        /// The author.
        /// </value>
        Author Author { get; }

        /// <summary>
        /// Identifies the <see cref="DateTime"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty DateTimeProperty = BindableProperty.CreateAttached(nameof(DateTime),
            typeof(System.DateTime), typeof(IMessage), System.DateTime.Now);

        /// <summary>
        /// Gets the date time.
        /// </summary>
        /// <value>
        /// The date time.
        /// </value>
        System.DateTime DateTime { get; }

        /// <summary>
        /// Identifies the <see cref="Data"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DataProperty = BindableProperty.CreateAttached(nameof(Data), typeof(object),
            typeof(IMessage), null);

        /// <summary>
        /// Gets the custom data.
        /// </summary>
        /// <value>
        /// Custom data that should be associated with the message.
        /// </value>
        object? Data { get; set; } 
        
        /// <summary>
        /// Gets the suggestions.
        /// </summary>
        /// <value>
        /// The suggestions.
        /// </value>
        ChatSuggestions Suggestions { get; }

        /// <summary>
        /// Identifies the <see cref="Suggestions"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty SuggestionsProperty = BindableProperty.CreateAttached(nameof(Suggestions),
            typeof(ChatSuggestions), typeof(IMessage), null);

        /// <summary>
        /// Gets the value indicating whether the suggestion view is hidden or not
        /// </summary>
        bool IsSuggestionViewHiddenAfterSelection { get; set; }

        /// <summary>
        /// Gets the value indicating whether the message content is hidden or not
        /// </summary>
        bool IsMessageContentHiddenAfterSelection { get; set; }
        bool HideAfterSelection { get; set; }

        /// <summary>
        /// Identifies the <see cref="HideAfterSelection"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty HideAfterSelectionProperty = BindableProperty.CreateAttached(nameof(HideAfterSelection),
            typeof(bool), typeof(IMessage), null);
    }
}
