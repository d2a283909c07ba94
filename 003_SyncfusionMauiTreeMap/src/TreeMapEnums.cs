namespace Syncfusion.Maui.TreeMap
{
    /// <summary>
    /// Specifies how the TreeMap arranges its items.
    /// </summary>
    public enum LayoutType
    {
        /// <summary>
        /// Rectangles as close to squares as the weights allow (squarified algorithm).
        /// </summary>
        Squarified,
    }

    /// <summary>
    /// Specifies where the legend is placed around the TreeMap.
    /// </summary>
    public enum LegendPlacement
    {
        /// <summary>Placed by the control (above the items).</summary>
        Auto,

        /// <summary>Above the items.</summary>
        Top,

        /// <summary>Below the items.</summary>
        Bottom,

        /// <summary>Left of the items.</summary>
        Left,

        /// <summary>Right of the items.</summary>
        Right,
    }

    /// <summary>
    /// Specifies how many TreeMap items can be selected.
    /// </summary>
    public enum SelectionMode
    {
        /// <summary>No selection.</summary>
        None,

        /// <summary>One item at a time.</summary>
        Single,

        /// <summary>Any number of items; a tap toggles an item.</summary>
        Multiple,
    }
}
