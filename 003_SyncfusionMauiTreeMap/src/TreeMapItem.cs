using System.Collections.Generic;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.TreeMap
{
    /// <summary>
    /// Represents the treemap item value.
    /// </summary>
    internal class TreeMapItem
    {
        /// <summary>
        /// Gets or sets the bounds of this node.
        /// </summary>
        internal RectF ViewPortBounds { get; set; }

        /// <summary>
        /// Gets or sets a primary value.
        /// </summary>
        internal double PrimaryValue { get; set; }

        /// <summary>
        /// Gets or sets the group path.
        /// </summary>
        internal string GroupPath { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a weighted primary value.
        /// </summary>
        internal double WeightedPrimaryValue { get; set; }

        /// <summary>
        /// Gets or sets the dataLabel.
        /// </summary>
        internal string DataLabel { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the parent of this node.
        /// </summary>
        internal TreeMapItem? ParentItem { get; set; }

        /// <summary>
        /// Gets or sets the child items of this node.
        /// </summary>
        internal List<TreeMapItem>? ChildItems { get; set; }

        /// <summary>
        /// Gets the data.
        /// </summary>
        internal object? Data { get; set; }

        /// <summary>
        /// Gets the group level index.
        /// </summary>
        internal int GroupLevelIndex { get; set; }

        /// <summary>
        /// Gets the range color value.
        /// </summary>
        internal double RangeColorValue { get; set; }

        /// <summary>
        /// Gets or sets the background.
        /// </summary>
        internal Brush Background { get; set; } = Brush.Transparent;
    }
}
