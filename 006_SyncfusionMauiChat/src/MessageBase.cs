using Microsoft.Maui;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Defines the base class of a chat message.
    /// </summary>
    public abstract class MessageBase : BindableObject, IMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBase"/> class.
        /// </summary>
        public MessageBase()
        {
            // Each message gets its own suggestions object, so suggestions on one message never
            // leak into another.
            Suggestions = new ChatSuggestions();
            // Set per instance here because the property default below is taken only once, when
            // the type loads. Without this every message would share that single timestamp.
            DateTime = System.DateTime.Now;
        }

        /// <summary>
        /// Identifies the <see cref="Author"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AuthorProperty = BindableProperty.Create(nameof(Author), typeof(Author),
                                                            typeof(MessageBase), null);

        /// <summary>
        /// Gets or sets the author.
        /// </summary>
        /// <value>
        /// The author.
        /// </value>
        public Author Author
        {
            // The selector compares this reference with the chat's current user to decide outgoing
            // versus incoming. It is a reference comparison, so a different Author instance with
            // the same name counts as incoming.
            get { return (Author)GetValue(AuthorProperty); }
            set { SetValue(AuthorProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="DateTime"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DateTimeProperty = BindableProperty.Create(nameof(DateTime), typeof(System.DateTime),
                                                                    typeof(MessageBase), System.DateTime.Now);

        /// <summary>
        /// Gets or sets the date time.
        /// </summary>
        /// <value>
        /// The date time.
        /// </value>
        public DateTime DateTime
        {
            // Local time from DateTime.Now, not UTC.
            get { return (DateTime)GetValue(DateTimeProperty); }
            set { SetValue(DateTimeProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Data"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DataProperty = BindableProperty.Create(nameof(Data), typeof(object), typeof(MessageBase), null);

        /// <summary>
        /// Gets or sets the custom data.
        /// </summary>
        /// <value>
        /// Custom data that should be associated with the message.
        /// </value>
        public object Data
        {
            // Opaque to this class; it is only stored and returned.
            get { return (object)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Suggestions"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SuggestionsProperty = BindableProperty.Create(nameof(Suggestions),
            typeof(ChatSuggestions), typeof(MessageBase), null);

        /// <summary>
        /// Gets or sets the suggestions.
        /// </summary>
        /// <value>
        /// The suggestions.
        /// </value>
        public ChatSuggestions Suggestions
        {
            // May be replaced or set to null after construction; the instance is not guarded.
            get { return (ChatSuggestions)GetValue(SuggestionsProperty); }
            set { SetValue(SuggestionsProperty, value); }
        }

        /// <summary>
        /// This is used to hide the suggestion after selcting an item in suggestion view.
        /// </summary>
        public bool IsSuggestionViewHiddenAfterSelection { get; set; }

        /// <summary>
        /// This is used to hide the message content after selcting an item in suggestion view.
        /// </summary>
        public bool IsMessageContentHiddenAfterSelection { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether to hide after selection or not.
        /// </summary>
        /// <value>
        /// The value indicating whether to hide after selection or not.
        /// </value>
        public bool HideAfterSelection
        {
            // Defaults to true from the property definition below.
            get { return (bool)GetValue(HideAfterSelectionProperty); }
            set { SetValue(HideAfterSelectionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the delivery state.
        /// </summary>
        /// <value>
        /// The delivery state.
        /// </value>
        public DeliveryStates DeliveryState
        {
            // Defaults to None until the value is set to Sent, Delivered or Read.
            get { return (DeliveryStates)GetValue(DeliveryStateProperty); }
            set { SetValue(DeliveryStateProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="HideAfterSelection"/> bindable property.
        /// </summary>
        public static readonly BindableProperty HideAfterSelectionProperty = BindableProperty.Create(nameof(HideAfterSelection),
            typeof(bool), typeof(MessageBase), true);

        /// <summary>
        /// Identifies the <see cref="DeliveryState"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DeliveryStateProperty = BindableProperty.Create(nameof(DeliveryState),
            typeof(DeliveryStates), typeof(MessageBase), DeliveryStates.None, BindingMode.Default);
    }
}
