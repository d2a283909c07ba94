// Builds an SfTreeMap over a few weighted records grouped by region, lays it out at 400 x 300 without a screen,
// prints each item's rectangle (group headers first), then selects one record and prints what SelectionChanged reported.
using System.Collections.ObjectModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.TreeMap;

var sales = new ObservableCollection<Sale>
{
    new("Europe", "Germany", 40), new("Europe", "France", 25), new("Europe", "Italy", 15),
    new("Asia", "Japan", 60), new("Asia", "India", 30), new("America", "USA", 80), new("America", "Brazil", 20),
};
var treeMap = new SfTreeMap
{
    DataSource = sales,
    PrimaryValuePath = nameof(Sale.Amount),
    Levels = { new TreeMapLevel { GroupPath = nameof(Sale.Region), HeaderHeight = 20, Spacing = 4 } },
    LeafItemSettings = new TreeMapLeafItemSettings { Spacing = 2 },
};
treeMap.SelectionChanged += (sender, e) =>
{
    Console.WriteLine($"SelectionChanged: selected [{string.Join(", ", e.SelectedItems.Select(Describe))}], deselected [{string.Join(", ", e.DeselectedItems.Select(Describe))}]");
};

var size = new Size(400, 300);
Console.WriteLine($"Tree map at {size.Width} x {size.Height}, {sales.Count} records, grouped by region:");
LayOut(treeMap, new Rect(Point.Zero, size));
foreach (var (description, frame) in Items(treeMap, Point.Zero))
    Console.WriteLine($"  {description,-22} x={frame.X,6:0.0} y={frame.Y,6:0.0} w={frame.Width,6:0.0} h={frame.Height,6:0.0}  area={frame.Width * frame.Height,8:0}");

Console.WriteLine("Select Japan:");
treeMap.SelectedItems.Add(new TreeMapItemInfo { Item = sales[3] });
Console.WriteLine("Select USA instead:");
treeMap.SelectedItems.Clear();
treeMap.SelectedItems.Add(new TreeMapItemInfo { Item = sales[5] });

static string Describe(TreeMapItemInfo info) => $"{info.Item} (level {info.GroupLevel})";

// What the platform does on a device: measure and arrange the control, then let every native layout measure and
// arrange its children (a platform layout view calls CrossPlatformMeasure/CrossPlatformArrange).
static void LayOut(IView view, Rect bounds)
{
    view.Measure(bounds.Width, bounds.Height);
    view.Arrange(bounds);
    LayOutChildren(view);
}

static void LayOutChildren(IView view)
{
    if (view is ICrossPlatformLayout layout && view is not Syncfusion.Maui.Core.SfView)
    {
        layout.CrossPlatformMeasure(view.Frame.Width, view.Frame.Height);
        layout.CrossPlatformArrange(new Rect(Point.Zero, view.Frame.Size));
    }
    foreach (var child in ((IVisualTreeElement)view).GetVisualChildren().OfType<IView>())
        LayOutChildren(child);
}

// The drawn items describe themselves for screen readers; their frames are relative to their parent views.
static IEnumerable<(string Description, Rect Frame)> Items(IVisualTreeElement element, Point origin)
{
    foreach (var child in element.GetVisualChildren())
    {
        if (child is not VisualElement view)
            continue;
        var frame = new Rect(origin.X + view.Frame.X, origin.Y + view.Frame.Y, view.Frame.Width, view.Frame.Height);
        if (SemanticProperties.GetDescription(view) is { } description)
            yield return (description, frame);
        foreach (var item in Items(view, frame.Location))
            yield return item;
    }
}

record Sale(string Region, string Country, double Amount);
