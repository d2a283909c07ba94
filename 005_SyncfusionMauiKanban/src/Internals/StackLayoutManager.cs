using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace Syncfusion.Maui.Kanban.Internals
{
    /// <summary>
    /// Represents the manager responsible for arranging the children and
    /// positioning it within their parents.
    /// </summary>
    internal class StackLayoutManager : ILayoutManager
    {
        /// <summary>
        /// Represent the field holds the instance if stacklayout.
        /// </summary>
        readonly StackLayoutExt _stackLayout;

        /// <summary>
        /// Initializes a new instance of the <see cref="StackLayoutManager"/> class.
        /// </summary>
        /// <param name="stackLayout">Represent the instance of <see cref="StackLayoutExt"/>.</param>
        public StackLayoutManager(StackLayoutExt stackLayout)
        {
            _stackLayout = stackLayout;
        }

        /// <summary>
        /// Arranges the child controls.
        /// </summary>
        /// <param name="bounds">Bounds that is used for arranging.</param>
        /// <returns>The desired size.</returns>
        public Size ArrangeChildren(Rect bounds)
        {
            var totalheight = 0d;

            // Only exactly two children are arranged; with any other count nothing is placed, but
            // the full bounds are still returned.
            if (_stackLayout.Children.Count == 2)
            {
                var squareLabel = _stackLayout.Children[0];
                var columnCountLabel = _stackLayout.Children[1];

                // Both labels are rotated -90, so the desired Width is their vertical extent and
                // Height is their horizontal extent.
                var squareSize = squareLabel.DesiredSize;
                var columnCountSize = columnCountLabel.DesiredSize;
                totalheight = squareSize.Width + columnCountSize.Width;

                // When the stacked labels don't fit the height, no Arrange call is made.
                if (totalheight <= bounds.Height)
                {
                    var x = bounds.X + (bounds.Width / 2);
                    var y = bounds.Y + (bounds.Height / 2);

                    // Centers the pair vertically: with Y 0, height 200 and widths 20 and 60, y =
                    // 100 - 40 = 60.
                    y -= (totalheight / 2);

                    var arrangeRect = new Rect(x - (squareSize.Height / 2), y, squareSize.Height, squareSize.Width);

                    squareLabel.Arrange(arrangeRect);

                    arrangeRect = new Rect(x - (columnCountSize.Height / 2), (y + squareSize.Width), columnCountSize.Height, columnCountSize.Width);

                    columnCountLabel.Arrange(arrangeRect);
                }
            }

            return bounds.Size;
        }

        /// <summary>
        /// Measures the child controls.
        /// </summary>
        /// <param name="widthConstraint">Measure the width of the view.</param>
        /// <param name="heightConstraint">Measure the height of the view.</param>
        /// <returns>Returns the desired size.</returns>
        public Size Measure(double widthConstraint, double heightConstraint)
        {
            // An unbounded height becomes 0, so the reported height is then 0 too.
            heightConstraint = double.IsInfinity(heightConstraint) ? 0 : heightConstraint;

            var totalheight = 0.0d;

            var prevwidth = 0d;

            foreach (var child in _stackLayout.Children)
            {
                // Width and height are swapped because the labels are rotated.
                var measured = child.Measure(heightConstraint, widthConstraint);

                // Only labels rotated -90 add to the stacked height.
                if (child is Label label && label.Rotation == -90)
                {
                    totalheight += Math.Max(prevwidth, measured.Width);
                    prevwidth += measured.Width;
                }
            }

            // The second label is remeasured against the height the first leaves, so it shrinks.
            if (totalheight > heightConstraint)
            {
                var squareLabel = _stackLayout.Children[0];
                var columnCountLabel = _stackLayout.Children[1];

                var squareSize = squareLabel.Measure(heightConstraint, widthConstraint);

                columnCountLabel.Measure(heightConstraint - squareSize.Width, widthConstraint);
            }

            // Reports the constraints, not the children's measured size.
            return new Size(widthConstraint, heightConstraint);
        }
    }
}
