// Stand-in for the vendor's Syncfusion.Maui.ListView event argument classes.
namespace Syncfusion.Maui.ListView;

/// <summary>Base of the item gesture arguments: the item, its kind and the touch position.</summary>
public abstract class ItemGestureEventArgs(object? dataItem, ItemType itemType, Point position) : EventArgs
{
    public object? DataItem { get; } = dataItem;
    public ItemType ItemType { get; } = itemType;
    public Point Position { get; } = position;
}

public class ItemTappedEventArgs(object? dataItem, ItemType itemType, Point position) : ItemGestureEventArgs(dataItem, itemType, position);
public class ItemDoubleTappedEventArgs(object? dataItem, ItemType itemType, Point position) : ItemGestureEventArgs(dataItem, itemType, position);
public class ItemLongPressEventArgs(object? dataItem, ItemType itemType, Point position) : ItemGestureEventArgs(dataItem, itemType, position);

public class SwipingEventArgs(object? dataItem, SwipeDirection direction, double offset) : EventArgs
{
    public object? DataItem { get; } = dataItem;
    public SwipeDirection Direction { get; } = direction;
    public double Offset { get; } = offset;
    public bool Handled { get; set; }
}

public class SwipeStartingEventArgs(object? dataItem, SwipeDirection direction) : EventArgs
{
    public object? DataItem { get; } = dataItem;
    public SwipeDirection Direction { get; } = direction;
    public bool Cancel { get; set; }
}

public class SwipeEndedEventArgs(object? dataItem, SwipeDirection direction, double offset) : EventArgs
{
    public object? DataItem { get; } = dataItem;
    public SwipeDirection Direction { get; } = direction;
    public double Offset { get; set; } = offset;
}

public class ListViewLoadedEventArgs : EventArgs;

/// <summary>Raised before the selection changes; setting Cancel keeps the old selection.</summary>
public class ItemSelectionChangingEventArgs(IList<object> added, IList<object> removed) : EventArgs
{
    public IList<object> AddedItems { get; } = added;
    public IList<object> RemovedItems { get; } = removed;
    public bool Cancel { get; set; }
}

public class ItemSelectionChangedEventArgs(IList<object> added, IList<object> removed) : EventArgs
{
    public IList<object> AddedItems { get; } = added;
    public IList<object> RemovedItems { get; } = removed;
}
