/*
 * Tests SfTreeMap layout and selection on the eight Sales records. LaidOut measures and arranges a
 * tree map at 400 x 300, and the tests read the computed rectangles through ITreeMapInfo.Items.
 * They check that leaf areas match the weights and that rectangles do not overlap. They also check
 * level grouping under headers, leaf spacing, tap selection in both modes, and drill-down
 * navigation with its header. One test checks the legend's removal. Taps are simulated by calling
 * ITreeMapItemInfo.UpdateSelectedItem directly.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.TreeMap;

namespace TreeMap.Tests;

public class TreeMapTests
{
    record Sale(string Region, double Amount);

    /// <summary>
    /// The amounts total 24: region A sums to 12, B to 7 and C to 5. The one zero amount gives a
    /// leaf with no area, which several tests exclude.
    /// </summary>
    static readonly Sale[] Sales = [new("A", 6), new("A", 6), new("B", 4), new("B", 3), new("C", 2), new("C", 2), new("C", 1), new("C", 0)];

    /// <summary>A tree map over <see cref="Sales"/> laid out at 400 x 300 (its item area is 396 x 296 at (2,2)).</summary>
    static SfTreeMap LaidOut(Action<SfTreeMap>? configure = null)
    {
        // With zero spacing and stroke, the leaves should tile the item area exactly.
        var treeMap = new SfTreeMap
        {
            DataSource = Sales.ToList(),
            PrimaryValuePath = nameof(Sale.Amount),
            LeafItemSettings = new TreeMapLeafItemSettings { Spacing = 0, StrokeWidth = 0 },
        };
        configure?.Invoke(treeMap);
        // Measure and Arrange are called through IView to run a layout pass without a window.
        IView view = treeMap;
        view.Measure(400, 300);
        view.Arrange(new Rect(0, 0, 400, 300));
        return treeMap;
    }

    static List<TreeMapItem> Items(SfTreeMap treeMap) => ((ITreeMapInfo)treeMap).Items!;

    static double Area(RectF rect) => rect.Width * rect.Height;

    [Fact]
    public void Rectangles_fill_the_area_with_areas_proportional_to_the_weights()
    {
        var items = Items(LaidOut());
        var area = new RectF(2, 2, 396, 296);
        var total = Sales.Sum(sale => sale.Amount);

        // There is one leaf per record, the zero-amount one included.
        Assert.Equal(Sales.Length, items.Count);
        // The leaf areas must sum to 396 x 296 = 117216, give or take 0.5.
        Assert.Equal(Area(area), items.Sum(item => Area(item.ViewPortBounds)), 0.5);
        foreach (var item in items)
        {
            // A zero-area leaf may sit anywhere, so it is exempt from the containment check.
            Assert.True(area.Contains(item.ViewPortBounds) || Area(item.ViewPortBounds) == 0, $"{item.ViewPortBounds} is outside {area}");
            // For example, an amount of 6 is 6/24 = 0.25 of the area, about 29304.
            Assert.Equal(item.PrimaryValue / total, Area(item.ViewPortBounds) / Area(area), 3);
            foreach (var other in items.Where(other => other != item))
                Assert.True(Area(item.ViewPortBounds.Intersect(other.ViewPortBounds)) < 0.01, $"{item.ViewPortBounds} overlaps {other.ViewPortBounds}");
        }
    }

    [Fact]
    public void Levels_group_the_items_and_lay_each_group_out_below_its_header()
    {
        // A single level groups the leaves by Region, with a 20 high header and no spacing or
        // stroke.
        var items = Items(LaidOut(treeMap => treeMap.Levels.Add(new TreeMapLevel { GroupPath = nameof(Sale.Region), HeaderHeight = 20, Spacing = 0, StrokeWidth = 0 })));

        Assert.Equal(["A", "B", "C"], items.Select(group => group.DataLabel));
        // The group values are the sums 6+6, 4+3 and 2+2+1+0.
        Assert.Equal([12d, 7d, 5d], items.Select(group => group.PrimaryValue));
        foreach (var group in items)
        {
            var bounds = group.ViewPortBounds;
            // Children sit inside the group inset by 4, below the level's 20 high header band.
            var inner = new RectF(bounds.X + 4, bounds.Y + 4 + 20, bounds.Width - 8, bounds.Height - 8 - 20);
            Assert.All(group.ChildItems!, child => Assert.Same(group, child.ParentItem));
            // The children fill the inner rectangle exactly.
            Assert.Equal(Area(inner), group.ChildItems!.Sum(child => Area(child.ViewPortBounds)), 0.5);
            // The zero-value child has no area, so it is left out of the containment check.
            Assert.All(group.ChildItems!.Where(child => child.PrimaryValue > 0), child => Assert.True(inner.Contains(child.ViewPortBounds), $"{child.ViewPortBounds} is outside {inner}"));
        }
    }

    [Fact]
    public void Spacing_separates_neighbours_and_keeps_the_outer_edges()
    {
        // The zero-amount leaf is dropped so that its empty rectangle does not affect the edge and
        // gap checks.
        var items = Items(LaidOut(treeMap => treeMap.LeafItemSettings.Spacing = 6)).Where(item => item.PrimaryValue > 0).ToList();

        // Spacing applies only between neighbours, so the outer edges stay at 2 and 398 across,
        // and at 2 and 298 down.
        Assert.Equal(2, items.Min(item => item.ViewPortBounds.Left), 2);
        Assert.Equal(398, items.Max(item => item.ViewPortBounds.Right), 2);
        Assert.Equal(2, items.Min(item => item.ViewPortBounds.Top), 2);
        Assert.Equal(298, items.Max(item => item.ViewPortBounds.Bottom), 2);
        foreach (var item in items)
        {
            // Growing both rectangles by 2.9 makes them meet whenever the gap is under 5.8, so the
            // check requires the gap of 6.
            foreach (var other in items.Where(other => other != item))
                Assert.False(item.ViewPortBounds.Inflate(2.9f, 2.9f).IntersectsWith(other.ViewPortBounds.Inflate(2.9f, 2.9f)), $"{item.ViewPortBounds} is closer than 6 to {other.ViewPortBounds}");
        }
    }

    [Fact]
    public void A_tap_selects_one_item_in_single_mode_and_toggles_items_in_multiple_mode()
    {
        // The test starts in the default mode, which the first taps show allows one selection.
        var treeMap = LaidOut();
        var reports = new List<TreeMapSelectionChangedEventArgs>();
        treeMap.SelectionChanged += (sender, e) => reports.Add(e);
        var items = Items(treeMap);
        ITreeMapItemInfo tap = treeMap;

        tap.UpdateSelectedItem(items[0]);
        // The second tap replaces the first, and one report deselects Sales[0].
        tap.UpdateSelectedItem(items[1]);
        Assert.Equal([Sales[1]], treeMap.SelectedItems.Select(info => info.Item));
        Assert.Equal([Sales[0]], reports.SelectMany(report => report.DeselectedItems).Select(info => info.Item));

        treeMap.SelectionMode = Syncfusion.Maui.TreeMap.SelectionMode.Multiple;
        tap.UpdateSelectedItem(items[2]);
        // In multiple mode, tapping items[1] again removes it, which leaves only Sales[2].
        tap.UpdateSelectedItem(items[1]);
        Assert.Equal([Sales[2]], treeMap.SelectedItems.Select(info => info.Item));
        // Selected reports pile up across both modes. Tapping items[1] a second time shows up as a
        // deselection, not a selection.
        Assert.Equal([Sales[0], Sales[1], Sales[2]], reports.SelectMany(report => report.SelectedItems).Select(info => info.Item));
    }

    [Fact]
    public void Drilling_into_a_group_lays_its_children_over_the_whole_area_and_the_header_goes_back()
    {
        var treeMap = LaidOut(treeMap =>
        {
            treeMap.EnableDrillDown = true;
            treeMap.Levels.Add(new TreeMapLevel { GroupPath = nameof(Sale.Region) });
        });
        var groupA = Items(treeMap)[0];

        ((ITreeMapItemInfo)treeMap).UpdateSelectedItem(groupA);

        // The drill-down header (40 high by default) takes the top of the 296 high item area.
        Assert.Equal(396 * 256, groupA.ChildItems!.Sum(child => Area(child.ViewPortBounds)), 1);
        // With drill-down on, tapping a group drills into it instead of selecting it.
        Assert.Empty(treeMap.SelectedItems);
        treeMap.NavigateToParent(groupA, 0);
        ((ITreeMapItemInfo)treeMap).UpdateTreeMapLayout();
        // Back at the top, the groups fill the same 396 x 256 area below the header.
        Assert.Equal(396 * 256, Items(treeMap).Sum(group => Area(group.ViewPortBounds)), 1);
    }
    [Fact]
    public void Turning_the_legend_off_with_drill_down_removes_it_and_keeps_one_header()
    {
        var treeMap = LaidOut(treeMap =>
        {
            treeMap.EnableDrillDown = true;
            treeMap.LegendSettings = new TreeMapLegendSettings { ShowLegend = true };
            treeMap.Levels.Add(new TreeMapLevel { GroupPath = nameof(Sale.Region) });
        });

        // The legend is switched off after layout, so the tree map must remove a legend it has
        // already built.
        treeMap.LegendSettings.ShowLegend = false;

        Assert.Empty(treeMap.GetVisualTreeDescendants().OfType<LegendLayout>());
        // Exactly one drill-down header layout remains in the visual tree.
        Assert.Single(treeMap.GetVisualTreeDescendants().OfType<DrillDownHeaderLayout>());
    }
}
