namespace Syncfusion.Maui.Kanban
{
    using System.Collections.Generic;

    /// <summary>
    /// The columns a card of one category may be moved to.
    /// </summary>
    public class KanbanWorkflow
    {
        /// <summary>Gets or sets the category the workflow is for.</summary>
        public object? Category { get; set; }

        /// <summary>Gets or sets the categories a card of <see cref="Category"/> may move to.</summary>
        public List<object>? AllowedTransitions { get; set; } = new List<object>();
    }

    /// <summary>
    /// The order of the cards in a column, by the value of <see cref="SfKanban.SortingMappingPath"/>.
    /// </summary>
    public enum KanbanSortingOrder
    {
        /// <summary>Smallest value first.</summary>
        Ascending,

        /// <summary>Largest value first.</summary>
        Descending,
    }

    /// <summary>
    /// A colour of the board's internal colour model (<see cref="SfKanban.ColorModel"/>).
    /// </summary>
    internal class KanbanColorMapping
    {
    }
}
