/*
 * Routes MAUI layout passes to tree map layouts. Each TreeMapBaseLayout creates a
 * TreeMapLayoutManager bound to itself, and that manager sends every Measure and ArrangeChildren
 * call straight back to the layout's abstract LayoutMeasure and LayoutArrangeChildren overrides.
 */
using Microsoft.Maui.Layouts;
using Size = Microsoft.Maui.Graphics.Size;

namespace Syncfusion.Maui.TreeMap
{
    internal abstract class TreeMapBaseLayout : Layout
    {
        protected TreeMapBaseLayout()
        {
        }

        internal abstract Size LayoutMeasure(double widthConstraint, double heightConstraint);

        internal abstract Size LayoutArrangeChildren(Rect bounds);

        protected override void InvalidateMeasure()
        {
            base.InvalidateMeasure();
            // Invalidating this layout also invalidates each child, so the children are measured
            // again on the next pass along with this layout. The null and empty check skips the
            // loop when there are no children.
            if (Children != null && Children.Count > 0)
            {
                foreach (IView child in Children)
                {
                    child.InvalidateMeasure();
                }
            }
        }

        protected override ILayoutManager CreateLayoutManager()
        {
            return new TreeMapLayoutManager(this);
        }
    }

    internal class TreeMapLayoutManager : LayoutManager
    {
        TreeMapBaseLayout layout;

        internal TreeMapLayoutManager(TreeMapBaseLayout layout) : base(layout)
        {
            this.layout = layout;
        }

        public override Size Measure(double widthConstraint, double heightConstraint)
        {
            return layout.LayoutMeasure(widthConstraint, heightConstraint);
        }

        public override Size ArrangeChildren(Rect bounds)
        {
            return layout.LayoutArrangeChildren(bounds);
        }
    }
}
