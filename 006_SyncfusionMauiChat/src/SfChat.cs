using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Chat.Internals;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Localization;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Themes;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.ListView;

using LinearLayout = Syncfusion.Maui.ListView.LinearLayout;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// A view that displays a chat interface, including messages, a input view, and other chat-related features.
    /// </summary>
    /// <remarks>
    /// The <see cref="SfChat"/> control provides a rich set of features for building chat applications, including:
    /// <list type="bullet">
    /// <item><description>Displaying messages with customizable templates</description></item>
    /// <item><description>Support for different message types (text, image, card, request)</description></item>
    /// <item><description>Suggestion lists for quick responses or suggested actions</description></item>
    /// <item><description>Time breaks between message groups</description></item>
    /// <item><description>Avatars and author names for messages</description></item>
    /// </list>
    /// </remarks>
#pragma warning disable CA1001 // Types that own disposable fields should be disposable
    public class SfChat : SfContentView, IParentThemeElement, IThemeElement, ITouchListener
#pragma warning restore CA1001 // Types that own disposable fields should be disposable
    {
        #region Fields

        /// <summary>
        /// Represents the %DataSource instance for handling collection changes
        /// </summary>
        /// <remarks>
        /// A DataSource instance to observe source collection changed events 
        /// </remarks>
        internal Syncfusion.Maui.DataSource.DataSource dataSource;

        /// <summary>
        /// Indicates whether the Items Source is being changed.
        /// </summary>
        internal bool isItemsSourceChanging;

        private double currentScrollY;

        internal bool currentlyDisposing = false;

        internal ScrollToBottomView? ScrollToBottomView = null;

        internal SfBorder? ScrollToBottomBorder = null;

        private Grid? mainGrid = null;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SfChat"/> class.
        /// </summary>
        public SfChat()
        {
            // ChatStyle, the list and the input view are created before CreateMainContent, which
            // reads all of them. The DataSource is created after the content.
            LicenseHelper.ValidateLicense(this, false, Syncfusion.Licensing.Platform.MAUI, "");
            ChatStyle = new(this) { Parent = this };
            Messages = new ObservableCollection<object>();
            CurrentUser = new Author() { Name = "Current User" };
            ChatListView = new ChatListView(this);
            ChatInputView = new SfGrid();
            TypingIndicatorView = new TypingIndicatorView(this);
            InitializeInputView();
            Content = CreateMainContent();
            dataSource = new Syncfusion.Maui.DataSource.DataSource();
            // Changes in ItemsSource reach Messages only through this DataSource subscription.
            dataSource.DisplayItems.CollectionChanged += OnDataSourceDisplayItemsCollectionChanged;
            this.AddTouchListener(this);
            ThemeElement.InitializeThemeResources(this, "SfChatTheme");
            LocalizationResourceAccessor.InitializeDefaultResource("Syncfusion.Maui.Chat.Resources.SfChat", typeof(SfChat));
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the send button in the message input view is clicked or when a user submits input through the suggestion view.
        /// </summary>
        public event EventHandler<SendMessageEventArgs>? SendMessage;

        /// <summary>
        /// Occurs when a <see cref="ChatSuggestions"/> item is clicked.
        /// </summary>
        public event EventHandler<SuggestionItemSelectedEventArgs>? SuggestionItemSelected;

        /// <summary>
        /// Occurs when an image in a message is clicked.
        /// </summary>
        public event EventHandler<ImageTappedEventArgs>? ImageTapped;

        /// <summary>
        /// Occurs when the attachment button in the message input view is clicked.
        /// </summary>
        public event EventHandler? AttachmentButtonClicked;

        /// <summary>
        /// Occurs when a card action button in a message is clicked.
        /// </summary>
        public event EventHandler<CardTappedEventArgs>? CardTapped;

        /// <summary>
        /// Occurs when the chat scrolled vertically or horizontally.
        /// </summary>
        public event EventHandler<ChatScrolledEventArgs>? Scrolled;

        /// <summary>
        /// Occurs when an item in the view is being swiped.
        /// </summary>
        public event EventHandler<MessageSwipingEventArgs>? Swiping;

        /// <summary>
        /// Occurs when an item in the view about to start a swipe-interaction.
        /// </summary>
        public event EventHandler<MessageSwipeStartedEventArgs>? SwipeStarted;

        /// <summary>
        /// Occurs when an item in the view about to end a swipe-interaction.
        /// </summary>
        public event EventHandler<MessageSwipeEndedEventArgs>? SwipeEnded;

        /// <summary>
        /// Occurs when an item in the view is tapped.
        /// </summary>
        public event EventHandler<MessageTappedEventArgs>? MessageTapped;

        /// <summary>
        /// Occurs when an item in the view is double-tapped.
        /// </summary>
        public event EventHandler<MessageDoubleTappedEventArgs>? MessageDoubleTapped;

        /// <summary>
        /// Occurs when an item in the view is long-pressed.
        /// </summary>
        public event EventHandler<MessageLongPressedEventArgs>? MessageLongPressed;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the editor used to type messages.
        /// </summary>
        public Editor Editor { get; private set; } = null!;

        /// <summary>
        /// Gets or sets the collection of messages in the chat.
        /// </summary>
        public IList<object> Messages
        {
            get => (IList<object>)GetValue(MessagesProperty);
            set => SetValue(MessagesProperty, value);
        }

        /// <summary>
        /// Gets or sets the collection of Items Source for Syncfusion.Maui.Chat.
        /// </summary>
        public IEnumerable? ItemsSource
        {
            get => (IEnumerable?)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Gets or sets the converter used to convert ItemsSource objects to ChatMessage objects.
        /// </summary>
        public IChatMessageConverter? ItemsSourceConverter
        {
            get => (IChatMessageConverter?)GetValue(ItemsSourceConverterProperty);
            set => SetValue(ItemsSourceConverterProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that determines whether the chat should automatically scroll to the bottom when the keyboard appears.
        /// </summary>
        public bool CanAutoScrollToBottom
        {
            get => (bool)GetValue(CanAutoScrollToBottomProperty);
            set => SetValue(CanAutoScrollToBottomProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that determines whether the message input area allows multiline text entry.
        /// </summary>
        public bool AllowMultilineInput
        {
            get => (bool)GetValue(AllowMultilineInputProperty);
            set => SetValue(AllowMultilineInputProperty, value);
        }

        /// <summary>
        /// Gets or sets the suggestions for incoming messages.
        /// </summary>
        public ChatSuggestions? Suggestions
        {
            get => (ChatSuggestions?)GetValue(SuggestionsProperty);
            set => SetValue(SuggestionsProperty, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="DataTemplate" /> for messages in the chat.
        /// </summary>
        public DataTemplate? MessageTemplate
        {
            get => (DataTemplate?)GetValue(MessageTemplateProperty);
            set => SetValue(MessageTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets the parameter passed to the AttachmentButtonCommand property of <see cref="SfChat" />.
        /// </summary>
        public object? AttachmentButtonCommandParameter
        {
            get => GetValue(AttachmentButtonCommandParameterProperty);
            set => SetValue(AttachmentButtonCommandParameterProperty, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="DataTemplate" /> for the attachment button in the message input view.
        /// </summary>
        public DataTemplate? AttachmentButtonTemplate
        {
            get => (DataTemplate?)GetValue(AttachmentButtonTemplateProperty);
            set => SetValue(AttachmentButtonTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that determines whether the attachment button is visible in the message input view.
        /// </summary>
        public bool ShowAttachmentButton
        {
            get => (bool)GetValue(ShowAttachmentButtonProperty);
            set => SetValue(ShowAttachmentButtonProperty, value);
        }

        /// <summary>
        /// Gets or sets the format of the incoming message timestamp.
        /// </summary>
        public string? IncomingMessageTimestampFormat
        {
            get => (string?)GetValue(IncomingMessageTimestampFormatProperty);
            set => SetValue(IncomingMessageTimestampFormatProperty, value);
        }

        /// <summary>
        /// Gets or sets the format of the outgoing message timestamp.
        /// </summary>
        public string? OutgoingMessageTimestampFormat
        {
            get => (string?)GetValue(OutgoingMessageTimestampFormatProperty);
            set => SetValue(OutgoingMessageTimestampFormatProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that determines whether the time information is visible on incoming messages.
        /// </summary>
        public bool ShowIncomingMessageTimestamp
        {
            get => (bool)GetValue(ShowIncomingMessageTimestampProperty);
            set => SetValue(ShowIncomingMessageTimestampProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that determines whether the time information is visible on outgoing messages.
        /// </summary>
        public bool ShowOutgoingMessageTimestamp
        {
            get => (bool)GetValue(ShowOutgoingMessageTimestampProperty);
            set => SetValue(ShowOutgoingMessageTimestampProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that determines whether the Avatar of authors are visible on incoming messages.
        /// </summary>
        public bool ShowIncomingMessageAvatar
        {
            get => (bool)GetValue(ShowIncomingMessageAvatarProperty);
            set => SetValue(ShowIncomingMessageAvatarProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that determines whether the author names are visible on incoming messages.
        /// </summary>
        public bool ShowIncomingMessageAuthorName
        {
            get => (bool)GetValue(ShowIncomingMessageAuthorNameProperty);
            set => SetValue(ShowIncomingMessageAuthorNameProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that determines whether the time break between messages is visible in the chat.
        /// </summary>
        public bool ShowTimeBreak
        {
            get => (bool)GetValue(ShowTimeBreakProperty);
            set => SetValue(ShowTimeBreakProperty, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="DataTemplate" /> for grouped layout in the chat.
        /// </summary>
        public DataTemplate? TimeBreakTemplate
        {
            get => (DataTemplate?)GetValue(TimeBreakTemplateProperty);
            set => SetValue(TimeBreakTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that determines whether the time break between messages is sticky i.e stays on top till
        /// next time break appears.
        /// </summary>
        public bool StickyTimeBreak
        {
            get => (bool)GetValue(StickyTimeBreakProperty);
            set => SetValue(StickyTimeBreakProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that determines whether the <see cref="MessageInputView" /> visible.
        /// </summary>
        public bool ShowMessageInputView
        {
            get => (bool)GetValue(ShowMessageInputViewProperty);
            set => SetValue(ShowMessageInputViewProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that determines whether the typing indicator is visible or not.
        /// </summary>
        public bool ShowTypingIndicator
        {
            get => (bool)GetValue(ShowTypingIndicatorProperty);
            set => SetValue(ShowTypingIndicatorProperty, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="ChatTypingIndicator" />.
        /// </summary>
        public ChatTypingIndicator? TypingIndicator
        {
            get => (ChatTypingIndicator?)GetValue(TypingIndicatorProperty);
            set => SetValue(TypingIndicatorProperty, value);
        }

        /// <summary>
        /// Gets or sets the shape of all the messages for <see cref="SfChat" />
        /// </summary>
        public MessageShape MessageShape
        {
            get => (MessageShape)GetValue(MessageShapeProperty);
            set => SetValue(MessageShapeProperty, value);
        }

        /// <summary>
        /// Gets or sets the current user of the chat.
        /// Messages are grouped into incoming or outgoing based up on whether the <see cref="MessageBase.Author" /> is <see cref="Author" /> or not.
        /// </summary>
        public Author CurrentUser
        {
            get => (Author)GetValue(CurrentUserProperty);
            set => SetValue(CurrentUserProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that determines whether <see cref="MessageInputView" /> should always show the keyboard or not.
        /// </summary>
        public bool ShowKeyboardAlways
        {
            get => (bool)GetValue(ShowKeyboardAlwaysProperty);
            set => SetValue(ShowKeyboardAlwaysProperty, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="DataTemplate" /> for <see cref="SfListView" /> load more view.
        /// </summary>
        public DataTemplate? LoadMoreTemplate
        {
            get => (DataTemplate?)GetValue(LoadMoreTemplateProperty);
            set => SetValue(LoadMoreTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets the parameter passed to the LoadMoreCommand property of <see cref="SfChat" />.
        /// </summary>
        public object? LoadMoreCommandParameter
        {
            get => GetValue(LoadMoreCommandParameterProperty);
            set => SetValue(LoadMoreCommandParameterProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether lazy loading is enabled in the chat control.
        /// </summary>
        public bool IsLazyLoading
        {
            get => (bool)GetValue(IsLazyLoadingProperty);
            set => SetValue(IsLazyLoadingProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating how the load more view will be added in the chat.
        /// </summary>
        public LoadMoreOption LoadMoreBehavior
        {
            get => (LoadMoreOption)GetValue(LoadMoreBehaviorProperty);
            set => SetValue(LoadMoreBehaviorProperty, value);
        }

        /// <summary>
        /// Gets or sets the height of the typing indicator view.
        /// </summary>
        public double TypingIndicatorViewHeight
        {
            get => (double)GetValue(TypingIndicatorViewHeightProperty);
            set => SetValue(TypingIndicatorViewHeightProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether chat items are swiped.
        /// </summary>
        public bool AllowSwiping
        {
            get => (bool)GetValue(AllowSwipingProperty);
            set => SetValue(AllowSwipingProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating the maximum swipe offset.
        /// </summary>
        public double MaxSwipeOffset
        {
            get => (double)GetValue(MaxSwipeOffsetProperty);
            set => SetValue(MaxSwipeOffsetProperty, value);
        }

        /// <summary>
        /// Gets or sets the template that is used to change the appearance of chat messages when swiping from the start.
        /// </summary>
        public DataTemplate? StartSwipeTemplate
        {
            get => (DataTemplate?)GetValue(StartSwipeTemplateProperty);
            set => SetValue(StartSwipeTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets the template that is used to change the appearance of chat messages when swiping from the end.
        /// </summary>
        public DataTemplate? EndSwipeTemplate
        {
            get => (DataTemplate?)GetValue(EndSwipeTemplateProperty);
            set => SetValue(EndSwipeTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets the spacing between messages.
        /// </summary>
        public double MessageSpacing
        {
            get => (double)GetValue(MessageSpacingProperty);
            set => SetValue(MessageSpacingProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that determines whether the outgoing message delivery state is visible in the chat.
        /// </summary>
        public bool ShowDeliveryState
        {
            get => (bool)GetValue(ShowDeliveryStateProperty);
            set => SetValue(ShowDeliveryStateProperty, value);
        }

        /// <summary>
        /// Gets or sets the image source used to indicate a failed message delivery.
        /// </summary>
        public ImageSource? FailedIcon
        {
            get => (ImageSource?)GetValue(FailedIconProperty);
            set => SetValue(FailedIconProperty, value);
        }

        /// <summary>
        /// Gets or sets the image source used to indicate a message that has been successfully sent.
        /// </summary>
        public ImageSource? SentIcon
        {
            get => (ImageSource?)GetValue(SentIconProperty);
            set => SetValue(SentIconProperty, value);
        }

        /// <summary>
        /// Gets or sets the image source used to indicate a message that has been successfully delivered.
        /// </summary>
        public ImageSource? DeliveredIcon
        {
            get => (ImageSource?)GetValue(DeliveredIconProperty);
            set => SetValue(DeliveredIconProperty, value);
        }

        /// <summary>
        /// Gets or sets the image source used to indicate a message that has been read.
        /// </summary>
        public ImageSource? ReadIcon
        {
            get => (ImageSource?)GetValue(ReadIconProperty);
            set => SetValue(ReadIconProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether a scroll to bottom button is visible or not.
        /// </summary>
        public bool ShowScrollToBottomButton
        {
            get => (bool)GetValue(ShowScrollToBottomButtonProperty);
            set => SetValue(ShowScrollToBottomButtonProperty, value);
        }

        /// <summary>
        /// Gets or sets the template for the scroll to bottom button.
        /// </summary>
        public DataTemplate? ScrollToBottomButtonTemplate
        {
            get => (DataTemplate?)GetValue(ScrollToBottomButtonTemplateProperty);
            set => SetValue(ScrollToBottomButtonTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that determines whether the Avatar of authors are visible on outgoing messages.
        /// </summary>
        public bool ShowOutgoingMessageAvatar
        {
            get => (bool)GetValue(ShowOutgoingMessageAvatarProperty);
            set => SetValue(ShowOutgoingMessageAvatarProperty, value);
        }

        /// <summary>
        /// Gets or sets a value that determines whether the author names are visible on outgoing messages.
        /// </summary>
        public bool ShowOutgoingMessageAuthorName
        {
            get => (bool)GetValue(ShowOutgoingMessageAuthorNameProperty);
            set => SetValue(ShowOutgoingMessageAuthorNameProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the liquid glass effect is applied to the message input view.
        /// </summary>
        public bool EnableLiquidGlassEffect
        {
            get => (bool)GetValue(EnableLiquidGlassEffectProperty);
            set => SetValue(EnableLiquidGlassEffectProperty, value);
        }

        #endregion

        #region Public commands

        /// <summary>
        /// Gets or sets the <see cref="ICommand" />that executes when the send button in the message input view is clicked 
        /// or when a user submits input through the suggestion view.
        /// </summary>
        public ICommand? SendMessageCommand
        {
            get => (ICommand?)GetValue(SendMessageCommandProperty);
            set => SetValue(SendMessageCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="ICommand" />that executes when the item in the suggestion view is clicked.
        /// </summary>
        public ICommand? SuggestionItemSelectedCommand
        {
            get => (ICommand?)GetValue(SuggestionItemSelectedCommandProperty);
            set => SetValue(SuggestionItemSelectedCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="ICommand" />that executes when the image in a <see cref="IImageMessage.Image" /> is clicked.
        /// </summary>
        public ICommand? ImageTappedCommand
        {
            get => (ICommand?)GetValue(ImageTappedCommandProperty);
            set => SetValue(ImageTappedCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="ICommand" />that executes when the attachment button is clicked.
        /// </summary>
        public ICommand? AttachmentButtonCommand
        {
            get => (ICommand?)GetValue(AttachmentButtonCommandProperty);
            set => SetValue(AttachmentButtonCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="ICommand" />that executes when the action button at a <see cref="Card" /> in a message is clicked.
        /// </summary>
        public ICommand? CardCommand
        {
            get => (ICommand?)GetValue(CardCommandProperty);
            set => SetValue(CardCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="ICommand" />that executes when the chat is scrolled to the top.
        /// </summary>
        public ICommand? LoadMoreCommand
        {
            get => (ICommand?)GetValue(LoadMoreCommandProperty);
            set => SetValue(LoadMoreCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets a <see cref="ICommand"/> that is executed for every <see cref="SfChat.MessageTapped"/> event. 
        /// </summary>
        public ICommand? MessageTappedCommand
        {
            get => (ICommand?)GetValue(MessageTappedCommandProperty);
            set => SetValue(MessageTappedCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets a <see cref="ICommand"/> that is executed for every <see cref="SfChat.MessageDoubleTapped"/> event. 
        /// </summary>
        public ICommand? MessageDoubleTappedCommand
        {
            get => (ICommand?)GetValue(MessageDoubleTappedCommandProperty);
            set => SetValue(MessageDoubleTappedCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets a <see cref="ICommand"/> that is executed for every <see cref="SfChat.MessageLongPressed"/> event. 
        /// </summary>
        public ICommand? MessageLongPressedCommand
        {
            get => (ICommand?)GetValue(MessageLongPressedCommandProperty);
            set => SetValue(MessageLongPressedCommandProperty, value);
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets or sets the helper class contains the list of items that needs to be displayed in a <see cref="SfListView" />.
        /// </summary>
        internal ChatListView ChatListView { get; set; }

        /// <summary>
        /// Gets the <see cref="MessageInputView"/>.
        /// </summary>
        internal View? ChatInputView { get; set; }

        /// <summary>
        /// Gets the <see cref="TypingIndicatorView"/>.
        /// </summary>
        internal TypingIndicatorView TypingIndicatorView { get; set; }

        /// <summary>
        /// Gets or sets the footer view that hosts the message input area.
        /// </summary>
        internal ChatFooterView? FooterView { get; set; } = null;

        internal ChatStyle ChatStyle
        {
            get => (ChatStyle)GetValue(ChatStyleProperty);
            set => SetValue(ChatStyleProperty, value);
        }

        internal bool ShouldRetainFocusInEditor { get; set; }

        /// <summary>
        /// Gets a value indicating whether the view is loaded.
        /// </summary>
        internal virtual bool IsViewLoaded => IsVisible;

        #endregion

        #region Public Methods

        /// <summary>
        /// Method to reset the swipe offset of a chat item.
        /// </summary>
        public void ResetSwipeOffset()
        {
            ChatListView.ResetSwipeItem(false);
        }

        /// <summary>
        /// Scrolls the specified message into view.
        /// </summary>
        /// <param name="message">The message item to scroll to. This should match an item in the chat messages.</param>
        public async void ScrollToMessage(object message)
        {
            if (ChatListView == null)
                return;

            // The delay lets the list finish laying out newly added items before the index is
            // looked up. ConfigureAwait(true) resumes on the UI thread, which is needed to touch
            // the views.
            await Task.Delay(100).ConfigureAwait(true);

            if (ChatListView != null && ChatListView.DataSource != null && ChatListView.DataSource.DisplayItems is not null && ChatListView.DataSource.DisplayItems.Count > 0)
            {
                // A message from ItemsSource is not itself in DisplayItems, only its converted
                // form is. When the lookup fails and a converter is set, the position in the
                // source list is used instead. This assumes the source list and Messages have the
                // same order.
                var messageIndex = ChatListView.DataSource.DisplayItems.IndexOf(message);
                if (messageIndex == -1 && ItemsSource != null && ItemsSourceConverter != null)
                {
                    if (ItemsSource is IList itemsSourceList)
                    {
                        messageIndex = itemsSourceList.IndexOf(message);
                    }
                }

                bool hasScrollableHeader =
                    ChatListView.HeaderTemplate != null
                    && (!ChatListView.IsStickyHeader || !ChatListView.IsScrollingEnabled);
                // Row indices count the rows in front of the first message. One is added when the
                // load-more row sits at the start in Auto mode, and one when a header scrolls with
                // the content. A header scrolls when it is not sticky, or when scrolling is
                // disabled. Example: with Auto at Start and a scrolling header, message 0 is row
                // 2.
                messageIndex += ((ChatListView.LoadMoreOption == LoadMoreOption.Auto
                                  && ChatListView.LoadMorePosition == LoadMorePosition.Start) ? 1 : 0)
                              + (hasScrollableHeader ? 1 : 0);

                if (ChatListView.ItemsLayout is not null)
                {
                    // With a LoadMoreCommand the target row is put at the top of the viewport,
                    // otherwise at the bottom.
                    var scrollPosition = LoadMoreCommand != null
                        ? ScrollToPosition.Start
                        : ScrollToPosition.End;

                    ChatListView.ItemsLayout.ScrollToRowIndex(messageIndex, scrollPosition, false);
                }
            }
        }

        /// <inheritdoc />
        public void OnTouch(Syncfusion.Maui.Core.Internals.PointerEventArgs e)
        {
            // On iOS, a touch sets a flag so the editor keeps its focus. Nothing here clears it.
            if (DeviceInfo.Platform == DevicePlatform.iOS && e.PointerDeviceType == PointerDeviceType.Touch)
            {
                ShouldRetainFocusInEditor = true;
            }
        }

        #endregion

        #region Internal/Protected internal Methods

        /// <summary>
        /// Updates the main grid, when logical to visual tree of SfChat changed 
        /// </summary>
        internal virtual void UpdateMainGrid()
        {
            // mainGrid is null until SetupChatListView runs. Overrides that build other content
            // skip this step.
            if (mainGrid != null)
            {
                mainGrid.Children.Add(ScrollToBottomView!);
            }
        }

        /// <summary>
        /// Scrolls the chat to the bottom.
        /// </summary>
        internal void ScrollToBottom()
        {
            if (ChatListView == null || IsLazyLoading)
                return;

            if (ChatListView.VisualContainer != null && ChatListView.ScrollView != null)
            {
                var dataSource = ChatListView.DataSource;

                if (ChatListView.ItemsLayout is not null && dataSource is not null && dataSource.DisplayItems is not null)
                {
                    int itemIndex = dataSource.DisplayItems.Count - 1;
                    // The index is the last display item plus the rows in front of the messages.
                    // Any LoadMoreBehavior other than None adds one row. A header under None adds
                    // another. Example: with 10 items and Manual, the index is 9 + 1 = 10.
                    itemIndex += (LoadMoreBehavior == LoadMoreOption.None
                                     ? 0 : 1)
                                  + (LoadMoreBehavior == LoadMoreOption.None
                                     && ChatListView.HeaderTemplate != null
                                     ? 1 : 0);
                    // These are only set on the layout here and not applied immediately, so the
                    // scroll happens whenever the layout next consumes them. Animation is disabled
                    // so the jump is instant.
                    ChatListView.ItemsLayout.ScrollIndex = itemIndex;
                    ChatListView.ItemsLayout.ScrollToPosition = ScrollToPosition.End;
                    ChatListView.ItemsLayout.DisableAnimaion = true;
                }
            }
        }

        #endregion

        #region Private Methods

        private static void OnMessageSpacingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                if (newValue != null)
                {
                    // The spacing becomes a top margin on every item.
                    control.ChatListView.ItemSpacing = new Thickness(0, control.MessageSpacing, 0, 0);
                }
            }
        }

        private static async void OnTypingIndicatorViewHeightChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat chat)
            {
                // The list footer size follows the new height even while the indicator is hidden.
                // The indicator itself only resizes when it is shown.
                chat.ChatListView.FooterSize = (double)newValue;
                if (chat.ShowTypingIndicator)
                {
                    chat.TypingIndicatorView.HeightRequest = (double)newValue;
                }

                var listView = chat.ChatListView;
                var itemsLayout = listView.ItemsLayout as LinearLayout;
                if (listView != null && itemsLayout != null && listView.DataSource != null)
                {
                    if (listView.IsViewLoaded)
                    {
                        // After a short delay for layout, the list scrolls to the last display
                        // item so a taller footer does not hide the newest message.
                        await Task.Delay(100).ConfigureAwait(true);
                        itemsLayout.ScrollToRowIndex(listView.DataSource.DisplayItems.Count - 1, ScrollToPosition.End, true);
                    }
                }
            }
        }

        private static void OnLoadMoreCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                if (newValue != null)
                {
                    control.ChatListView.LoadMoreCommand = (ICommand)newValue;
                }
            }
        }

        private static void OnLoadMoreCommandParameterChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                if (newValue != null)
                {
                    control.ChatListView.LoadMoreCommandParameter = newValue;
                }
            }
        }

        private static void OnLoadMoreBehaviorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                if (newValue != null)
                {
                    // Manual and AutoOnScroll show the load-more view as the list header rather
                    // than through the list's own load-more row. For that reason the list's
                    // LoadMoreOption is forced to None and lazy loading is switched on. The header
                    // is only added when time breaks are off.
                    if ((LoadMoreOption)newValue == LoadMoreOption.Manual
                        || (LoadMoreOption)newValue == LoadMoreOption.AutoOnScroll)
                    {
                        control.ChatListView.LoadMoreTemplate = null;
                        if (!control.ShowTimeBreak)
                        {
                            // The chat's LoadMoreTemplate is used when set; otherwise this takes
                            // the CreateLoadMoreTemplate(true) branch.
                            control.ChatListView.HeaderTemplate = control.LoadMoreTemplate != null
                                ? control.LoadMoreTemplate
                                : control.ChatListView.CreateLoadMoreTemplate(true);
                        }
                        control.ChatListView.LoadMoreOption = LoadMoreOption.None;
                        control.ChatListView.IsLazyLoading = true;
                        control.IsLazyLoading = true;
                        control.ChatListView.InitLoadMoreTop();
                        control.ChatListView.ItemsLayout.ResetListViewItems();
                    }
                    else if ((LoadMoreOption)newValue == LoadMoreOption.Auto)
                    {
                        control.ChatListView.HeaderTemplate = null;
                        control.ChatListView.IsLazyLoading = false;
                        // The Auto branch relies on the list's built-in load-more row at the start
                        // and drops any header.
                        control.ChatListView.LoadMoreTemplate = control.LoadMoreTemplate != null
                           ? control.LoadMoreTemplate
                           : control.ChatListView.CreateLoadMoreTemplate(false);
                        control.ChatListView.LoadMorePosition = LoadMorePosition.Start;
                        control.ChatListView.LoadMoreOption = (LoadMoreOption)newValue;
                        control.ChatListView.ItemsLayout.ResetListViewItems();
                    }
                    else
                    {
                        // Switching to None removes the load-more header or row, which shrinks the
                        // total extent. The scroll is pulled back by the lost height so the
                        // visible messages do not jump. Example: extent 1000 before and 960 after,
                        // at Y 300, scrolls to 260.
                        var visualContainer = control.ChatListView.VisualContainer;

                        if (visualContainer != null)
                        {
                            var height = visualContainer.TotalExtent;

                            control.ChatListView.LoadMoreTemplate = null;
                            control.ChatListView.HeaderTemplate = null;
                            control.ChatListView.LoadMoreOption = (LoadMoreOption)newValue;
                            control.ChatListView.IsLazyLoading = false;
                            var newTotalSize = visualContainer.TotalExtent;
                            control.ChatListView.ScrollTo(control.currentScrollY - (height - newTotalSize), true);
                        }
                    }
                }
            }
        }

        private static void OnIsLazyLoadingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                if (newValue != null)
                {
                    // Only Auto passes the flag to the list. In the other modes the list's
                    // lazy-loading state is set by OnLoadMoreBehaviorChanged.
                    if (control.LoadMoreBehavior == LoadMoreOption.Auto)
                    {
                        control.ChatListView.IsLazyLoading = (bool)newValue;
                    }
                    var visualContainer = control.ChatListView.VisualContainer;
                    if (visualContainer != null)
                    {
                        if ((bool)newValue)
                        {
                            // When loading starts, the current extent is stored. This lets the
                            // growth from prepended items be measured once loading ends.
                            control.ChatListView.TotalExtent = visualContainer.TotalExtent;
                        }
                        else
                        {
                            // When loading ends, the scroll offset becomes the height added since
                            // loading began, so the messages that were at the top stay in place.
                            // Example: extent grew from 1200 to 1800, so scroll to 600.
                            var height = visualContainer.TotalExtent;
                            control.currentScrollY = height - control.ChatListView.TotalExtent;
                            control.ChatListView.ScrollTo(control.currentScrollY, true);
                        }
                    }
                }
            }
        }

        private static void OnLoadMoreTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                if (newValue != null)
                {
                    // The template goes wherever the current mode shows the load-more view: the
                    // header for Manual and AutoOnScroll, the list's load-more row otherwise.
                    if (control.LoadMoreBehavior == LoadMoreOption.Manual
                        || control.LoadMoreBehavior == LoadMoreOption.AutoOnScroll)
                    {
                        control.ChatListView.HeaderTemplate = (DataTemplate)newValue;
                    }
                    else
                    {
                        control.ChatListView.LoadMoreTemplate = (DataTemplate)newValue;
                    }
                }
            }
        }

        private static void OnStickyTimeBreakChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                control.ChatListView.IsStickyGroupHeader = (bool)newValue;
            }
        }

        private static void OnShowAttachmentButtonChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control && control.FooterView != null)
            {
                control.FooterView.ChangeAttachmentButtonVisibility((bool)newValue);
            }
        }

        private static void OnAttachmentTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                if (newValue != null)
                {
                    if (newValue is DataTemplate template)
                    {
                        var content = template.CreateContent();

                        if (content != null)
                        {
                            View? contentView = null;
                            contentView = content as View;

                            if (control.FooterView != null)
                            {
                                control.FooterView.LoadAttachmentTemplate(contentView);
                            }

                            if (contentView != null)
                            {
                                // The attachment view follows the chat's BindingContext, as the
                                // scroll-to-bottom template does.
                                contentView.SetBinding(BindingContextProperty, BindingHelper.CreateBinding(nameof(BindingContext), static (SfChat chat) => chat.BindingContext, null, BindingMode.Default, null, null, control));
                            }
                        }
                    }
                }
            }
        }

        private static void OnShowTimeBreakChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                control.ChatListView.GroupChatMessagesByDay((bool)newValue);
            }
        }

        private static void OnShowTypingIndicatorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control && control.TypingIndicatorView != null)
            {
                control.TypingIndicatorView.ChangeTypingIndicatorViewVisibility((bool)newValue);
            }
        }

        private static void OnTypingIndicatorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                if(control.TypingIndicatorView is not null)
                {
                    if (newValue != null)
                    {
                        // Setting a TypingIndicator restores the configured height. Clearing it
                        // collapses the view to 0.
                        control.TypingIndicatorView.HeightRequest = control.TypingIndicatorViewHeight;
                    }
                    else
                    {
                        control.TypingIndicatorView.HeightRequest = 0;
                    }
                }
            }
        }

        private static void OnShowMessageInputViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control && control.FooterView != null)
            {
                control.FooterView.SetMessageInputViewVisibility((bool)newValue);
            }
        }

        private static void OnAllowSwipingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                control.ChatListView.AllowSwiping = control.AllowSwiping;
            }
        }

        private static void OnMaxSwipeOffsetChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                control.ChatListView.SwipeOffset = control.MaxSwipeOffset;
            }
        }

        private static void OnStartSwipeTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                control.ChatListView.StartSwipeTemplate = control.StartSwipeTemplate;
            }
        }

        private static void OnEndSwipeTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                control.ChatListView.EndSwipeTemplate = control.EndSwipeTemplate;
            }
        }

        private static void OnSuggestionsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control && control.FooterView != null)
            {
                // The suggestion list only shows when the new suggestions have at least one item.
                // An empty or null value hides it.
                if (newValue is ChatSuggestions suggestions && suggestions.Items.Count > 0)
                {
                    control.FooterView.ChangeSuggestionListVisibility(true);
                }
                else
                {
                    control.FooterView.ChangeSuggestionListVisibility(false);
                }
            }
        }

        private static void OnMessagesCollectionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat chat)
            {
                if (newValue != null)
                {
                    if (chat.ChatListView is not null)
                    {
                        // The list is rebound only for a non-null collection. Setting Messages to
                        // null keeps the old list contents.
                        chat.ChatListView.ItemsSource = newValue;
                    }
                }
            }
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat chat)
            {
                if (newValue == null)
                {
                    // Clearing ItemsSource also clears Messages, including any messages added
                    // directly.
                    chat.dataSource.Source = null;
                    chat.Messages.Clear();
                }
                else
                {
                    chat.dataSource.Source = newValue as IEnumerable;

                    // Without a converter, Messages is not filled from the source here.
                    // OnItemsSourceConverterChanged does the fill once a converter arrives.
                    if (chat.ItemsSourceConverter != null)
                    {
                        chat.ResetMessagesCollection(newValue as IEnumerable);
                    }
                }
            }
        }

        private static void OnItemsSourceConverterChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat chat)
            {
                if (newValue != null)
                {
                    // Changing the converter reconverts the whole source. Clearing it to null
                    // keeps the already converted messages.
                    if (chat.ItemsSource != null)
                    {
                        chat.ResetMessagesCollection(chat.ItemsSource);
                    }
                }
            }
        }

        private static void OnMessageTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                if (newValue != null)
                {
                    control.ChatListView.ItemTemplate = newValue as DataTemplate;
                }
            }
        }

        private static void OnShowScrollToBottomButtonPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                if ((bool)newValue)
                {
                    control.UpdateScrollToBottomView();
                    control.UpdateScrollToBottomButtonVisibility();
                }
                else
                {
                    // This relies on ScrollToBottomView having been created in SetupChatListView,
                    // which the constructor runs before any property can change.
                    control.ScrollToBottomView!.IsVisible = false;
                }
            }
        }

        private static void OnScrollToBottomButtonTemplatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control)
            {
                control.UpdateScrollToBottomView();
                control.UpdateScrollToBottomButtonVisibility();
            }
        }

        private static void OnEnableLiquidGlassEffectChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfChat control && control.FooterView != null)
            {
                control.FooterView.SetEditorBackground();
            }
        }

        /// <summary>
        /// This mirrors changes in the bound ItemsSource into Messages by converting each item.
        /// isItemsSourceChanging is set while Messages is being edited, so other handlers can tell
        /// these edits apart from user edits. Add, Remove and Replace dereference
        /// ItemsSourceConverter without a check, so they need a converter to be set.
        /// </summary>
        private void OnDataSourceDisplayItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    isItemsSourceChanging = true;
                    if (e.NewItems is not null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            // When the starting index is known, every item is inserted at that
                            // same index. For a multi-item add this places later items in front of
                            // earlier ones.
                            if (e.NewStartingIndex > -1)
                            {
                                Messages.Insert(e.NewStartingIndex, ItemsSourceConverter!.ConvertToChatMessage(item, this));
                            }
                            else
                            {
                                Messages.Add(ItemsSourceConverter!.ConvertToChatMessage(item, this));
                            }
                        }
                    }

                    isItemsSourceChanging = false;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    isItemsSourceChanging = true;
                    if (e.OldItems is not null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            // Removal matches on the wrapped source object, found through
                            // MessageBase.Data, rather than by index. Only the first match is
                            // removed for each old item.
                            var itemToRemove = Messages.FirstOrDefault(x => x is MessageBase messageBase && messageBase.Data is not null && messageBase.Data.Equals(item));
                            if (itemToRemove is not null)
                            {
                                Messages.Remove(itemToRemove);
                            }
                        }
                    }

                    isItemsSourceChanging = false;
                    break;
                case NotifyCollectionChangedAction.Replace:
                    isItemsSourceChanging = true;
                    var newitem = e.NewItems is not null ? e.NewItems[0] : null;
                    // Only the first new item is applied, at the old starting index. This assumes
                    // Messages and the source have the same positions.
                    Messages[e.OldStartingIndex] = ItemsSourceConverter!.ConvertToChatMessage(newitem, this);
                    isItemsSourceChanging = false;
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A Reset only rebuilds when the counts differ. A reset that keeps the same
                    // count leaves Messages unchanged. BeginInit and EndInit batch the rebuild so
                    // the list refreshes once.
                    if (ItemsSource is IList itemSource)
                    {
                        if (itemSource.Count == 0 && Messages.Count != 0)
                        {
                            Messages.Clear();
                        }
                        else if (itemSource.Count != 0)
                        {
                            if (ItemsSourceConverter != null && Messages.Count != itemSource.Count && ChatListView.DataSource != null)
                            {
                                ChatListView.DataSource.BeginInit();
                                Messages.Clear();
                                foreach (var item in ItemsSource)
                                {
                                    var converttedItem = ItemsSourceConverter.ConvertToChatMessage(item, this);
                                    Messages.Add(converttedItem);
                                }

                                ChatListView.DataSource.EndInit();
                            }
                        }
                    }

                    break;
            }
        }
        private void InitializeInputView()
        {
            // A derived footer wins. If CreateChatFooterView returns something that is not a
            // ChatFooterView, a plain MessageInputView is used, and property handlers that need
            // FooterView then do nothing.
            FooterView = CreateChatFooterView() as ChatFooterView;
            var view = FooterView ?? new MessageInputView(this);
            view.SetAutomationID();

            if (ChatInputView is SfGrid grid)
                grid.Children.Add(view);
        }

        /// <summary>
        /// This rebuilds Messages from scratch inside BeginInit and EndInit, so the list refreshes
        /// once instead of once per item. It does nothing without a converter or a data source.
        /// </summary>
        private void ResetMessagesCollection(IEnumerable? messages)
        {
            if (messages != null && ItemsSourceConverter != null && ChatListView.DataSource != null)
            {
                ChatListView.DataSource.BeginInit();
                Messages.Clear();
                foreach (var item in messages)
                {
                    var itemToAdd = ItemsSourceConverter.ConvertToChatMessage(item, this);
                    Messages.Add(itemToAdd);
                }

                ChatListView.DataSource.EndInit();
            }
        }

        private void CardTappedHandler(CardButton? cardButton, Card? selectedCard, ICardMessage? cardMessage, SfGrid actualMessageBorder)
        {
            var value = string.Empty;
            if (cardButton != null)
            {
                value = cardButton.Value;
            }
            else if (selectedCard != null)
            {
                value = selectedCard.Title;
            }

            // The card's own fallback (hiding it and refreshing its row) only runs when the send
            // went unhandled. It also needs a non-empty value, taken from the button first and the
            // card title otherwise.
            if (!string.IsNullOrEmpty(value) && !RaiseSendButtonCommand(value))
            {
                if (cardMessage != null)
                {
                    cardMessage.IsMessageContentHiddenAfterSelection = cardMessage.HideAfterSelection;

                    // A card with no text is removed outright when it hides after selection,
                    // because an empty bubble would be left behind. In that case the IndexOf below
                    // returns -1.
                    if (cardMessage.HideAfterSelection && string.IsNullOrEmpty(cardMessage.Text))
                    {
                        Messages.Remove(cardMessage);
                    }

                    if (ChatListView.DataSource != null)
                    {
                        var index = ChatListView.DataSource.DisplayItems.IndexOf(cardMessage);
                        ChatListView.RefreshItem(index, index, true);
                    }
                }
            }
        }

        /// <summary>
        /// Determines the scroll to the bottom button automation ID.
        /// </summary>
        private void SetScrollToBottomButtonAutomationID()
        {
            if (ScrollToBottomView != null)
            {
                ScrollToBottomView.ClearValue(AutomationIdProperty);
                // The same identifier is used as the accessibility description and as the
                // automation id.
                SemanticProperties.SetDescription(ScrollToBottomView, "ScrollToBottomButton");
                ScrollToBottomView.AutomationId = "ScrollToBottomButton";
            }
        }
        #endregion

        #region IParentThemeElement
        /// <summary>
        /// There is no theme dictionary of its own here. Theme resources are loaded by key in the
        /// constructor.
        /// </summary>
        ResourceDictionary IParentThemeElement.GetThemeDictionary() => null!;

        void IThemeElement.OnControlThemeChanged(string oldTheme, string newTheme)
        {

        }

        void IThemeElement.OnCommonThemeChanged(string oldTheme, string newTheme)
        {

        }

        #endregion

        #region internal methods
        /// <summary>
        /// This builds a two-row grid: the messages take all remaining space (Star) and the input
        /// area sizes to its content (Auto). The scroll-to-bottom button overlays row 0 at the
        /// bottom-right.
        /// </summary>
        internal View? SetupChatListView()
        {
            SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding(nameof(ChatStyle.ChatBackground), static (ChatStyle style) => style.ChatBackground, null, BindingMode.Default, null, null, ChatStyle));
            mainGrid = new SfGrid() { RowSpacing = 0, RowDefinitions = [new RowDefinition() { Height = GridLength.Star }, new RowDefinition() { Height = GridLength.Auto }] };

            if (FooterView != null && FooterView.TypingArea != null)
            {
                Editor = FooterView.TypingArea;
            }

            mainGrid.SetRow(ChatListView, 0);
            mainGrid.SetRow(ChatInputView, 1);

            ScrollToBottomView = new ScrollToBottomView(this);
            ScrollToBottomView.IsVisible = false;
            ScrollToBottomView.Margin = new Thickness(0, 0, 16, 4);
            ScrollToBottomView.VerticalOptions = LayoutOptions.End;
            ScrollToBottomView.HorizontalOptions = LayoutOptions.End;
            mainGrid.SetRow(ScrollToBottomView, 0);
            UpdateScrollToBottomView();
            SetScrollToBottomButtonAutomationID();

            // The typing indicator is hosted as the list footer, so it scrolls in after the last
            // message. It starts at height 0 until a TypingIndicator is set.
            TypingIndicatorView.BindingContext = this;
            ChatListView.FooterTemplate = new DataTemplate(() => TypingIndicatorView);
            TypingIndicatorView.HeightRequest = 0;

            // The selector is only used when no MessageTemplate has been set.
            if (MessageTemplate is null)
            {
                ChatListView.ItemTemplate = new ChatMessageTemplateSelector(this);
            }

            mainGrid.Children.Add(ChatListView);
            mainGrid.Children.Add(ChatInputView);
            // The scroll-to-bottom view is added last, so it draws above the list.
            UpdateMainGrid();
            return mainGrid;
        }

        internal void ScrollToLastIndex()
        {
            if (ChatListView == null || IsLazyLoading)
                return;

            if (ChatListView.VisualContainer != null && ChatListView.ScrollView != null)
            {
                var dataSource = ChatListView.DataSource;

                if (ChatListView.ItemsLayout is not null && dataSource is not null && dataSource.DisplayItems is not null)
                {
                    // This uses the same offset rule as ScrollToBottom, so both land on the same
                    // last row. Example: with 5 items, None and a header template, the index is 4
                    // + 0 + 1 = 5.
                    int itemIndex = dataSource.DisplayItems.Count - 1;
                    itemIndex += (LoadMoreBehavior == LoadMoreOption.None
                                     ? 0 : 1)
                                  + (LoadMoreBehavior == LoadMoreOption.None
                                     && ChatListView.HeaderTemplate != null
                                     ? 1 : 0);
                    // Unlike ScrollToBottom, this scrolls at once and without animation.
                    ChatListView.ItemsLayout.ScrollToRowIndex(itemIndex, ScrollToPosition.End, false);
                }
            }
        }

        /// <summary>
        /// New messages are authored by CurrentUser and stamped with local time.
        /// </summary>
        internal TextMessage CreateTextMessage(string itemData)
        {
            return new TextMessage()
            {
                Author = CurrentUser,
                DateTime = DateTime.Now,
                Text = itemData
            };
        }

        internal void RaiseAttachmentButtonEventAndCommand()
        {
            // The command wins when it can execute. The event is the fallback.
            if ((AttachmentButtonClicked != null) || (AttachmentButtonCommand != null))
            {
                if (AttachmentButtonCommand != null && AttachmentButtonCommand.CanExecute(AttachmentButtonCommandParameter))
                {
                    AttachmentButtonCommand.Execute(AttachmentButtonCommandParameter);
                }
                else if (AttachmentButtonClicked != null)
                {
                    var args = new EventArgs();
                    AttachmentButtonClicked(this, args);
                }
            }
        }

        internal virtual View? CreateChatFooterView()
        {
            return new MessageInputView(this);
        }

        /// <summary>
        /// This builds the outgoing message and offers it to the command, or else the event. A
        /// handler sets Handled to keep the control from adding the message and clearing the
        /// editor. The method returns that Handled value, and returns false when no one listens.
        /// </summary>
        internal virtual bool RaiseSendButtonCommand(string text, string? messageType = null)
        {
            TextMessage message;

            // These message type names pick picker-input message types. Any other value, including
            // null, gives a plain TextMessage.
            if (messageType == "TimePickerInputMessage")
                message = new TimePickerMessage { IsTimePickerInput = true };
            else if (messageType == "DatePickerInputMessage")
                message = new DatePickerMessage { IsDatePickerInput = true };
            else if (messageType == "CalendarInputMessage")
                message = new CalendarMessage { IsCalendarInput = true };
            else
                message = new TextMessage();

            message.Author = CurrentUser;
            message.DateTime = DateTime.Now;
            message.Text = text;

            if ((SendMessageCommand != null) || (SendMessage != null))
            {
                var sendMessageEventArgs = new SendMessageEventArgs();
                sendMessageEventArgs.Message = message;
                sendMessageEventArgs.Handled = false;

                // The command takes priority. The event is raised only when no command can
                // execute. If the command exists but CanExecute is false and there is no event,
                // the message is added directly.
                if (SendMessageCommand != null && SendMessageCommand.CanExecute(sendMessageEventArgs))
                {
                    SendMessageCommand.Execute(sendMessageEventArgs);

                    if (!sendMessageEventArgs.Handled)
                    {
                        Messages.Add(message);
                        Editor.Text = string.Empty;
                    }
                }
                else if (SendMessage != null)
                {
                    SendMessage(this, sendMessageEventArgs);

                    if (!sendMessageEventArgs.Handled)
                    {
                        Messages.Add(message);
                        Editor.Text = string.Empty;
                    }
                }
                else
                {
                    Messages.Add(message);
                    Editor.Text = string.Empty;
                }

                var result = sendMessageEventArgs.Handled;
                // Neither this null assignment nor the one in the else branch changes anything the
                // caller sees.
                sendMessageEventArgs = null;
                return result;
            }
            else
            {
                Messages.Add(message);
                Editor.Text = string.Empty;
                message = null!;
                return false;
            }
        }

        internal bool RaiseSuggestionItemSelected(SuggestionType suggestionType, object selectedItem, MessageBase? messageBase = null)
        {
            var selectedSuggestion = selectedItem as Suggestion;

            if (SuggestionItemSelectedCommand != null || SuggestionItemSelected != null)
            {
                var args = new SuggestionItemSelectedEventArgs()
                {
                    Message = messageBase,
                    SuggestionType = suggestionType,
                    SelectedItem = selectedItem,
                    HideAfterSelection = true,
                    CancelSendMessage = false
                };

                if (SuggestionItemSelectedCommand != null && SuggestionItemSelectedCommand.CanExecute(args))
                {
                    SuggestionItemSelectedCommand.Execute(args);
                }
                else if (SuggestionItemSelected != null)
                {
                    SuggestionItemSelected(this, args);
                }

                // CancelSendMessage puts the suggestion text into the editor instead of sending
                // it. Both paths assume the selected item is a Suggestion.
                if (args.CancelSendMessage)
                {
                    Editor.Text = selectedSuggestion!.Text;
                }
                else
                {
                    RaiseSendButtonCommand(selectedSuggestion!.Text);
                }

                if (suggestionType == SuggestionType.Inline)
                {
                    // Inline suggestions belong to a message, so messageBase must be non-null for
                    // the Inline type.
                    messageBase!.IsSuggestionViewHiddenAfterSelection = args.HideAfterSelection;
                }

                // The return tells the caller whether to hide the suggestion view. It defaults to
                // true unless a handler changes it.
                return args.HideAfterSelection;
            }
            else
            {
                if (suggestionType == SuggestionType.Inline)
                {
                    messageBase!.IsSuggestionViewHiddenAfterSelection = true;
                }

                RaiseSendButtonCommand(selectedSuggestion!.Text);
                return true;
            }
        }

        internal void RaiseImageMessageTapped(IImageMessage? message)
        {
            if (ImageTappedCommand != null || ImageTapped != null)
            {
                var args = new ImageTappedEventArgs() { Message = message };

                if (ImageTappedCommand != null && ImageTappedCommand.CanExecute(args))
                {
                    ImageTappedCommand.Execute(args);
                }
                else if (ImageTapped != null)
                {
                    ImageTapped(this, args);
                }
            }
        }

        internal void RaiseCardTapped(ICardMessage? cardMessage, Card? selectedCard, CardButton? cardButton, SfGrid actualMessageBorder)
        {
            if (CardCommand != null || CardTapped != null)
            {
                var args = new CardTappedEventArgs()
                {
                    Message = cardMessage,
                    Handled = false,
                    Card = selectedCard,
                    Action = cardButton,
                };

                if (CardCommand != null && CardCommand.CanExecute(args))
                {
                    CardCommand.Execute(args);
                }
                else if (CardTapped != null)
                {
                    CardTapped(this, args);
                }

                // If no handler marks the tap as handled, the default card behaviour runs, the
                // same as when nobody listens at all.
                if (!args.Handled)
                {
                    CardTappedHandler(cardButton, selectedCard, cardMessage, actualMessageBorder);
                }
            }
            else
            {
                CardTappedHandler(cardButton, selectedCard, cardMessage, actualMessageBorder);
            }
        }

        internal void RaiseMessageSwipingEvent(Syncfusion.Maui.ListView.SwipingEventArgs e)
        {
            if (Swiping != null)
            {
                var args = new MessageSwipingEventArgs(e.DataItem as IMessage, e.Direction)
                {
                    SwipeOffSet = e.Offset,
                };
                Swiping(this, args);
                // A handler's Handled flag is copied back onto the list's swipe arguments.
                e.Handled = args.Handled;
            }
        }

        internal void RaiseMessageSwipeStartedEvent(Syncfusion.Maui.ListView.SwipeStartingEventArgs e)
        {
            if (SwipeStarted != null)
            {
                var args = new MessageSwipeStartedEventArgs(e.DataItem as IMessage, e.Direction);
                SwipeStarted(this, args);
                // Cancel is copied back so a handler can stop the swipe before it begins.
                e.Cancel = args.Cancel;
            }
        }

        internal void RaiseMessageSwipeEndedEvent(Syncfusion.Maui.ListView.SwipeEndedEventArgs e)
        {
            if (SwipeEnded != null)
            {
                var args = new MessageSwipeEndedEventArgs(e.DataItem as IMessage, e.Direction)
                {
                    SwipeOffSet = e.Offset,
                };
                SwipeEnded(this, args);
            }
        }

        internal void RaiseChatScrolledEvent(bool bottom, bool top, Microsoft.Maui.Controls.ScrolledEventArgs scrollValues)
        {
            if (Scrolled != null)
            {
                ChatScrolledEventArgs args = new ChatScrolledEventArgs(scrollValues.ScrollX, scrollValues.ScrollY)
                {
                    IsBottomReached = bottom,
                    IsTopReached = top
                };

                Scrolled(this, args);
            }
        }

        internal virtual void RaiseMessageTapped(object? dataItem, Point position)
        {
            if (MessageTapped != null || MessageTappedCommand != null)
            {
                // The cast assumes every tapped data item implements IMessage. A header or other
                // row would throw here.
                var args = new MessageTappedEventArgs((IMessage)dataItem!, position);

                // Unlike send and card taps, tap, double-tap and long-press run both the command
                // and the event when both are present.
                if (MessageTappedCommand != null && MessageTappedCommand.CanExecute(args))
                {
                    MessageTappedCommand.Execute(args);
                }
                if (MessageTapped != null)
                {
                    MessageTapped(this, args);
                }
            }
        }

        internal void RaiseMessageDoubleTapped(Syncfusion.Maui.ListView.ItemDoubleTappedEventArgs e)
        {
            if (MessageDoubleTapped != null || MessageDoubleTappedCommand != null)
            {
                var args = new MessageDoubleTappedEventArgs((IMessage?)e.DataItem!, e.Position);
                if (MessageDoubleTappedCommand != null && MessageDoubleTappedCommand.CanExecute(args))
                {
                    MessageDoubleTappedCommand.Execute(args);
                }

                if (MessageDoubleTapped != null)
                {
                    MessageDoubleTapped(this, args);
                }
            }
        }

        internal void UpdateScrollToBottomButtonVisibility(bool visibility = true)
        {
            if (ScrollToBottomView != null && ShowScrollToBottomButton)
            {
                // The button only shows when the content is taller than the viewport, since
                // otherwise there is nothing to scroll to. The visibility argument can still force
                // it hidden.
                var isVisible = ChatListView.ScrollView != null && ChatListView.VisualContainer != null && ChatListView.VisualContainer.TotalExtent > ChatListView.ScrollView.Height && visibility;
                ScrollToBottomView.IsVisible = isVisible;
            }
        }

        internal void UpdateScrollToBottomView()
        {
            if (ScrollToBottomView != null)
            {
                // The old content is detached first, so a template change does not leave the
                // previous view parented.
                if (ScrollToBottomView.Content != null)
                {
                    ScrollToBottomView.Content = null;
                }

                if (ScrollToBottomButtonTemplate != null)
                {
                    var content = ScrollToBottomButtonTemplate.CreateContent();
                    View? view = null;
                    view = content as View;
                    if (view != null)
                    {
                        // A template's view is bound to the chat's BindingContext, so its bindings
                        // resolve against the page's view model.
                        view.SetBinding(BindingContextProperty, BindingHelper.CreateBinding(nameof(BindingContext), static (SfChat view) => view.BindingContext, null, BindingMode.Default, null, null, this));
                    }
                    ScrollToBottomView.Content = view;
                }
                else
                {
                    ScrollToBottomView.Content = InitializeScrollToBottomButton();
                }
            }
        }

        internal virtual void RaiseMessageLongPressed(object? dataItem, Point position)
        {
            if (MessageLongPressed != null || MessageLongPressedCommand != null)
            {
                var args = new MessageLongPressedEventArgs((IMessage)dataItem!, position);

                if (MessageLongPressedCommand != null && MessageLongPressedCommand.CanExecute(args))
                {
                    MessageLongPressedCommand.Execute(args);
                }

                if (MessageLongPressed != null)
                {
                    MessageLongPressed(this, args);
                }
            }
        }

        #endregion

        #region Virtual methods

        internal virtual View CreateMainContent()
        {
            return SetupChatListView()!;
        }

        /// <summary>
        /// Handles the background color of the scroll to bottom button based on its state.
        /// </summary>
        internal virtual void SetScrollToBottomButtonBackground(bool isHovered = false, bool isPressed = false)
        {
            if (ScrollToBottomBorder != null)
            {
                // The base background is applied first. Hover takes priority over pressed.
                ScrollToBottomBorder.Background = ChatStyle.ScrollToBottomButtonBackground;

                if (isHovered)
                {
                    ScrollToBottomBorder.Background = ChatStyle.HoveredScrollToBottomButtonBackground;
                }
                else if (isPressed)
                {
                    ScrollToBottomBorder.Background = ChatStyle.PressedScrollToBottomButtonBackground;
                }
            }
        }

        internal virtual View InitializeScrollToBottomButton()
        {
            // The default button is built once and reused when the template is cleared again.
            if (ScrollToBottomBorder != null)
            {
                return ScrollToBottomBorder;
            }

            ScrollToBottomBorder = new SfBorder()
            {
                HeightRequest = 40,
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Stroke = Colors.Transparent,
                Margin = new Thickness(2)
            };

            ScrollToBottomBorder.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle()
            {
                CornerRadius = 20
            };

            ScrollToBottomBorder.Shadow = new Microsoft.Maui.Controls.Shadow()
            {
                Offset = new(0, 1),
                Radius = 2,
                Brush = new SolidColorBrush(Color.FromArgb("#4d000000")),
            };

            var unicodeLabel = new Microsoft.Maui.Controls.Label() 
            { 
                Text = "\uE700", 
                FontSize = 20, 
                Rotation = 90, 
                Margin = new(0, 3, 0, 0), 
                HorizontalOptions = LayoutOptions.Center, 
                VerticalOptions = LayoutOptions.Center, 
                FontFamily = "MauiMaterialAssets"
            };

            unicodeLabel.SetBinding(Microsoft.Maui.Controls.Label.TextColorProperty, BindingHelper.CreateBinding(nameof(ChatStyle.ScrollToBottomButtonIconColor), static (ChatStyle style) => style.ScrollToBottomButtonIconColor, null, BindingMode.Default, null, null, ChatStyle));
            ScrollToBottomBorder.Content = unicodeLabel;

            SetScrollToBottomButtonBackground();

            return ScrollToBottomBorder;
        }

        #endregion

        #region Bindable properties

        /// <summary>
        /// Identifies the <see cref="Messages"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MessagesProperty = BindableProperty.Create(nameof(Messages), typeof(IList<object>), typeof(SfChat), null, BindingMode.TwoWay, propertyChanged: OnMessagesCollectionChanged);

        /// <summary>
        /// Identifies the <see cref="ItemsSource"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfChat), null, BindingMode.TwoWay, propertyChanged: OnItemsSourceChanged);

        /// <summary>
        /// Identifies the <see cref="ItemsSourceConverter"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ItemsSourceConverterProperty = BindableProperty.Create(nameof(ItemsSourceConverter), typeof(IChatMessageConverter), typeof(SfChat), null, BindingMode.TwoWay, propertyChanged: OnItemsSourceConverterChanged);

        /// <summary>
        /// Identifies the <see cref="CurrentUser"/> bindable property.
        /// </summary>
        public static readonly BindableProperty CurrentUserProperty = BindableProperty.Create(nameof(CurrentUser), typeof(Author), typeof(SfChat), null, BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="MessageTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MessageTemplateProperty = BindableProperty.Create(nameof(MessageTemplate), typeof(DataTemplate), typeof(SfChat), null, BindingMode.TwoWay, propertyChanged: OnMessageTemplateChanged);

        /// <summary>
        /// Identifies the <see cref="Suggestions"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SuggestionsProperty = BindableProperty.Create(nameof(Suggestions), typeof(ChatSuggestions), typeof(SfChat), null, BindingMode.TwoWay, propertyChanged: OnSuggestionsChanged);

        /// <summary>
        /// Identifies the <see cref="ShowIncomingMessageTimestamp"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowIncomingMessageTimestampProperty = BindableProperty.Create(nameof(ShowIncomingMessageTimestamp), typeof(bool), typeof(SfChat), true, BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="ShowOutgoingMessageTimestamp"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowOutgoingMessageTimestampProperty = BindableProperty.Create(nameof(ShowOutgoingMessageTimestamp), typeof(bool), typeof(SfChat), true, BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="ShowIncomingMessageAvatar"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowIncomingMessageAvatarProperty = BindableProperty.Create(nameof(ShowIncomingMessageAvatar), typeof(bool), typeof(SfChat), true, BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="CanAutoScrollToBottom"/> bindable property.
        /// </summary>
        public static readonly BindableProperty CanAutoScrollToBottomProperty = BindableProperty.Create(nameof(CanAutoScrollToBottom), typeof(bool), typeof(SfChat), true, BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="AllowMultilineInput"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AllowMultilineInputProperty = BindableProperty.Create(nameof(AllowMultilineInput), typeof(bool), typeof(SfChat), true, BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="ShowIncomingMessageAuthorName"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowIncomingMessageAuthorNameProperty = BindableProperty.Create(nameof(ShowIncomingMessageAuthorName), typeof(bool), typeof(SfChat), true, BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="IncomingMessageTimestampFormat"/> bindable property.
        /// </summary>
        public static readonly BindableProperty IncomingMessageTimestampFormatProperty = BindableProperty.Create(nameof(IncomingMessageTimestampFormat), typeof(string), typeof(SfChat), "MM/dd/yyyy : h:mm tt", BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="ShowAttachmentButton"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowAttachmentButtonProperty = BindableProperty.Create(nameof(ShowAttachmentButton), typeof(bool), typeof(SfChat), false, BindingMode.TwoWay, propertyChanged: OnShowAttachmentButtonChanged);

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageTimestampFormat"/> bindable property.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageTimestampFormatProperty = BindableProperty.Create(nameof(OutgoingMessageTimestampFormat), typeof(string), typeof(SfChat), "MM/dd/yyyy : h:mm tt", BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="ShowTimeBreak"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowTimeBreakProperty = BindableProperty.Create(nameof(ShowTimeBreak), typeof(bool), typeof(SfChat), false, BindingMode.TwoWay, propertyChanged: OnShowTimeBreakChanged);

        /// <summary>
        /// Identifies the <see cref="TimeBreakTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeBreakTemplateProperty = BindableProperty.Create(nameof(TimeBreakTemplate), typeof(DataTemplate), typeof(SfChat), null, BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="AttachmentButtonTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AttachmentButtonTemplateProperty = BindableProperty.Create(nameof(AttachmentButtonTemplate), typeof(DataTemplate), typeof(SfChat), null, BindingMode.TwoWay, propertyChanged: OnAttachmentTemplateChanged);

        /// <summary>
        /// Identifies the <see cref="AttachmentButtonCommandParameter"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AttachmentButtonCommandParameterProperty = BindableProperty.Create(nameof(AttachmentButtonCommandParameter), typeof(object), typeof(SfChat), null, BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="StickyTimeBreak"/> bindable property.
        /// </summary>
        public static readonly BindableProperty StickyTimeBreakProperty = BindableProperty.Create(nameof(StickyTimeBreak), typeof(bool), typeof(SfChat), true, BindingMode.TwoWay, propertyChanged: OnStickyTimeBreakChanged);

        /// <summary>
        /// Identifies the <see cref="ShowTypingIndicator"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowTypingIndicatorProperty = BindableProperty.Create(nameof(ShowTypingIndicator), typeof(bool), typeof(SfChat), false, BindingMode.TwoWay, propertyChanged: OnShowTypingIndicatorChanged);

        /// <summary>
        /// Identifies the <see cref="TypingIndicator"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TypingIndicatorProperty = BindableProperty.Create(nameof(TypingIndicator), typeof(ChatTypingIndicator), typeof(SfChat), null, BindingMode.TwoWay, propertyChanged: OnTypingIndicatorChanged);

        /// <summary>
        /// Identifies the <see cref="ShowMessageInputView"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowMessageInputViewProperty = BindableProperty.Create(nameof(ShowMessageInputView), typeof(bool), typeof(SfChat), true, BindingMode.TwoWay, propertyChanged: OnShowMessageInputViewChanged);

        /// <summary>
        /// Identifies the <see cref="SendMessageCommand"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SendMessageCommandProperty = BindableProperty.Create(nameof(SendMessageCommand), typeof(ICommand), typeof(SfChat), null, BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="AttachmentButtonCommand"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AttachmentButtonCommandProperty = BindableProperty.Create(nameof(AttachmentButtonCommand), typeof(ICommand), typeof(SfChat), null, BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="SuggestionItemSelectedCommand"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SuggestionItemSelectedCommandProperty = BindableProperty.Create(nameof(SuggestionItemSelectedCommand), typeof(ICommand), typeof(SfChat), null, BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ImageTappedCommand"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ImageTappedCommandProperty = BindableProperty.Create(nameof(ImageTappedCommand), typeof(ICommand), typeof(SfChat), null, BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="CardCommand"/> bindable property.
        /// </summary>
        public static readonly BindableProperty CardCommandProperty = BindableProperty.Create(nameof(CardCommand), typeof(ICommand), typeof(SfChat), null, BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="MessageShape"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MessageShapeProperty = BindableProperty.Create(nameof(MessageShape), typeof(MessageShape), typeof(SfChat), MessageShape.RoundedRectangle, BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="ShowKeyboardAlways"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowKeyboardAlwaysProperty = BindableProperty.Create(nameof(ShowKeyboardAlways), typeof(bool), typeof(SfChat), true, BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="LoadMoreTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty LoadMoreTemplateProperty = BindableProperty.Create(nameof(LoadMoreTemplate), typeof(DataTemplate), typeof(SfChat), null, BindingMode.TwoWay, propertyChanged: OnLoadMoreTemplateChanged);

        /// <summary>
        /// Identifies the <see cref="LoadMoreCommand"/> bindable property.
        /// </summary>
        public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(SfChat), null, BindingMode.OneWay, propertyChanged: OnLoadMoreCommandChanged);

        /// <summary>
        /// Identifies the <see cref="LoadMoreCommandParameter"/> bindable property.
        /// </summary>
        public static readonly BindableProperty LoadMoreCommandParameterProperty = BindableProperty.Create(nameof(LoadMoreCommandParameter), typeof(object), typeof(SfChat), null, BindingMode.TwoWay, propertyChanged: OnLoadMoreCommandParameterChanged);

        /// <summary>
        /// Identifies the <see cref="IsLazyLoading"/> bindable property.
        /// </summary>
        public static readonly BindableProperty IsLazyLoadingProperty = BindableProperty.Create(nameof(IsLazyLoading), typeof(bool), typeof(SfChat), false, BindingMode.TwoWay, propertyChanged: OnIsLazyLoadingChanged);

        /// <summary>
        /// Identifies the <see cref="LoadMoreBehavior"/> bindable property.
        /// </summary>
        public static readonly BindableProperty LoadMoreBehaviorProperty = BindableProperty.Create(nameof(LoadMoreBehavior), typeof(LoadMoreOption), typeof(SfChat), LoadMoreOption.None, BindingMode.TwoWay, propertyChanged: OnLoadMoreBehaviorChanged);

        /// <summary>
        /// Identifies the <see cref="MessageTappedCommand"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MessageTappedCommandProperty = BindableProperty.Create(nameof(MessageTappedCommand), typeof(ICommand), typeof(SfChat), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="MessageDoubleTappedCommand"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MessageDoubleTappedCommandProperty = BindableProperty.Create(nameof(MessageDoubleTappedCommand), typeof(ICommand), typeof(SfChat), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="MessageLongPressedCommand"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MessageLongPressedCommandProperty = BindableProperty.Create(nameof(MessageLongPressedCommand), typeof(ICommand), typeof(SfChat), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="TypingIndicatorViewHeight"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TypingIndicatorViewHeightProperty = BindableProperty.Create(nameof(TypingIndicatorViewHeight), typeof(double), typeof(SfChat), 24d, BindingMode.TwoWay, propertyChanged: OnTypingIndicatorViewHeightChanged);

        /// <summary>
        /// Identifies the <see cref="AllowSwiping"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AllowSwipingProperty = BindableProperty.Create(nameof(AllowSwiping), typeof(bool), typeof(SfChat), false, BindingMode.TwoWay, propertyChanged: OnAllowSwipingChanged);

        /// <summary>
        /// Identifies the <see cref="MaxSwipeOffset"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MaxSwipeOffsetProperty = BindableProperty.Create(nameof(MaxSwipeOffset), typeof(double), typeof(SfChat), 100d, BindingMode.TwoWay, propertyChanged: OnMaxSwipeOffsetChanged);

        /// <summary>
        /// Identifies the <see cref="StartSwipeTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty StartSwipeTemplateProperty = BindableProperty.Create(nameof(StartSwipeTemplate), typeof(DataTemplate), typeof(SfChat), null, BindingMode.TwoWay, propertyChanged: OnStartSwipeTemplateChanged);

        /// <summary>
        /// Identifies the <see cref="EndSwipeTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty EndSwipeTemplateProperty = BindableProperty.Create(nameof(EndSwipeTemplate), typeof(DataTemplate), typeof(SfChat), null, BindingMode.TwoWay, propertyChanged: OnEndSwipeTemplateChanged);

        /// <summary>
        /// Identifies the <see cref="MessageSpacing"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MessageSpacingProperty = BindableProperty.Create(nameof(MessageSpacing), typeof(double), typeof(SfChat), 8d, BindingMode.TwoWay, propertyChanged: OnMessageSpacingChanged);

        /// <summary>
        /// Identifies the <see cref="ShowOutgoingMessageAvatar"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowOutgoingMessageAvatarProperty = BindableProperty.Create(nameof(ShowOutgoingMessageAvatar), typeof(bool), typeof(SfChat), false, BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="ShowOutgoingMessageAuthorName"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowOutgoingMessageAuthorNameProperty = BindableProperty.Create(nameof(ShowOutgoingMessageAuthorName), typeof(bool), typeof(SfChat), false, BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="ShowDeliveryState"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowDeliveryStateProperty = BindableProperty.Create(nameof(ShowDeliveryState), typeof(bool), typeof(SfChat), false, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="FailedIcon"/> bindable property.
        /// </summary>
        public static readonly BindableProperty FailedIconProperty = BindableProperty.Create(nameof(FailedIcon), typeof(ImageSource), typeof(SfChat), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="SentIcon"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SentIconProperty = BindableProperty.Create(nameof(SentIcon), typeof(ImageSource), typeof(SfChat), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="DeliveredIcon"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DeliveredIconProperty = BindableProperty.Create(nameof(DeliveredIcon), typeof(ImageSource), typeof(SfChat), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="ReadIcon"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ReadIconProperty = BindableProperty.Create(nameof(ReadIcon), typeof(ImageSource), typeof(SfChat), null, BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="ShowScrollToBottomButton"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowScrollToBottomButtonProperty = BindableProperty.Create(nameof(ShowScrollToBottomButton), typeof(bool), typeof(SfChat), false, BindingMode.OneWay, propertyChanged: OnShowScrollToBottomButtonPropertyChanged);

        /// <summary>
        /// Identifies the <see cref="ScrollToBottomButtonTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ScrollToBottomButtonTemplateProperty = BindableProperty.Create(nameof(ScrollToBottomButtonTemplate), typeof(DataTemplate), typeof(SfChat), null, BindingMode.OneWay, propertyChanged: OnScrollToBottomButtonTemplatePropertyChanged);

        /// <summary>
        /// Identifies the <see cref="EnableLiquidGlassEffect"/> bindable property.
        /// </summary>
        public static readonly BindableProperty EnableLiquidGlassEffectProperty = BindableProperty.Create(nameof(EnableLiquidGlassEffect), typeof(bool), typeof(SfChat), false, BindingMode.OneWay, propertyChanged: OnEnableLiquidGlassEffectChanged);

        internal static readonly BindableProperty ChatStyleProperty = BindableProperty.Create(nameof(ChatStyle), typeof(ChatStyle), typeof(SfChat), null, BindingMode.TwoWay);

        #endregion
    }
}
