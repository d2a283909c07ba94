using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.TreeMap
{
    /// <summary>
    /// Identifies a TreeMap item: its data object (a group's key for a group item) and its group level
    /// (-1 for a leaf item).
    /// </summary>
    public class TreeMapItemInfo
    {
        /// <summary>
        /// Gets or sets the data object of a leaf item, or the group key of a group item.
        /// </summary>
        public object? Item { get; set; }

        /// <summary>
        /// Gets or sets the index of the item's level in <see cref="SfTreeMap.Levels"/>, or -1 for a leaf item.
        /// </summary>
        public int GroupLevel { get; set; } = -1;
    }

    /// <summary>
    /// Provides data for <see cref="SfTreeMap.SelectionChanged"/>.
    /// </summary>
    public class TreeMapSelectionChangedEventArgs : EventArgs
    {
        internal TreeMapSelectionChangedEventArgs(IReadOnlyList<TreeMapItemInfo> selectedItems, IReadOnlyList<TreeMapItemInfo> deselectedItems)
        {
            SelectedItems = selectedItems;
            DeselectedItems = deselectedItems;
        }

        /// <summary>
        /// Gets the items that became selected.
        /// </summary>
        public IReadOnlyList<TreeMapItemInfo> SelectedItems { get; }

        /// <summary>
        /// Gets the items that are no longer selected.
        /// </summary>
        public IReadOnlyList<TreeMapItemInfo> DeselectedItems { get; }
    }
}
