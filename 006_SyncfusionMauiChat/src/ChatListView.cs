/*
 * Shows the owning SfChat's Messages in a list, passes list events on to the chat, and copies
 * message changes back into the chat's ItemsSource. The constructor binds ItemsSource to the
 * chat's Messages, sets the list's look and layout, and subscribes to data, gesture and Loaded
 * events. When the view loads, SetupLoadMore runs once: it sets the first scroll position, hooks
 * the scroll view's events and starts watching for the header row. When the header row becomes
 * visible, the chat's LoadMoreCommand runs. Each scroll works out whether the view is at the top,
 * at the bottom or in between, raises the chat's scrolled event and updates the scroll-to-bottom
 * button. The fields headerItem, container, ScrollRows and isScrolledToBottom carry state between
 * these handlers.
 */
using System.Collections.Specialized;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Chat.Internals;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.GridCommon.ScrollAxis;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.ListView.Helpers;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using SelectionMode = Syncfusion.Maui.ListView.SelectionMode;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represents the list view for displaying chat messages inside the <see cref="SfChat"/> control.
    /// </summary>
    internal class ChatListView : SfListView
    {
        /// <summary>
        /// Row axis of the visual container. OnScrolled reads the first and last visible line
        /// indexes from it. It is taken in the constructor and taken again at load on iOS and Mac
        /// Catalyst.
        /// </summary>
        internal ScrollAxisBase? ScrollRows;
        /// <summary>
        /// Makes SetupLoadMore run its body only once, so the scroll view's events are never
        /// subscribed twice even if Loaded fires again.
        /// </summary>
        bool isLoadMoreInitialized = false;
        /// <summary>
        /// Set to false when the last scroll showed the last line and to true otherwise. It starts
        /// as false. Height changes scroll to the end only while it is false, and its value is
        /// passed to UpdateScrollToBottomButtonVisibility.
        /// </summary>
        bool isScrolledToBottom = false;
        /// <summary>
        /// Copy of VisualContainer.TotalExtent, taken each time RaiseLoadMoreCommand runs.
        /// </summary>
        internal double TotalExtent;
        /// <summary>
        /// Label created by the non-header load-more template. Each new instance of that template
        /// overwrites this field.
        /// </summary>
        internal Label? LoadMoreLabel;
        internal double ImageMessageWidth;
        internal double ImageMessageHeight;
        /// <summary>
        /// Scroll view found in SetupLoadMore. Its Height changes and Scrolled events are handled
        /// here.
        /// </summary>
        internal ListViewScrollView? ScrollView;
        internal SfChat Chat;
        private VisualContainer? container;
        /// <summary>
        /// Header row found among the container's children. It stays null until WireHeaderItemEvent
        /// finds one.
        /// </summary>
        private ListViewHeaderItem? headerItem;
        /// <summary>
        /// Border of the load-more button. Like LoadMoreLabel, it is replaced each time the
        /// template is instantiated.
        /// </summary>
        private Helpers.SfBorder? loadMoreBorder;

        internal ChatListView(SfChat chat)
        {
            this.Chat = chat;

            Background = Colors.Transparent;
            // Only the top spacing is set, using MessageSpacing as it is when the list is built.
            ItemSpacing = new Thickness(0, Chat.MessageSpacing, 0, 0);
            AutoFitMode = AutoFitMode.DynamicHeight;
            // With a sticky footer, OnScrolled counts no footer line when it works out the total
            // line count.
            IsStickyFooter = true;
            SelectionMode = SelectionMode.None;
            ScrollBarVisibility = ScrollBarVisibility.Never;
            MouseHoverColor = Colors.Transparent;
            RippleColor = Colors.Transparent;

            // The list shows the chat's Messages collection directly, so adding, removing or
            // replacing a message shows up in DisplayItems.
            SetBinding(ItemsSourceProperty, BindingHelper.CreateBinding("Messages", (SfChat e) => e.Messages, source: chat));
            // DisplayItems changes drive auto-scrolling and copying changes into the chat's
            // ItemsSource.
            DataSource.DisplayItems.CollectionChanged += OnDisplayItemsCollectionChanged;
            ItemTapped += OnChatListViewItemTapped;
            ItemDoubleTapped += OnChatListViewItemDoubleTapped;
            ItemLongPress += OnChatListViewItemLongPress;
            DataSource.LiveDataUpdateMode = Syncfusion.Maui.DataSource.LiveDataUpdateMode.OnDataChanges;
            // Wire Swiping event
            Swiping += OnChatListViewSwiping;
            // Wire SwipeStarting event
            SwipeStarting += OnChatListViewSwipeStarting;
            // Wire SwipeEnded event
            SwipeEnded += OnChatListViewSwipeEnded;
            Loaded += OnListViewLoaded;
            // The container is taken right away so ScrollRows is set before the first scroll. Its
            // HandlerChanged event lets the ChildAdded subscription be removed when the handler
            // goes away.
            this.container = SfListViewHelper.GetVisualContainer(this);
            container.HandlerChanged += Container_HandlerChanged;
            ScrollRows = container.ScrollRows;
        }

        internal override bool IsViewLoaded
        {
            get => base.IsViewLoaded;
            // Passes a value to the base only when it is true and the owning chat has already
            // loaded. Setting it to false does nothing here.
            set
            {
                if (value && Chat is not null && Chat.IsViewLoaded)
                    base.IsViewLoaded = value;
            }
        }

        /// <summary>
        /// With canGroup true, adds grouping and sorting by DateTime, and the time-break header
        /// template shows the groups. With canGroup false, clears every sort and group descriptor,
        /// not only the ones added here.
        /// </summary>
        internal void GroupChatMessagesByDay(bool canGroup)
        {
            if (Chat is not null && DataSource is not null)
            {
                if (canGroup)
                {
                    // Sticky group headers follow the chat's StickyTimeBreak value as it is at the
                    // time of this call.
                    IsStickyGroupHeader = Chat.StickyTimeBreak;
                    DataSource.GroupDescriptors.Add(new GroupDescriptor()
                    {
                        PropertyName = "DateTime",
                        KeySelector = (obj) =>
                        {
                            MessageBase? e = obj as MessageBase;
                            // The key joins day, month and year without zero padding, so all
                            // messages from the same calendar day share one group, whatever their
                            // time of day.
                            return e!.DateTime.Day + "/" + e.DateTime.Month + "/" + e.DateTime.Year;
                        }
                    });

                    GroupHeaderTemplate = new TimeBreakTemplateSelector(Chat);
                    DataSource.SortDescriptors.Add(new SortDescriptor()
                    {
                        PropertyName = "DateTime",
                        Comparer = new CustomSortComparer()
                    });
                }
                else
                {
                    DataSource.SortDescriptors.Clear();
                    DataSource.GroupDescriptors.Clear();
                }
            }
        }

        internal void InitLoadMoreTop()
        {
            // Does nothing until there is a header template, the container has children and the
            // header row has not yet been found.
            if (HeaderTemplate is not null)
            {
                if (container is not null && container.Children.Count > 0)
                {
                    if (headerItem is null)
                    {
                        WireHeaderItemEvent();
                    }
                }
            }
        }

        /// <summary>
        /// The header form is only a spinner with 16 padding above and below, shown while
        /// IsLazyLoading is true. The other form is a "Load More" button that hides while loading,
        /// and a spinner takes its place.
        /// </summary>
        internal DataTemplate CreateLoadMoreTemplate(bool isHeader = false)
        {
            if (isHeader)
            {
                return new DataTemplate(() =>
                {
                    var grid = new SfGrid() { Padding = new Thickness(0, 16, 0, 16) };
                    var loadMoreIndicator = new ListViewLoadMoreIndicator()
                    {
                        HeightRequest = 36,
                        WidthRequest = 36
                    };
                    // These bindings use ChatStyle as their source, so style changes reach
                    // templates that already exist.
                    loadMoreIndicator.SetBinding(ActivityIndicator.ColorProperty, BindingHelper.CreateBinding("LoadMoreIndicatorColor", (ChatStyle style) => style.LoadMoreIndicatorColor, source: Chat.ChatStyle));
                    loadMoreIndicator.SetBinding(ActivityIndicator.IsRunningProperty, BindingHelper.CreateBinding(nameof(IsLazyLoading), (ChatListView listview) => listview.IsLazyLoading, source: this));
                    loadMoreIndicator.SetBinding(VisualElement.IsVisibleProperty, BindingHelper.CreateBinding(nameof(IsLazyLoading), (ChatListView listview) => listview.IsLazyLoading, source: this));
                    grid.Children.Add(loadMoreIndicator);
                    return grid;
                });
            }
            else
            {
                return new DataTemplate(() =>
                {
                    var grid = new SfGrid();
                    this.loadMoreBorder = new SfBorder()
                    {
                        WidthRequest = 210,
                        HeightRequest = 40,
                        StrokeThickness = 1,
                    };

                    // A corner radius of 49 on a button 40 high rounds the ends fully.
                    this.loadMoreBorder.StrokeShape = new RoundRectangle() { CornerRadius = 49 };

                    this.LoadMoreLabel = new SfLabel()
                    {
                        Text = SfChatResources.GetLocalizedString("Load More"),
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        CharacterSpacing = 0.1,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        LineHeight = 1.2,
                    };

                    LoadMoreLabel!.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding("LoadMoreTextColor", (ChatStyle style) => style.LoadMoreTextColor, source: Chat.ChatStyle));
                    this.loadMoreBorder.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding("LoadMoreBackground", (ChatStyle style) => style.LoadMoreBackground, source: Chat.ChatStyle));
                    this.loadMoreBorder.SetBinding(Border.StrokeProperty, BindingHelper.CreateBinding("LoadMoreStroke", (ChatStyle style) => style.LoadMoreStroke, source: Chat.ChatStyle));

                    this.loadMoreBorder!.Content = this.LoadMoreLabel;
                    // The inverse converter hides the border and label while IsLazyLoading is
                    // true. The spinner bindings below do the opposite, so exactly one of them
                    // shows at a time.
                    this.loadMoreBorder.SetBinding(VisualElement.IsVisibleProperty, BindingHelper.CreateBinding(nameof(IsLazyLoading), (ChatListView listview) => listview.IsLazyLoading, null, BindingMode.Default, new InverseBoolConverter(), source: this));
                    this.LoadMoreLabel.SetBinding(VisualElement.IsVisibleProperty, BindingHelper.CreateBinding(nameof(IsLazyLoading), (ChatListView listview) => listview.IsLazyLoading, null, BindingMode.Default, new InverseBoolConverter(), source: this));

                    var loadMoreIndicator = new ListViewLoadMoreIndicator()
                    {
                        HeightRequest = 36,
                        WidthRequest = 36,
                    };

                    loadMoreIndicator.SetBinding(ActivityIndicator.ColorProperty, BindingHelper.CreateBinding("LoadMoreIndicatorColor", (ChatStyle style) => style.LoadMoreIndicatorColor, source: Chat.ChatStyle));
                    loadMoreIndicator.SetBinding(ActivityIndicator.IsRunningProperty, BindingHelper.CreateBinding(nameof(IsLazyLoading), (ChatListView listview) => listview.IsLazyLoading, source: this));
                    loadMoreIndicator.SetBinding(VisualElement.IsVisibleProperty, BindingHelper.CreateBinding(nameof(IsLazyLoading), (ChatListView listview) => listview.IsLazyLoading, source: this));
                    // Neither child is given a row or column, so both sit in the same cell and the
                    // spinner appears where the button was.
                    grid.Children.Add(this.loadMoreBorder);
                    grid.Children.Add(loadMoreIndicator);

                    // Add semantic properties for Load more button
                    this.loadMoreBorder.ClearValue(AutomationIdProperty);
                    // Screen readers announce the button with this description and hint. The
                    // AutomationId gives UI tests the same name.
                    SemanticProperties.SetDescription(this.loadMoreBorder, "Load more button");
                    this.loadMoreBorder.AutomationId = "Load more button";
                    SemanticProperties.SetHint(this.loadMoreBorder, "Double tap to load more messages");

                    return grid;
                });
            }
        }

        /// <inheritdoc/>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
        {
            // When the height changes, auto-scrolling is on, there are items and
            // isScrolledToBottom is false, the layout is told to show the last row at its end
            // without animation.
            if (propertyName == nameof(this.Height))
            {
                if (Chat is not null && DataSource is not null)
                {
                    if (Chat.CanAutoScrollToBottom && DataSource.DisplayItems.Count > 0 && this.isScrolledToBottom == false && ItemsLayout is not null)
                    {
                        // With a load-more option set, row 0 is taken by a hidden line. For
                        // example, with 10 items: 1 + 10 - 1 = 10. With LoadMoreOption.None the
                        // result is 9.
                        var scrollIndex = ((Chat.LoadMoreBehavior == LoadMoreOption.None) ? 0 : 1) + DataSource.DisplayItems.Count - 1;
                        // A non-sticky header template adds one more row when a load-more option
                        // is set, so the 10-item example becomes 11.
                        scrollIndex += ((Chat.LoadMoreBehavior == LoadMoreOption.None || HeaderTemplate is null || IsStickyHeader) ? 0 : 1);
                        ItemsLayout.ScrollIndex = scrollIndex;
                        ItemsLayout.ScrollToPosition = ScrollToPosition.End;
                        ItemsLayout.DisableAnimaion = true;
                    }
                }
            }

            // A change in content size can show or hide the scroll-to-bottom button, so its
            // visibility is checked again with true.
            if (propertyName == nameof(this.ScrollableContentSize))
            {
                if (Chat is not null)
                {
                    Chat.UpdateScrollToBottomButtonVisibility(true);
                }
            }

            // The base still handles every property, including the two handled above.
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Sets up the LoadMore feature after container is available
        /// </summary>
        private void SetupLoadMore()
        {
            if (!this.isLoadMoreInitialized)
            {
                this.isLoadMoreInitialized = true;
                // Sets the first scroll position before the scroll view's events are subscribed.
                ScrollListViewOnInitialLoading();
                ScrollView = SfListViewHelper.GetScrollView(this);
                ScrollView.PropertyChanged += OnScrollViewPropertyChanged;
                ScrollView.Scrolled += OnScrolled;
                InitLoadMoreTop();
            }
        }

        private void Container_HandlerChanged(object? sender, EventArgs e)
        {
            // When the container loses its handler, the ChildAdded handler is removed, so a header
            // added later no longer triggers WireHeaderItemEvent.
            if (sender is VisualContainer container && container.Handler == null && this.container is not null)
            {
                this.container.ChildAdded -= Container_ChildAdded;
            }
        }

        /// <summary>
        /// Scrolls listview to the first message on initial loading when auto scrolling to bottom is disabled
        /// </summary>
        void ScrollListViewOnInitialLoading()
        {
            // Only used when auto-scrolling to the bottom is off. Row 1 is used when a load-more
            // option is set, because row 0 is the hidden line then. The jump is not animated.
            if (ItemsLayout is LinearLayout layout && Chat is not null && !Chat.CanAutoScrollToBottom)
            {
                layout.ScrollToRowIndex(Chat.LoadMoreBehavior == LoadMoreOption.None ? 0 : 1, ScrollToPosition.Start, false);
            }
        }

        private void LoadMoreOnTop()
        {
            // A null command, or one whose CanExecute returns false for LoadMoreCommandParameter,
            // is skipped.
            if (LoadMoreCommand != null && LoadMoreCommand.CanExecute(LoadMoreCommandParameter))
            {
                LoadMoreCommand.Execute(LoadMoreCommandParameter);
            }
        }

        private void OnDisplayItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (Chat is not null && Chat.CanAutoScrollToBottom)
                    {
                        if (e.NewItems != null)
                        {
                            foreach (var newItem in e.NewItems)
                            {
                                // If the current user adds a message that is both text and image
                                // with empty text while the editor has text, that text moves into
                                // the message and the editor is cleared.
                                if (newItem is ITextMessage textMessage && newItem is IImageMessage && textMessage.Author == Chat.CurrentUser && string.IsNullOrEmpty(textMessage.Text) && !string.IsNullOrEmpty(Chat.Editor.Text))
                                {
                                    textMessage.Text = Chat.Editor.Text;
                                    Chat.Editor.Text = string.Empty;
                                }

                                // Avoid auto-scrolling when lazy loading is active
                                if (!Chat.IsLazyLoading)
                                {
                                    Chat.ScrollToBottom();
                                }
                            }
                        }
                    }

                    // Copying is skipped while Chat.isItemsSourceChanging is set, so changes from
                    // the chat's own ItemsSource rebuild are not copied back into it.
                    if (Chat is not null && Chat.ItemsSource is not null && Chat.ItemsSourceConverter is not null && !Chat.isItemsSourceChanging)
                    {
                        // BeginInit and EndInit wrap the whole batch of changes to the chat's
                        // dataSource.
                        Chat.dataSource.BeginInit();

                        if (e.NewItems is not null)
                        {
                            foreach (var item in e.NewItems)
                            {
                                IMessage? newMessage = item as IMessage;
                                if (newMessage is null)
                                    continue;

                                // If ItemsSource is not an IList, the converted item is still
                                // stored in Data but is not added anywhere.
                                var list = Chat.ItemsSource as System.Collections.IList;
                                var convertedItem = Chat.ItemsSourceConverter.ConvertToData(newMessage, Chat);
                                // Storing the converted item in Data lets the Remove branch find
                                // the matching ItemsSource entry later.
                                newMessage.Data = convertedItem;
                                list?.Add(convertedItem);
                            }
                        }

                        Chat.dataSource.EndInit();
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (Chat is not null && Chat.ItemsSource is not null && Chat.ItemsSourceConverter is not null && !Chat.isItemsSourceChanging)
                    {
                        Chat.dataSource.BeginInit();

                        if (e.OldItems is not null)
                        {
                            foreach (var item in e.OldItems)
                            {
                                var message = item as MessageBase;
                                if (message is not null)
                                {
                                    // Finds the matching entry by comparing Data with the chat
                                    // dataSource's DisplayItems. A message with no match is
                                    // skipped.
                                    object? messageItem = Chat.dataSource.DisplayItems.FirstOrDefault(x => x.Equals(message.Data));
                                    if (messageItem is not null)
                                    {
                                        if (Chat.ItemsSource is System.Collections.IList msgList)
                                            msgList.Remove(messageItem);
                                    }
                                }
                            }
                        }

                        Chat.dataSource.EndInit();
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    if (Chat is not null && Chat.ItemsSource is not null && Chat.ItemsSourceConverter is not null && !Chat.isItemsSourceChanging)
                    {
                        Chat.dataSource.BeginInit();
                        var list = Chat.ItemsSource as System.Collections.IList;

                        if (e.NewItems != null)
                        {
                            // Only the first new item is converted. It is written at
                            // OldStartingIndex, the position the replaced message had in the
                            // display list.
                            IMessage? newMessage = e.NewItems[0] as IMessage;
                            var convertedItem = Chat.ItemsSourceConverter.ConvertToData(e.NewItems[0], Chat);
                            if (newMessage is not null)
                            {
                                newMessage.Data = convertedItem;
                            }

                            if (list is not null)
                                list[e.OldStartingIndex] = convertedItem;
                        }

                        Chat.dataSource.EndInit();
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    if (Chat is not null)
                    {
                        // Reset acts only when ItemsSource is an IList.
                        if (Chat.ItemsSource is System.Collections.IList listItems)
                        {
                            // If the messages were cleared but ItemsSource still has entries,
                            // ItemsSource is cleared too. If either collection still has entries,
                            // the view scrolls to the bottom instead.
                            if (Chat.ItemsSource is not null && Chat.ItemsSourceConverter is not null && Chat.Messages.Count == 0 && listItems.Count != 0)
                            {
                                listItems.Clear();
                            }
                            else if (Chat.Messages.Count > 0 || listItems.Count > 0)
                            {
                                // Avoid auto-scrolling when lazy loading is active
                                if (!Chat.IsLazyLoading)
                                {
                                    Chat.ScrollToBottom();
                                }
                            }
                        }
                    }
                    break;
            }
        }

        private void OnListViewLoaded(object? sender, ListViewLoadedEventArgs e)
        {
            // On iOS and Mac Catalyst, the container and ScrollRows are taken again here,
            // replacing the constructor's references, so OnScrolled reads the row axis of the
            // container in place at load.
            if (DeviceInfo.Platform == DevicePlatform.iOS || DeviceInfo.Platform == DevicePlatform.MacCatalyst)
            {
                container = SfListViewHelper.GetVisualContainer(this);
                ScrollRows = container.ScrollRows;
            }

            // Setup LoadMore here after container is available
            SetupLoadMore();

            // Update scroll-to-bottom button visibility when ListView is loaded
            if (this.Chat is not null && this.Chat.ShowScrollToBottomButton)
            {
                // The button's visibility is set once the view has loaded, and only when the chat
                // shows the button.
                this.Chat.UpdateScrollToBottomButtonVisibility(true);
            }
        }

        private void OnScrollViewPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // nameof(this.Height) gives "Height", which matches the scroll view's own Height
            // property.
            if (e.PropertyName == nameof(this.Height))
            {
                if (Chat is not null)
                {
                    Chat.UpdateScrollToBottomButtonVisibility(true);
                }
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the headerItem.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnHeaderItemPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Runs on every visibility change. RaiseLoadMoreCommand only acts when the header is
            // now visible.
            if (e.PropertyName == nameof(ListViewHeaderItem.IsVisible))
            {
                RaiseLoadMoreCommand();
            }
        }

        private void RaiseLoadMoreCommand()
        {
            // Takes a copy of the container's TotalExtent, then runs the command only for
            // StartItem or Both and only while the header row is visible.
            if (Chat is not null && VisualContainer is not null)
            {
                TotalExtent = VisualContainer.TotalExtent;

                // Checks whether the load more behavior is either start item or both
                if ((Chat.LoadMoreBehavior == LoadMoreOption.StartItem || Chat.LoadMoreBehavior == LoadMoreOption.Both) && headerItem != null && headerItem.IsVisible)
                {
                    // Invokes when header item is visible
                    LoadMoreOnTop();
                }
            }
        }

        private void WireHeaderItemEvent()
        {
            if (Chat is not null && container is not null)
            {
                // Finds the header by a case-insensitive "header" in the child's type name. A
                // matching child that is not a ListViewHeaderItem gives null.
                headerItem = container.Children.FirstOrDefault(x => x.GetType().ToString().ToLower().Contains("header")) as ListViewHeaderItem;
                if (headerItem is not null)
                {
                    // A header that is already visible when found starts loading at once, without
                    // waiting for a property change.
                    if (headerItem.IsVisible && (Chat.LoadMoreBehavior == LoadMoreOption.StartItem || Chat.LoadMoreBehavior == LoadMoreOption.Both))
                    {
                        RaiseLoadMoreCommand();
                    }

                    // Removing the handler before adding it keeps the subscription single, however
                    // often this method runs.
                    headerItem.PropertyChanged -= OnHeaderItemPropertyChanged;
                    headerItem.PropertyChanged += OnHeaderItemPropertyChanged;
                    // The header has been found, so there is no need to keep watching for added
                    // children.
                    container.ChildAdded -= Container_ChildAdded;
                }
                else
                {
                    // No header yet, so the container's ChildAdded event is watched, at most once,
                    // and the search runs again when a header child is added.
                    container!.ChildAdded -= Container_ChildAdded;
                    container!.ChildAdded += Container_ChildAdded;
                }
            }
        }

        private void Container_ChildAdded(object? sender, ElementEventArgs e)
        {
            // Only an added header row starts a new search. Other children are ignored.
            if (e.Element is ListViewHeaderItem)
            {
                WireHeaderItemEvent();
            }
        }

        private void OnScrolled(object? sender, ScrolledEventArgs e)
        {
            // Raise a LoadMoreCommand when load more behavior is start item or both
            if (Chat is not null && ScrollRows is not null)
            {
                var lastLineIndex = ScrollRows.LastBodyVisibleLineIndex;
                var firstLineIndex = ScrollRows.ScrollLineIndex;
                // For example, with StartItem, a non-sticky header template, no footer template
                // and 20 display items, there is 1 hidden line, 1 header line and 0 footer lines,
                // for 22 lines in total.
                var hiddenLineCount = Chat.LoadMoreBehavior == LoadMoreOption.None ? 0 : 1;
                var headerCount = Chat.LoadMoreBehavior == LoadMoreOption.None || HeaderTemplate is null || IsStickyHeader ? 0 : 1;
                var footerCount = FooterTemplate is null || IsStickyFooter ? 0 : 1;
                var totalLineCount = DataSource.DisplayItems.Count + headerCount + footerCount + hiddenLineCount;

                if (firstLineIndex == 0 && headerItem is null && (Chat.LoadMoreBehavior == LoadMoreOption.StartItem || Chat.LoadMoreBehavior == LoadMoreOption.Both))
                {
                    WireHeaderItemEvent();
                    if (headerItem is not null && headerItem.IsVisible)
                    {
                        RaiseLoadMoreCommand();
                    }
                }

                // The bottom check comes first, so a list that fits on one screen counts as being
                // at the bottom. In the 22-line example, the bottom is reached when the last
                // visible index is 21. The top is reached when the first visible index equals
                // hiddenLineCount.
                if (lastLineIndex == totalLineCount - 1)
                {
                    isScrolledToBottom = false;

                    // Scrolled the list view to bottom
                    Chat.RaiseChatScrolledEvent(true, false, e);
                }
                else if (firstLineIndex == hiddenLineCount)
                {
                    isScrolledToBottom = true;

                    // Scrolled the list view to top(reached at top)
                    Chat.RaiseChatScrolledEvent(false, true, e);
                }
                else
                {
                    isScrolledToBottom = true;

                    // Scrolled the list view
                    Chat.RaiseChatScrolledEvent(false, false, e);
                }

                // Update scroll-to-bottom button visibility
                Chat.UpdateScrollToBottomButtonVisibility(isScrolledToBottom);
            }
        }

        private void OnChatListViewItemLongPress(object? sender, ItemLongPressEventArgs e)
        {
            // Only message rows raise the chat's long-press event. Header, footer and group header
            // rows are ignored.
            if (e.ItemType == ItemType.Item && Chat is not null)
            {
                Chat.RaiseMessageLongPressed(e.DataItem, e.Position);
            }
        }

        private void OnChatListViewItemDoubleTapped(object? sender, ItemDoubleTappedEventArgs e)
        {
            // Only message rows raise the chat's double-tap event. The whole event args object is
            // passed on.
            if (e.ItemType == ItemType.Item && Chat is not null)
            {
                Chat.RaiseMessageDoubleTapped(e);
            }
        }

        private void OnChatListViewItemTapped(object? sender, ItemTappedEventArgs e)
        {
            if (Chat is not null)
            {
                // Only message rows raise the chat's tap event, with the tapped data item and
                // position.
                if (e.ItemType == Syncfusion.Maui.ListView.ItemType.Item)
                {
                    Chat.RaiseMessageTapped(e.DataItem, e.Position);
                }
            }
        }

        private void OnChatListViewSwiping(object? sender, SwipingEventArgs e)
        {
            // Swipe events are passed to the chat for every row type, with no check on ItemType.
            if (Chat is not null)
            {
                Chat.RaiseMessageSwipingEvent(e);
            }
        }

        /// <summary>
        /// Handles the SwipeStarting event.
        /// Raises the message swipe started event of the chat.
        /// </summary>
        private void OnChatListViewSwipeStarting(object? sender, SwipeStartingEventArgs e)
        {
            if (Chat is not null)
            {
                Chat.RaiseMessageSwipeStartedEvent(e);
            }
        }

        /// <summary>
        /// Handles the SwipeEnded event.
        /// Raises the message swipe ended event of the chat.
        /// </summary>
        private void OnChatListViewSwipeEnded(object? sender, SwipeEndedEventArgs e)
        {
            if (Chat is not null)
            {
                Chat.RaiseMessageSwipeEndedEvent(e);
            }
        }
    }
}
