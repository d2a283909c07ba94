// Stand-in for the vendor's Syncfusion.Maui.ListView row views (ListViewItem and the header, footer, group and load-more rows).
namespace Syncfusion.Maui.ListView;

/// <summary>The view of one row: the template's content bound to the row's data.</summary>
public class ListViewItem : ContentView
{
    public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(ListViewItem), false);

    public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
    public ItemType ItemType { get; internal set; } = ItemType.Item;
    public object? DataItem { get; internal set; }
}

public class ListViewHeaderItem : ListViewItem
{
    public ListViewHeaderItem() => ItemType = ItemType.Header;
}

public class ListViewFooterItem : ListViewItem
{
    public ListViewFooterItem() => ItemType = ItemType.Footer;
}

/// <summary>The row shown above each group.</summary>
public class ListViewGroupItem : ListViewItem
{
    public ListViewGroupItem() => ItemType = ItemType.GroupHeader;
}

public class ListViewLoadMoreItem : ListViewItem
{
    public ListViewLoadMoreItem() => ItemType = ItemType.LoadMore;
}
