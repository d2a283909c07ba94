// Stand-in for the vendor's Syncfusion.Maui.ListView VisualContainer and ListViewScrollView: the scrolled panel holding the row views.
using Syncfusion.Maui.GridCommon.ScrollAxis;

namespace Syncfusion.Maui.ListView;

/// <summary>Holds the row views in order and knows which rows are in view.</summary>
public class VisualContainer : VerticalStackLayout
{
    internal SfListView? ListView;

    /// <summary>The rows in view.</summary>
    public ScrollAxisBase ScrollRows { get; } = new();

    /// <summary>Total height of all rows.</summary>
    public double TotalExtent => LineSizes().Sum();

    /// <summary>Height of each row: its laid-out height, else its requested height, else the list's item size.</summary>
    internal List<double> LineSizes() => Children.OfType<View>().Select(v => !v.IsVisible ? 0 : v.Height > 0 ? v.Height : v.HeightRequest > 0 ? v.HeightRequest : ListView?.ItemSize ?? 0).ToList();

    internal void UpdateScrollRows(double offset, double viewSize) => ScrollRows.UpdateVisibleLines(LineSizes(), offset, viewSize);
}

/// <summary>The scroll view around the <see cref="VisualContainer"/>.</summary>
public class ListViewScrollView : ScrollView;
