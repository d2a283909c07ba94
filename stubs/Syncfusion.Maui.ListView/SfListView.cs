// Stand-in for the vendor's Syncfusion.Maui.ListView.SfListView: lists ItemsSource through its DataSource (sorting,
// grouping, filtering) and makes one row view per item from ItemTemplate (or a DataTemplateSelector), with header,
// footer, group header, load-more and empty views, selection, item gestures and scrolling to a row.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using Syncfusion.Maui.DataSource.Extensions;

namespace Syncfusion.Maui.ListView;

public class SfListView : ContentView
{
    #region Bindable properties
    static BindableProperty P<T>(string name, T value, BindingMode mode = BindingMode.OneWay, bool rebuild = false) =>
        BindableProperty.Create(name, typeof(T), typeof(SfListView), value, mode, propertyChanged: rebuild ? (b, o, n) => ((SfListView)b).RefreshView() : null);

    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfListView), null, propertyChanged: (b, o, n) => ((SfListView)b).DataSource.Source = n as IEnumerable);
    public static readonly BindableProperty ItemTemplateProperty = P<DataTemplate?>(nameof(ItemTemplate), null, rebuild: true);
    public static readonly BindableProperty SelectedItemTemplateProperty = P<DataTemplate?>(nameof(SelectedItemTemplate), null, rebuild: true);
    public static readonly BindableProperty HeaderTemplateProperty = P<DataTemplate?>(nameof(HeaderTemplate), null, rebuild: true);
    public static readonly BindableProperty FooterTemplateProperty = P<DataTemplate?>(nameof(FooterTemplate), null, rebuild: true);
    public static readonly BindableProperty GroupHeaderTemplateProperty = P<DataTemplate?>(nameof(GroupHeaderTemplate), null, rebuild: true);
    public static readonly BindableProperty LoadMoreTemplateProperty = P<DataTemplate?>(nameof(LoadMoreTemplate), null, rebuild: true);
    public static readonly BindableProperty EmptyViewProperty = P<object?>(nameof(EmptyView), null, rebuild: true);
    public static readonly BindableProperty EmptyViewTemplateProperty = P<DataTemplate?>(nameof(EmptyViewTemplate), null, rebuild: true);
    public static readonly BindableProperty StartSwipeTemplateProperty = P<DataTemplate?>(nameof(StartSwipeTemplate), null);
    public static readonly BindableProperty EndSwipeTemplateProperty = P<DataTemplate?>(nameof(EndSwipeTemplate), null);
    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfListView)b).OnSelectedItemChanged(o, n));
    public static readonly BindableProperty SelectedItemsProperty = P<ObservableCollection<object>?>(nameof(SelectedItems), null, BindingMode.TwoWay);
    public static readonly BindableProperty SelectionModeProperty = P(nameof(SelectionMode), SelectionMode.Single);
    public static readonly BindableProperty SelectionGestureProperty = P(nameof(SelectionGesture), TouchGesture.Tap);
    public static readonly BindableProperty SelectionBackgroundProperty = P<Color?>(nameof(SelectionBackground), null);
    public static readonly BindableProperty AutoFitModeProperty = P(nameof(AutoFitMode), AutoFitMode.None);
    public static readonly BindableProperty ItemSizeProperty = P(nameof(ItemSize), 48d);
    public static readonly BindableProperty ItemSpacingProperty = P(nameof(ItemSpacing), new Thickness(0));
    public static readonly BindableProperty ItemsLayoutProperty = BindableProperty.Create(nameof(ItemsLayout), typeof(ListViewItemsLayout), typeof(SfListView), null, propertyChanged: (b, o, n) => { if (n is ListViewItemsLayout l) l.ListView = (SfListView)b; });
    /// <summary>
    /// These three sticky flags are only stored: in this stub the header, footer and group header
    /// rows always scroll with the content, unlike the Syncfusion list view, which pins them when
    /// the flags are true.
    /// </summary>
    public static readonly BindableProperty IsStickyHeaderProperty = P(nameof(IsStickyHeader), false);
    public static readonly BindableProperty IsStickyFooterProperty = P(nameof(IsStickyFooter), false);
    public static readonly BindableProperty IsStickyGroupHeaderProperty = P(nameof(IsStickyGroupHeader), false);
    public static readonly BindableProperty AllowGroupExpandCollapseProperty = P(nameof(AllowGroupExpandCollapse), false);
    /// <summary>
    /// AllowSwiping, SwipeOffset, SwipeThreshold and both swipe templates are only stored: this
    /// stub never swipes a row or raises Swiping, SwipeStarting or SwipeEnded, while the Syncfusion
    /// list view swipes rows when AllowSwiping is true.
    /// </summary>
    public static readonly BindableProperty AllowSwipingProperty = P(nameof(AllowSwiping), false);
    public static readonly BindableProperty SwipeOffsetProperty = P(nameof(SwipeOffset), 100d);
    public static readonly BindableProperty SwipeThresholdProperty = P(nameof(SwipeThreshold), 0d);
    /// <summary>
    /// Neither of these commands is ever run, and ItemLongPress is never raised in this stub,
    /// because rows get only single and double tap recognizers; the Syncfusion list view raises
    /// ItemLongPress on a long press.
    /// </summary>
    public static readonly BindableProperty LongPressCommandProperty = P<ICommand?>(nameof(LongPressCommand), null);
    public static readonly BindableProperty HoldCommandProperty = P<ICommand?>(nameof(HoldCommand), null);
    public static readonly BindableProperty LoadMoreCommandProperty = P<ICommand?>(nameof(LoadMoreCommand), null);
    public static readonly BindableProperty LoadMoreCommandParameterProperty = P<object?>(nameof(LoadMoreCommandParameter), null);
    /// <summary>
    /// Load more here is only a LoadMoreTemplate row whose tap runs LoadMoreCommand. Without a
    /// template no row is shown, and the Auto options never run the command on scrolling. The
    /// Syncfusion list view instead has a built-in load-more view and loads automatically at the
    /// end.
    /// </summary>
    public static readonly BindableProperty LoadMoreOptionProperty = P(nameof(LoadMoreOption), LoadMoreOption.None, rebuild: true);
    public static readonly BindableProperty LoadMorePositionProperty = P(nameof(LoadMorePosition), LoadMorePosition.End, rebuild: true);
    public static readonly BindableProperty IsLazyLoadingProperty = P(nameof(IsLazyLoading), false);
    /// <summary>
    /// This value is never passed to the inner scroll view in this stub, so it has no effect on the
    /// scroll bars, unlike the Syncfusion list view, which applies it.
    /// </summary>
    public static readonly BindableProperty ScrollBarVisibilityProperty = P(nameof(ScrollBarVisibility), ScrollBarVisibility.Default);
    #endregion

    readonly HashSet<object?> collapsedGroups = new();
    bool isViewLoaded;

    public SfListView()
    {
        dataSource = new Syncfusion.Maui.DataSource.DataSource();
        dataSource.DisplayItems.CollectionChanged += OnDisplayItemsChanged;
        VisualContainer = new VisualContainer { ListView = this };
        ScrollView = new ListViewScrollView { Content = VisualContainer };
        ScrollView.Scrolled += (s, e) => UpdateScrollRows();
        ItemsLayout = new LinearLayout();
        SelectedItems = new ObservableCollection<object>();
        Content = ScrollView;
        base.Loaded += (s, e) => { IsViewLoaded = true; Loaded?.Invoke(this, new ListViewLoadedEventArgs()); };
    }

    #region Properties
    public object? ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate? ItemTemplate { get => (DataTemplate?)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public DataTemplate? SelectedItemTemplate { get => (DataTemplate?)GetValue(SelectedItemTemplateProperty); set => SetValue(SelectedItemTemplateProperty, value); }
    public DataTemplate? HeaderTemplate { get => (DataTemplate?)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
    public DataTemplate? FooterTemplate { get => (DataTemplate?)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }
    public DataTemplate? GroupHeaderTemplate { get => (DataTemplate?)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
    public DataTemplate? LoadMoreTemplate { get => (DataTemplate?)GetValue(LoadMoreTemplateProperty); set => SetValue(LoadMoreTemplateProperty, value); }
    public object? EmptyView { get => GetValue(EmptyViewProperty); set => SetValue(EmptyViewProperty, value); }
    public DataTemplate? EmptyViewTemplate { get => (DataTemplate?)GetValue(EmptyViewTemplateProperty); set => SetValue(EmptyViewTemplateProperty, value); }
    public DataTemplate? StartSwipeTemplate { get => (DataTemplate?)GetValue(StartSwipeTemplateProperty); set => SetValue(StartSwipeTemplateProperty, value); }
    public DataTemplate? EndSwipeTemplate { get => (DataTemplate?)GetValue(EndSwipeTemplateProperty); set => SetValue(EndSwipeTemplateProperty, value); }
    public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public ObservableCollection<object>? SelectedItems { get => (ObservableCollection<object>?)GetValue(SelectedItemsProperty); set => SetValue(SelectedItemsProperty, value); }
    public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
    public TouchGesture SelectionGesture { get => (TouchGesture)GetValue(SelectionGestureProperty); set => SetValue(SelectionGestureProperty, value); }
    public Color? SelectionBackground { get => (Color?)GetValue(SelectionBackgroundProperty); set => SetValue(SelectionBackgroundProperty, value); }
    public AutoFitMode AutoFitMode { get => (AutoFitMode)GetValue(AutoFitModeProperty); set => SetValue(AutoFitModeProperty, value); }
    public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
    public Thickness ItemSpacing { get => (Thickness)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
    public ListViewItemsLayout? ItemsLayout { get => (ListViewItemsLayout?)GetValue(ItemsLayoutProperty); set => SetValue(ItemsLayoutProperty, value); }
    public bool IsStickyHeader { get => (bool)GetValue(IsStickyHeaderProperty); set => SetValue(IsStickyHeaderProperty, value); }
    public bool IsStickyFooter { get => (bool)GetValue(IsStickyFooterProperty); set => SetValue(IsStickyFooterProperty, value); }
    public bool IsStickyGroupHeader { get => (bool)GetValue(IsStickyGroupHeaderProperty); set => SetValue(IsStickyGroupHeaderProperty, value); }
    public bool AllowGroupExpandCollapse { get => (bool)GetValue(AllowGroupExpandCollapseProperty); set => SetValue(AllowGroupExpandCollapseProperty, value); }
    public bool AllowSwiping { get => (bool)GetValue(AllowSwipingProperty); set => SetValue(AllowSwipingProperty, value); }
    public double SwipeOffset { get => (double)GetValue(SwipeOffsetProperty); set => SetValue(SwipeOffsetProperty, value); }
    public double SwipeThreshold { get => (double)GetValue(SwipeThresholdProperty); set => SetValue(SwipeThresholdProperty, value); }
    public ICommand? LongPressCommand { get => (ICommand?)GetValue(LongPressCommandProperty); set => SetValue(LongPressCommandProperty, value); }
    public ICommand? HoldCommand { get => (ICommand?)GetValue(HoldCommandProperty); set => SetValue(HoldCommandProperty, value); }
    public ICommand? LoadMoreCommand { get => (ICommand?)GetValue(LoadMoreCommandProperty); set => SetValue(LoadMoreCommandProperty, value); }
    public object? LoadMoreCommandParameter { get => GetValue(LoadMoreCommandParameterProperty); set => SetValue(LoadMoreCommandParameterProperty, value); }
    public LoadMoreOption LoadMoreOption { get => (LoadMoreOption)GetValue(LoadMoreOptionProperty); set => SetValue(LoadMoreOptionProperty, value); }
    public LoadMorePosition LoadMorePosition { get => (LoadMorePosition)GetValue(LoadMorePositionProperty); set => SetValue(LoadMorePositionProperty, value); }
    public bool IsLazyLoading { get => (bool)GetValue(IsLazyLoadingProperty); set => SetValue(IsLazyLoadingProperty, value); }
    public ScrollBarVisibility ScrollBarVisibility { get => (ScrollBarVisibility)GetValue(ScrollBarVisibilityProperty); set => SetValue(ScrollBarVisibilityProperty, value); }
    public Color? MouseHoverColor { get; set; }
    public Color? RippleColor { get; set; }

    /// <summary>Height of the footer row (0: its own height).</summary>
    public double FooterSize { get; set; }

    public bool IsScrollingEnabled { get => ScrollView.IsEnabled; set => ScrollView.IsEnabled = value; }

    /// <summary>The sorted, grouped and filtered view of ItemsSource; a new one (e.g. with group descriptors from XAML) takes over ItemsSource.</summary>
    public Syncfusion.Maui.DataSource.DataSource DataSource
    {
        get => dataSource;
        set
        {
            dataSource.DisplayItems.CollectionChanged -= OnDisplayItemsChanged;
            dataSource.Source = null;
            dataSource = value;
            dataSource.Source = ItemsSource as IEnumerable;
            dataSource.DisplayItems.CollectionChanged += OnDisplayItemsChanged;
            RefreshView();
        }
    }
    Syncfusion.Maui.DataSource.DataSource dataSource;

    public VisualContainer VisualContainer { get; }
    internal ListViewScrollView ScrollView { get; }

    /// <summary>Size of the scrolled content.</summary>
    public Size ScrollableContentSize => new(Width, VisualContainer.TotalExtent);

    /// <summary>Whether the list has been loaded into the page.</summary>
    internal virtual bool IsViewLoaded { get => isViewLoaded; set => isViewLoaded = value; }
    #endregion

    #region Events
    public event EventHandler<ItemTappedEventArgs>? ItemTapped;
    public event EventHandler<ItemDoubleTappedEventArgs>? ItemDoubleTapped;
    public event EventHandler<ItemLongPressEventArgs>? ItemLongPress;
    public event EventHandler<SwipingEventArgs>? Swiping;
    public event EventHandler<SwipeStartingEventArgs>? SwipeStarting;
    public event EventHandler<SwipeEndedEventArgs>? SwipeEnded;
    public event EventHandler<ItemSelectionChangingEventArgs>? SelectionChanging;
    public event EventHandler<ItemSelectionChangedEventArgs>? SelectionChanged;
    public new event EventHandler<ListViewLoadedEventArgs>? Loaded;
    #endregion

    #region Methods
    /// <summary>Makes the row views of the display items from <paramref name="start"/> to <paramref name="end"/> again.</summary>
    public void RefreshItem(int start = -1, int end = -1, bool canReload = false)
    {
        if (start < 0 || end < start) { RefreshView(); return; }
        foreach (var row in VisualContainer.Children.OfType<ListViewItem>().Where(r => r.ItemType == ItemType.Item).ToList())
        {
            int index = DataSource.DisplayItems.IndexOf(row.DataItem!);
            if (index >= start && index <= end) Fill(row, ItemTemplate, row.DataItem);
        }
    }

    /// <summary>Makes all row views again.</summary>
    public void RefreshView()
    {
        foreach (var row in VisualContainer.Children.OfType<ContentView>()) row.Content = null;
        VisualContainer.Children.Clear();
        if (HeaderTemplate != null) VisualContainer.Children.Add(Fill(new ListViewHeaderItem(), HeaderTemplate, BindingContext));
        if (LoadMoreOption != LoadMoreOption.None && LoadMoreTemplate != null && LoadMorePosition == LoadMorePosition.Start) AddLoadMore();
        if (DataSource.DisplayItems.Count == 0 && (EmptyView != null || EmptyViewTemplate != null))
            VisualContainer.Children.Add(EmptyViewTemplate != null ? Fill(new ListViewItem { ItemType = ItemType.Header }, EmptyViewTemplate, EmptyView) : EmptyView as View ?? new Label { Text = EmptyView?.ToString() });
        else if (DataSource.Groups.Count > 0)
            foreach (var group in DataSource.Groups)
            {
                VisualContainer.Children.Add(Fill(new ListViewGroupItem(), GroupHeaderTemplate, group));
                if (!collapsedGroups.Contains(group.Key))
                    foreach (var item in group.Items) VisualContainer.Children.Add(CreateRow(item));
            }
        else
            foreach (var item in DataSource.DisplayItems) VisualContainer.Children.Add(CreateRow(item));
        if (LoadMoreOption != LoadMoreOption.None && LoadMoreTemplate != null && LoadMorePosition == LoadMorePosition.End) AddLoadMore();
        if (FooterTemplate != null) VisualContainer.Children.Add(Fill(new ListViewFooterItem { HeightRequest = FooterSize > 0 ? FooterSize : -1 }, FooterTemplate, BindingContext));
        OnContentChanged();
    }

    /// <summary>Brings the swiped row back to its place.</summary>
    public void ResetSwipeItem(bool animated = false)
    {
        foreach (var row in VisualContainer.Children.OfType<ListViewItem>()) row.TranslationX = 0;
    }

    /// <summary>Scrolls to the vertical offset.</summary>
    public void ScrollTo(double offset, bool animated = false)
    {
        ((IScrollViewController)ScrollView).SetScrolledPosition(0, Math.Max(0, offset));
        // The animated argument is ignored: the offset is set at once through SetScrolledPosition,
        // without the scroll animation the Syncfusion list view can play.
        UpdateScrollRows();
    }
    #endregion

    #region Rows
    void AddLoadMore()
    {
        var row = Fill(new ListViewLoadMoreItem(), LoadMoreTemplate, BindingContext);
        row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { if (LoadMoreCommand?.CanExecute(LoadMoreCommandParameter) == true) LoadMoreCommand.Execute(LoadMoreCommandParameter); }) });
        VisualContainer.Children.Add(row);
    }

    ListViewItem CreateRow(object item)
    {
        var row = new ListViewItem { IsSelected = IsSelected(item) };
        Fill(row, row.IsSelected && SelectedItemTemplate != null ? SelectedItemTemplate : ItemTemplate, item);
        row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnRowTapped(row, 1)) });
        row.GestureRecognizers.Add(new TapGestureRecognizer { NumberOfTapsRequired = 2, Command = new Command(() => OnRowTapped(row, 2)) });
        return row;
    }

    /// <summary>Puts the template's content for the data into the row.</summary>
    ListViewItem Fill(ListViewItem row, DataTemplate? template, object? data)
    {
        row.DataItem = data;
        row.BindingContext = data;
        if (row.ItemType == ItemType.GroupHeader)
            row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnRowTapped(row, 1)) });
        if (template is DataTemplateSelector selector) template = selector.SelectTemplate(data, this);
        var content = template?.CreateContent();
        row.Content = content as View ?? (content as ViewCell)?.View ?? (template == null ? new Label { Text = data?.ToString() } : null);
        row.Margin = row.ItemType == ItemType.Item ? ItemSpacing : default;
        return row;
    }

    void OnDisplayItemsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        int lead = VisualContainer.Children.TakeWhile(c => c is ListViewItem { ItemType: ItemType.Header or ItemType.LoadMore }).Count();
        int rows = VisualContainer.Children.OfType<ListViewItem>().Count(r => r.ItemType == ItemType.Item);
        // Single adds and removes of an ungrouped, non-empty list change just that row; anything else makes all rows again.
        if (DataSource.Groups.Count == 0 && rows == DataSource.DisplayItems.Count - (e.NewItems?.Count ?? 0) + (e.OldItems?.Count ?? 0) && rows > 0 && VisualContainer.Children.Count > 0 && DataSource.DisplayItems.Count > 0
            && (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove))
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
                for (int i = 0; i < e.NewItems!.Count; i++) VisualContainer.Children.Insert(lead + e.NewStartingIndex + i, CreateRow(e.NewItems[i]!));
            else
                for (int i = 0; i < e.OldItems!.Count; i++) { var row = (ListViewItem)VisualContainer.Children[lead + e.OldStartingIndex]; row.Content = null; VisualContainer.Children.Remove(row); }
            OnContentChanged();
        }
        else
            RefreshView();
    }

    void OnContentChanged()
    {
        ItemsLayout?.ApplyPendingScroll();
        UpdateScrollRows();
        OnPropertyChanged(nameof(ScrollableContentSize));
    }

    void UpdateScrollRows() => VisualContainer.UpdateScrollRows(ScrollView.ScrollY, ScrollView.Height);

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        OnContentChanged();
    }
    #endregion

    #region Gestures and selection
    void OnRowTapped(ListViewItem row, int taps)
    {
        if (row.ItemType == ItemType.GroupHeader && AllowGroupExpandCollapse && row.DataItem is GroupResult group)
        {
            if (!collapsedGroups.Remove(group.Key)) collapsedGroups.Add(group.Key);
            RefreshView();
        }
        // Position is the row's top-left corner, not the touch point that the Syncfusion gesture
        // arguments carry.
        var position = new Point(row.X, row.Y);
        if (taps == 1) ItemTapped?.Invoke(this, new ItemTappedEventArgs(row.DataItem, row.ItemType, position));
        else ItemDoubleTapped?.Invoke(this, new ItemDoubleTappedEventArgs(row.DataItem, row.ItemType, position));
        // A SelectionGesture of LongPress never selects in this stub, because only single and
        // double taps reach this method.
        if (row.ItemType == ItemType.Item && (SelectionGesture == TouchGesture.Tap ? taps == 1 : taps == 2)) Select(row.DataItem!);
    }

    bool IsSelected(object item) => SelectionMode == SelectionMode.Multiple ? SelectedItems?.Contains(item) == true : Equals(SelectedItem, item) && item != null;

    /// <summary>Selects or deselects the item as the selection mode says.</summary>
    void Select(object item)
    {
        if (SelectionMode == SelectionMode.None) return;
        bool deselect = IsSelected(item) && SelectionMode != SelectionMode.Single;
        if (IsSelected(item) && !deselect) return;
        var added = deselect ? new List<object>() : new List<object> { item };
        var removed = deselect ? new List<object> { item } : SelectionMode == SelectionMode.Multiple || SelectedItem == null ? new List<object>() : new List<object> { SelectedItem };
        var changing = new ItemSelectionChangingEventArgs(added, removed);
        SelectionChanging?.Invoke(this, changing);
        if (changing.Cancel) return;
        if (SelectionMode == SelectionMode.Multiple)
        {
            if (deselect) SelectedItems?.Remove(item); else SelectedItems?.Add(item);
            SelectedItem = SelectedItems?.LastOrDefault();
        }
        else SelectedItem = deselect ? null : item;
        UpdateRowSelection();
        SelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs(added, removed));
    }

    void OnSelectedItemChanged(object? oldValue, object? newValue)
    {
        if (SelectionMode != SelectionMode.Multiple && SelectedItems != null)
        {
            SelectedItems.Clear();
            if (newValue != null) SelectedItems.Add(newValue);
        }
        UpdateRowSelection();
    }

    void UpdateRowSelection()
    {
        foreach (var row in VisualContainer.Children.OfType<ListViewItem>().Where(r => r.ItemType == ItemType.Item))
        {
            bool selected = IsSelected(row.DataItem!);
            if (row.IsSelected == selected) continue;
            row.IsSelected = selected;
            row.Background = selected && SelectionBackground != null ? new SolidColorBrush(SelectionBackground) : null;
            if (SelectedItemTemplate != null) Fill(row, selected ? SelectedItemTemplate : ItemTemplate, row.DataItem);
        }
    }
    #endregion
}
