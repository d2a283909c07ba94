// Stand-in for the vendor's Syncfusion.Maui.ListView items layouts (LinearLayout, GridLayout) and their scrolling to a row.
namespace Syncfusion.Maui.ListView;

/// <summary>Arranges the rows of an <see cref="SfListView"/> and scrolls to a row.</summary>
public abstract class ListViewItemsLayout : BindableObject
{
    internal SfListView? ListView;

    /// <summary>Row to bring into view on the next layout pass (-1: none).</summary>
    public int ScrollIndex { get; set; } = -1;
    public ScrollToPosition ScrollToPosition { get; set; }
    public bool DisableAnimaion { get; set; }

    /// <summary>Scrolls so that the row stands at the given position of the viewport.</summary>
    public void ScrollToRowIndex(int rowIndex, ScrollToPosition position, bool disableAnimation)
    {
        if (ListView?.VisualContainer is not { } container) return;
        var sizes = container.LineSizes();
        if (rowIndex < 0 || rowIndex >= sizes.Count) return;
        double top = sizes.Take(rowIndex).Sum(), view = ListView.ScrollView.Height > 0 ? ListView.ScrollView.Height : 0;
        double offset = position switch
        {
            ScrollToPosition.End => top + sizes[rowIndex] - view,
            ScrollToPosition.Center => top + sizes[rowIndex] / 2 - view / 2,
            _ => top,
        };
        ListView.ScrollTo(Math.Max(0, Math.Min(offset, sizes.Sum() - view)), !disableAnimation);
    }

    /// <summary>Makes the row views again from the data.</summary>
    public void ResetListViewItems() => ListView?.RefreshView();

    /// <summary>Applies a pending <see cref="ScrollIndex"/>.</summary>
    internal void ApplyPendingScroll()
    {
        if (ScrollIndex < 0) return;
        int index = ScrollIndex;
        ScrollIndex = -1;
        ScrollToRowIndex(index, ScrollToPosition, DisableAnimaion);
    }
}

/// <summary>One row per item.</summary>
public class LinearLayout : ListViewItemsLayout;

/// <summary>Items in rows of <see cref="SpanCount"/> columns.</summary>
public class GridLayout : ListViewItemsLayout
{
    public static readonly BindableProperty SpanCountProperty = BindableProperty.Create(nameof(SpanCount), typeof(int), typeof(GridLayout), 2);
    public int SpanCount { get => (int)GetValue(SpanCountProperty); set => SetValue(SpanCountProperty, value); }
}
