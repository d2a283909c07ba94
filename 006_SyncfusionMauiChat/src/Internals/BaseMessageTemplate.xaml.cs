using Syncfusion.Maui.Chat.Helpers;

namespace Syncfusion.Maui.Chat.Internals;

/// <summary>
/// Represents a template for a base message in the chat interface.
/// </summary>
public partial class BaseMessageTemplate : SfGrid
{
    #region Fields
    /// <summary>
    /// Restyling runs only from this callback, and MAUI raises it only when the value actually
    /// changes, so assigning the same chat again does not restyle.
    /// </summary>
    internal static readonly BindableProperty ChatProperty = BindableProperty.Create(nameof(Chat), typeof(SfChat), typeof(BaseMessageTemplate), default(SfChat), BindingMode.TwoWay, propertyChanged: OnChatPropertyChanged);

    ContentView actualMessageView;

    #endregion
    #region Properties

    /// <summary>
    /// Gets or sets the content view that displays the actual message.
    /// The actual message view is a content view that contains the UI elements 
    /// responsible for displaying the message content in the chat interface.
    /// </summary>
    public ContentView ActualMessageView
    {
        get { return actualMessageView; }
        set
        {
            actualMessageView = value;
            // The view is hosted inside actualMessageBorder. The getter returns the stored field,
            // not the border's current content.
            actualMessageBorder.Content = value;
            OnPropertyChanged(nameof(ActualMessageView));
        }
    }

    internal SfChat Chat
    {
        get { return (SfChat)GetValue(ChatProperty); }
        set { SetValue(ChatProperty, value); }
    }


    #endregion
    #region Ctor
    /// <summary>
    /// Initializing a new instance of <see cref="BaseMessageTemplate"/>.
    /// </summary>
    public BaseMessageTemplate()
    {
        InitializeComponent();
    }
    #endregion

    /// <summary>
    /// Sets the style for the message view based on the chat settings.
    /// </summary>
    protected virtual void SetStyle()
    {
        // This also runs when Chat is cleared, so Chat can be null here.
        suggestionView.DefineTemplateAndSetStyle(Chat);
        IncomingMessageAuthorView.SetStyle(Chat, authorNameLabel);
        IncomingMessageTimestampView.SetStyle(Chat);
        IncomingMessageAvatarView.SetStyle(Chat, incomingAvatarIcon);
    }

    #region Methods   

    static void OnChatPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is BaseMessageTemplate view)
        {
            view.SetStyle();
        }
    }
    #endregion
}
