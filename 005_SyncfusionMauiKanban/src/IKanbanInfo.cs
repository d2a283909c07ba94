namespace Syncfusion.Maui.Kanban
{
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// What the drag-and-drop controller asks of the board: positions, events, and moving card views between columns.
    /// </summary>
    internal interface IDragAndDropInfo
    {
        /// <summary>Gets the controller that handles the board's drag and drop.</summary>
        DragAndDropController? DragAndDropController { get; }

        /// <summary>Gets the platform view of the board.</summary>
        object? PlatformView { get; }

        /// <summary>Gets the drag position inside the column's card list under it.</summary>
        Point GetActualChildPosition(DragEventArgs e);

        /// <summary>Gets the drag start position inside the column's card list under it.</summary>
        Point GetActualChildPosition(DragStartingEventArgs e);

        /// <summary>Gets the drag position on the board.</summary>
        Point GetActualPosition(DragEventArgs e);

        /// <summary>Raises DragEnd; returns whether a handler cancelled it.</summary>
        bool RaiseDragEndEvent(KanbanDragEndEventArgs dragEndEventArgs);

        /// <summary>Raises DragEnter; returns whether a handler cancelled it.</summary>
        bool RaiseDragEnterEvent(KanbanDragEnterEventArgs dragEnterEventArgs);

        /// <summary>Raises DragOver; returns whether a handler cancelled it.</summary>
        bool RaiseDragOverEvent(KanbanDragOverEventArgs dragOverEventArgs);

        /// <summary>Raises DragStart; returns whether a handler cancelled it.</summary>
        bool RaiseDragStartEvent(KanbanDragStartEventArgs dragStartEventArgs);

        /// <summary>Raises DragLeave.</summary>
        void RaiseDragLeaveEvent(KanbanDragLeaveEventArgs dragLeaveEventArgs);

        /// <summary>Places the card view in the column at the index under the point.</summary>
        void AddCardItemView(CardItemView cardItemView, KanbanColumn kanbanColumn, Point dragChildPoint, bool isDrop);

        /// <summary>Shows the card that follows the pointer.</summary>
        void AddDraggableCardView(DragCardView cardView);

        /// <summary>Finds the column and the card index under the point.</summary>
        void GetColumnAndCardIndex(Point dragParentPoint, Point dragChildPoint, out KanbanColumn? targetColumn, out int targetIndex);

        /// <summary>Takes the card view out of the column.</summary>
        void RemoveCardItemView(CardItemView cardItemView, KanbanColumn targetColumn, Point dragChildPoint, bool isDrop);

        /// <summary>Removes the card that follows the pointer.</summary>
        void RemoveDraggableCardView(DragCardView cardView);

        /// <summary>Removes every drop placeholder.</summary>
        void RemovePlaceholderView();

        /// <summary>Refreshes every column after a drag.</summary>
        void ResetCardItemView();

        /// <summary>Puts the card view back into its source column at its source index.</summary>
        void ResetCardItemView(CardItemView cardItemView, KanbanColumn sourceColumn, int sourceIndex);

        /// <summary>Moves the card that follows the pointer.</summary>
        void UpdateDragCardLayout(Rect layoutRect);

        /// <summary>Shows or hides the category choice of a column with several categories.</summary>
        void UpdateMultiCategoryPlaceholderView(KanbanColumn kanbanColumn, bool isMultiCategory);

        /// <summary>Scrolls the board and the column when the dragged card nears an edge.</summary>
        void UpdateScrollOnDrag(Rect cardViewRect, Point draggingPoint);
    }

    /// <summary>
    /// What a card view asks of the board.
    /// </summary>
    internal interface ICardViewInfo : IDragAndDropInfo
    {
        /// <summary>Gets a value indicating whether the board flows right to left.</summary>
        bool IsRTL { get; }

        /// <summary>Gets the template of the cards.</summary>
        DataTemplate? CardTemplate { get; }

        /// <summary>Finds the column holding the card and its index there.</summary>
        void GetTappedCardDetails(object cardDetails, out KanbanColumn? kanbanColumn, out int cardIndex);

        /// <summary>Raises CardTapped.</summary>
        void RaiseCardTappedEvent(KanbanCardTappedEventArgs cardTappedEventArgs);
    }

    /// <summary>
    /// What the column views ask of the board.
    /// </summary>
    internal interface IKanbanInfo : ICardViewInfo
    {
        KanbanSortingOrder SortingOrder { get; }

        bool EnableLiquidGlassEffect { get; }

        double ActualColumnHeight { get; }

        double InternalColumnWidth { get; }

        string SortingMappingPath { get; }

        DataTemplate? HeaderTemplate { get; }

        double MinimumHeaderHeight { get; }

        double MaximumHeaderHeight { get; }
    }
}
