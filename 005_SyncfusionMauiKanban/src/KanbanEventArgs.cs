namespace Syncfusion.Maui.Kanban
{
    using System;

    /// <summary>
    /// The card being dragged and where it comes from and goes to.
    /// </summary>
    public abstract class KanbanDragEventArgs : EventArgs
    {
        /// <summary>Gets the dragged item.</summary>
        public object? Data { get; internal set; }

        /// <summary>Gets the column the card was dragged from.</summary>
        public KanbanColumn? SourceColumn { get; internal set; }

        /// <summary>Gets the index of the card in its source column.</summary>
        public int SourceIndex { get; internal set; } = -1;

        /// <summary>Gets the column under the card.</summary>
        public KanbanColumn? TargetColumn { get; internal set; }

        /// <summary>Gets the index of the card in the column under it.</summary>
        public int TargetIndex { get; internal set; } = -1;
    }

    /// <summary>Data of <see cref="SfKanban.DragStart"/>; cancelling it stops the drag.</summary>
    public class KanbanDragStartEventArgs : KanbanDragEventArgs
    {
        /// <summary>Gets or sets a value indicating whether the drag is stopped.</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>Data of <see cref="SfKanban.DragEnd"/>; cancelling it puts the card back. It comes cancelled when the
    /// workflow or a column limit refuses the move, which a handler cannot undo.</summary>
    public class KanbanDragEndEventArgs : KanbanDragEventArgs
    {
        /// <summary>Gets or sets a value indicating whether the card goes back to its source column.</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>Data of <see cref="SfKanban.DragEnter"/>; cancelling it keeps the card out of the column.</summary>
    public class KanbanDragEnterEventArgs : KanbanDragEventArgs
    {
        /// <summary>Gets or sets a value indicating whether the card may not enter the column.</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>Data of <see cref="SfKanban.DragLeave"/>.</summary>
    public class KanbanDragLeaveEventArgs : KanbanDragEventArgs
    {
    }

    /// <summary>Data of <see cref="SfKanban.DragOver"/>; cancelling it keeps the card where it is.</summary>
    public class KanbanDragOverEventArgs : KanbanDragEventArgs
    {
        /// <summary>Gets or sets a value indicating whether the card keeps its place.</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>Data of <see cref="SfKanban.CardTapped"/>.</summary>
    public class KanbanCardTappedEventArgs : EventArgs
    {
        /// <summary>Gets the column of the tapped card.</summary>
        public KanbanColumn? Column { get; internal set; }

        /// <summary>Gets the index of the tapped card in its column.</summary>
        public int Index { get; internal set; }

        /// <summary>Gets the tapped item.</summary>
        public object? Data { get; internal set; }
    }
}
