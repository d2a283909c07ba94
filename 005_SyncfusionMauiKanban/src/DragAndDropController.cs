namespace Syncfusion.Maui.Kanban
{
    using System;
    using System.Linq;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Moves a card between and within columns by drag and drop. While the card is dragged its view shows as the
    /// drop placeholder in the column under the pointer; the drop commits the move by giving the item the category of
    /// that column (the board's item listener then moves its record). A card may only enter a column other than its
    /// own when the board's workflow for its category allows one of the column's categories, the column holds fewer
    /// cards than its MaximumLimit, and its own column keeps at least its MinimumLimit; otherwise, or when a handler
    /// cancels DragEnd, the card goes back to where it was.
    /// </summary>
    internal class DragAndDropController
    {
        #region Fields

        private WeakReference<IDragAndDropInfo>? dragAndDropInfo;

        private CardItemView? draggedCard;

        private DragCardView? dragCardView;

        private KanbanColumn? sourceColumn;

        private int sourceIndex = -1;

        /// <summary>The column showing the dragged card's view.</summary>
        private KanbanColumn? currentColumn;

        /// <summary>The column under the pointer, and whether the card may enter it.</summary>
        private KanbanColumn? hoverColumn;

        private bool canEnterHoverColumn;

        private Point grabPosition;

        private Point lastChildPoint;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DragAndDropController"/> class.
        /// </summary>
        internal DragAndDropController(IDragAndDropInfo dragAndDropInfo)
        {
            this.dragAndDropInfo = new WeakReference<IDragAndDropInfo>(dragAndDropInfo);
        }

        #endregion

        #region Properties

        /// <summary>Gets or sets a value indicating whether a card is being moved by a drag.</summary>
        internal bool IsCardMoved { get; set; }

        /// <summary>Gets or sets a value indicating whether a drop is changing an item's category; the board then
        /// updates only its records, as the drop places the views itself.</summary>
        internal bool IsCategoryChanged { get; set; }

        /// <summary>Gets or sets a value indicating whether the target column is sorted again after the drop.</summary>
        internal bool ShouldPerformSortingOnDrop { get; set; }

        private IDragAndDropInfo? Info => dragAndDropInfo != null && dragAndDropInfo.TryGetTarget(out var info) ? info : null;

        #endregion

        #region Internal Methods

        /// <summary>
        /// Starts dragging a card unless DragStart is cancelled.
        /// </summary>
        internal void ProcessOnDragStarting(object sender, DragStartingEventArgs e)
        {
            if (sender is not CardItemView card || card.CardDetails == null || Info is not ICardViewInfo info)
                return;

            info.GetTappedCardDetails(card.CardDetails, out var column, out var index);
            var args = new KanbanDragStartEventArgs { Data = KanbanHelper.GetCardData(card.CardDetails), SourceColumn = column, SourceIndex = index };
            if (column == null || info.RaiseDragStartEvent(args))
            {
                e.Cancel = true;
                return;
            }

            draggedCard = card;
            sourceColumn = currentColumn = hoverColumn = column;
            sourceIndex = index;
            canEnterHoverColumn = true;
            IsCardMoved = true;
            grabPosition = e.Data.Properties.TryGetValue("Position", out var position) && position is Point point ? point : Point.Zero;
            lastChildPoint = info.GetActualChildPosition(e);
            SetPlaceholder(true);
            dragCardView = new DragCardView(info, card);
            info.AddDraggableCardView(dragCardView);
        }

        /// <summary>
        /// Follows the pointer: moves the floating card, raises DragEnter/DragLeave when the column under the pointer
        /// changes and DragOver while it stays, and shows the card's placeholder where it would be dropped.
        /// </summary>
        internal void ProcessOnDragOver(object sender, DragEventArgs e)
        {
            if (draggedCard == null || Info is not { } info)
                return;

            var parentPoint = info.GetActualPosition(e);
            var childPoint = info.GetActualChildPosition(e);
            var cardRect = new Rect(parentPoint.X - grabPosition.X, parentPoint.Y - grabPosition.Y, draggedCard.Width, draggedCard.Height);
            info.UpdateDragCardLayout(cardRect);
            info.UpdateScrollOnDrag(cardRect, parentPoint);
            info.GetColumnAndCardIndex(parentPoint, childPoint, out var target, out var index);
            if (target == null)
                return;

            lastChildPoint = childPoint;
            if (target != hoverColumn)
            {
                if (hoverColumn != null)
                    info.RaiseDragLeaveEvent(Fill(new KanbanDragLeaveEventArgs(), hoverColumn, index));

                hoverColumn = target;
                canEnterHoverColumn = CanMoveTo(target) && !info.RaiseDragEnterEvent(Fill(new KanbanDragEnterEventArgs(), target, index));
                if (!canEnterHoverColumn || target == currentColumn)
                    return;

                if (currentColumn != null)
                {
                    info.RemoveCardItemView(draggedCard, currentColumn, childPoint, false);
                    info.UpdateMultiCategoryPlaceholderView(currentColumn, false);
                }

                currentColumn = target;
                info.AddCardItemView(draggedCard, target, childPoint, false);
                info.UpdateMultiCategoryPlaceholderView(target, target != sourceColumn && target.Categories?.Count > 1);
            }
            else if (canEnterHoverColumn && target == currentColumn && !info.RaiseDragOverEvent(Fill(new KanbanDragOverEventArgs(), target, index)))
            {
                info.AddCardItemView(draggedCard, target, childPoint, false);
            }
        }

        /// <summary>
        /// Raises DragLeave when the pointer leaves the board, so a drop there puts the card back.
        /// </summary>
        internal void ProcessOnDragLeave(object sender, DragEventArgs e)
        {
            if (draggedCard == null || hoverColumn == null || Info is not { } info)
                return;

            info.GetColumnAndCardIndex(info.GetActualPosition(e), info.GetActualChildPosition(e), out var target, out _);
            if (target != null)
                return;

            info.RaiseDragLeaveEvent(Fill(new KanbanDragLeaveEventArgs(), hoverColumn, -1));
            hoverColumn = null;
            canEnterHoverColumn = false;
        }

        /// <summary>
        /// Drops the card into the column under the pointer.
        /// </summary>
        internal void ProcessOnDrop(object sender, DropEventArgs e)
        {
            if (draggedCard == null)
                return;

            e.Handled = true;
            CompleteDrag();
        }

        /// <summary>
        /// Ends the drag; a drop no card received (on the column's empty part) is completed here.
        /// </summary>
        internal void ProcessOnDropCompleted(object sender, DropCompletedEventArgs e)
        {
            if (draggedCard != null)
                CompleteDrag();
        }

        /// <summary>
        /// Ends any drag and lets go of the board.
        /// </summary>
        internal void Dispose()
        {
            dragCardView?.Dispose();
            draggedCard = null;
            dragCardView = null;
            sourceColumn = currentColumn = hoverColumn = null;
            dragAndDropInfo = null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Whether the dragged card may enter <paramref name="target"/>: its own column always; another one when the
        /// workflow allows one of its categories and both columns stay within their limits.
        /// </summary>
        private bool CanMoveTo(KanbanColumn target)
        {
            if (target == sourceColumn)
                return true;

            var data = KanbanHelper.GetCardData(draggedCard?.CardDetails);
            if (data == null || sourceColumn == null || target.Kanban is not { } kanban || target.Categories == null || target.Categories.Count == 0)
                return false;

            return kanban.GetAllowedCategories(data, target.Categories.ToList()).Count > 0
                && CountOtherCards(target) < target.MaximumLimit
                && CountOtherCards(sourceColumn) >= sourceColumn.MinimumLimit;
        }

        /// <summary>
        /// The number of cards a column shows besides the dragged one.
        /// </summary>
        private int CountOtherCards(KanbanColumn column)
        {
            return column.ColumnView?.ExpandedView?.GetColumnItems()?.Count(card => card != draggedCard?.CardDetails) ?? 0;
        }

        /// <summary>
        /// Commits the move when the card may enter the column under the pointer and DragEnd is not cancelled, else
        /// puts it back; then clears the drag. DragEnd comes already cancelled for a move the rules refuse.
        /// </summary>
        private void CompleteDrag()
        {
            var info = Info;
            var card = draggedCard!;
            var target = hoverColumn;
            if (info != null && sourceColumn != null)
            {
                var isAllowed = target != null && canEnterHoverColumn && target == currentColumn;
                var targetIndex = target?.ColumnView?.ExpandedView?.GetTappedCardIndex(card.CardDetails!) ?? -1;
                var endArgs = Fill(new KanbanDragEndEventArgs { Cancel = !isAllowed }, target, targetIndex);
                if (!isAllowed | info.RaiseDragEndEvent(endArgs))
                {
                    if (currentColumn != null)
                        info.UpdateMultiCategoryPlaceholderView(currentColumn, false);

                    info.ResetCardItemView(card, sourceColumn, sourceIndex);
                }
                else
                {
                    if (target != sourceColumn)
                        ChangeCategory(card, target!);

                    info.AddCardItemView(card, target!, lastChildPoint, true);
                    if (ShouldPerformSortingOnDrop)
                    {
                        var cardItemLayout = target.ColumnView?.ExpandedView?.ItemsView?.CardItemLayout;
                        cardItemLayout?.UpdateItemSource(new(cardItemLayout.GetColumnItems()!), true);
                    }
                }
            }

            SetPlaceholder(false);
            if (info != null)
            {
                info.RemovePlaceholderView();
                if (dragCardView != null)
                    info.RemoveDraggableCardView(dragCardView);

                info.ResetCardItemView();
            }

            dragCardView?.Dispose();
            draggedCard = null;
            dragCardView = null;
            sourceColumn = currentColumn = hoverColumn = null;
            sourceIndex = -1;
            IsCardMoved = false;
            ShouldPerformSortingOnDrop = false;
        }

        /// <summary>
        /// Gives the dropped item the category of <paramref name="target"/> it is allowed (chosen on the
        /// placeholder when the column has several). The board's item listener moves the item's record.
        /// </summary>
        private void ChangeCategory(CardItemView card, KanbanColumn target)
        {
            var data = KanbanHelper.GetCardData(card.CardDetails);
            if (data == null || target.Kanban is not { } kanban || target.Categories == null)
                return;

            var allowed = kanban.GetAllowedCategories(data, target.Categories.ToList());
            var chosen = (target.ColumnView?.ExpandedView?.ItemsView?.Content as KanbanPlaceholderView)?.GetCategory(lastChildPoint);
            var category = chosen != null && allowed.Contains(chosen) ? chosen : allowed.FirstOrDefault();
            var property = KanbanHelper.GetPropertyInfo(data.GetType(), kanban.ColumnMappingPath ?? string.Empty);
            if (category == null || property == null || !property.CanWrite)
                return;

            IsCategoryChanged = true;
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            property.SetValue(data, type.IsInstanceOfType(category) ? category : Convert.ChangeType(category, type, System.Globalization.CultureInfo.InvariantCulture));
            IsCategoryChanged = false;
        }

        /// <summary>
        /// Shows or hides the dragged card as the drop placeholder.
        /// </summary>
        private void SetPlaceholder(bool canShow)
        {
            if (draggedCard?.CardDetails is KanbanModel model)
                model.CanShowPlaceholder = canShow;
        }

        private T Fill<T>(T args, KanbanColumn? target, int targetIndex)
            where T : KanbanDragEventArgs
        {
            args.Data = KanbanHelper.GetCardData(draggedCard?.CardDetails);
            args.SourceColumn = sourceColumn;
            args.SourceIndex = sourceIndex;
            args.TargetColumn = target;
            args.TargetIndex = targetIndex;
            return args;
        }

        #endregion
    }
}
