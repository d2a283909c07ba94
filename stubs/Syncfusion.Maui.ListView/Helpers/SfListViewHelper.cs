// Stand-in for the vendor's Syncfusion.Maui.ListView.Helpers: access to a list's inner views and its load-more indicator.
namespace Syncfusion.Maui.ListView.Helpers;

public static class SfListViewHelper
{
    public static VisualContainer GetVisualContainer(SfListView listView) => listView.VisualContainer;
    public static ListViewScrollView GetScrollView(SfListView listView) => listView.ScrollView;
}

/// <summary>The busy indicator shown while more items load.</summary>
public class ListViewLoadMoreIndicator : ActivityIndicator;
