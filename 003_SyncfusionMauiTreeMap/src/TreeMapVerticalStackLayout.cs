/*
 * Divides the TreeMap's area among its children in GetChildBounds, which both the measure and the
 * arrange passes call, so each child is measured at the rectangle it is later arranged in. The
 * first LegendLayout is cut from one edge by its placement. The drill-down header then takes a
 * strip at the top of what is left, and the other children get the rest. For example, 400×300
 * bounds with a 40-high top legend and a 40-high header give the legend (0,0,400,40), the header
 * (0,40,400,40) and the items (0,80,400,220).
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.TreeMap
{
    /// <summary>
    /// The TreeMap's root view: places the legend (above, below or beside), then the drill-down header and the items
    /// from top to bottom in the space left.
    /// </summary>
    internal class TreeMapVerticalStackLayout : TreeMapBaseLayout
    {
        readonly SfTreeMap treeMap;

        internal TreeMapVerticalStackLayout(SfTreeMap treeMap)
        {
            this.treeMap = treeMap;
        }

        /// <summary>
        /// Measures and arranges the children again on the next layout pass.
        /// </summary>
        internal void InvalidateLayout()
        {
            InvalidateMeasure();
        }

        internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            foreach (var (child, rect) in GetChildBounds(new Rect(0, 0, widthConstraint, heightConstraint)))
                child.Measure(rect.Width, rect.Height);
            return new Size(widthConstraint, heightConstraint);
        }

        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            foreach (var (child, rect) in GetChildBounds(bounds))
                child.Arrange(rect);
            return bounds.Size;
        }

        /// <summary>
        /// Each part is cut from the shrinking rectangle free, so the legend is placed before the
        /// loop and the header's strip comes from what the legend left.
        /// </summary>
        IEnumerable<(IView Child, Rect Bounds)> GetChildBounds(Rect bounds)
        {
            var free = bounds;
            if (Children.OfType<LegendLayout>().FirstOrDefault() is { } legend)
            {
                // The size comes from the full bounds, not free; a Left or Right legend uses only
                // its width, a Top or Bottom legend only its height.
                var size = TreeMapViewHelper.GetDefaultLegendSize(treeMap.LegendSettings, bounds.Width, bounds.Height);
                Rect legendBounds;
                switch (legend.Placement)
                {
                    case LegendPlacement.Bottom:
                        legendBounds = new Rect(free.X, free.Bottom - size.Height, free.Width, size.Height);
                        free = new Rect(free.X, free.Y, free.Width, free.Height - size.Height);
                        break;
                    case LegendPlacement.Left:
                        legendBounds = new Rect(free.X, free.Y, size.Width, free.Height);
                        free = new Rect(free.X + size.Width, free.Y, free.Width - size.Width, free.Height);
                        break;
                    case LegendPlacement.Right:
                        legendBounds = new Rect(free.Right - size.Width, free.Y, size.Width, free.Height);
                        free = new Rect(free.X, free.Y, free.Width - size.Width, free.Height);
                        break;
                    default:
                        legendBounds = new Rect(free.X, free.Y, free.Width, size.Height);
                        free = new Rect(free.X, free.Y + size.Height, free.Width, free.Height - size.Height);
                        break;
                }
                yield return (legend, legendBounds);
            }
            // Children are visited in order, so a child before the header gets free before the
            // header's strip is cut.
            foreach (var child in Children)
            {
                if (child is DrillDownHeaderLayout)
                {
                    // Min keeps the header within the height left.
                    var height = System.Math.Min(treeMap.DrillDownHeaderSettings.Height, free.Height);
                    yield return (child, new Rect(free.X, free.Y, free.Width, height));
                    free = new Rect(free.X, free.Y + height, free.Width, free.Height - height);
                }
                else if (child is not LegendLayout)
                {
                    // Every such child gets the same remaining rectangle, overlapping rather than
                    // side by side.
                    yield return (child, free);
                }
            }
        }
    }
}
