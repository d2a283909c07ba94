namespace Syncfusion.Maui.Kanban
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Lays the column views of the board side by side and finds the column under a point of the board.
    /// </summary>
    internal class KanbanColumnLayout : StackLayout
    {
        #region Fields

        private WeakReference<SfKanban>? kanban;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="KanbanColumnLayout"/> class.
        /// </summary>
        internal KanbanColumnLayout(SfKanban kanban)
        {
            this.kanban = new WeakReference<SfKanban>(kanban);
            Orientation = StackOrientation.Horizontal;
            Spacing = 8;
        }

        #endregion

        #region Properties

        private SfKanban? Kanban => kanban != null && kanban.TryGetTarget(out var target) ? target : null;

        /// <summary>Gets the column views in the order they are shown from the left.</summary>
        private IEnumerable<KanbanColumnView> ColumnViews
        {
            get
            {
                var views = Children.OfType<KanbanColumnView>();
                return FlowDirection == FlowDirection.RightToLeft ? views.Reverse() : views;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets the drag position inside the card list of the column under <paramref name="dragParentPoint"/>.
        /// </summary>
        internal Point? GetActualChildPosition(DragEventArgs e, Point dragParentPoint)
        {
            return GetKanbanColumnView(dragParentPoint)?.ExpandedView?.GetActualChildPosition(e);
        }

        /// <summary>
        /// Gets the drag start position inside the card list of the column under <paramref name="dragParentPoint"/>.
        /// </summary>
        internal Point? GetActualChildPosition(DragStartingEventArgs e, Point dragParentPoint)
        {
            return GetKanbanColumnView(dragParentPoint)?.ExpandedView?.GetActualChildPosition(e);
        }

        /// <summary>
        /// Gets the column view under a point of the columns' content; the columns follow each other with their
        /// widths and the spacing between them.
        /// </summary>
        internal KanbanColumnView? GetKanbanColumnView(Point point)
        {
            double x = 0;
            foreach (var view in ColumnViews)
            {
                var width = view.ColumnWidth;
                if (point.X >= x && point.X < x + width)
                    return view;

                x += width + Spacing;
            }

            return null;
        }

        /// <summary>
        /// Gets the index a card dropped at <paramref name="dragChildPoint"/> takes in the column.
        /// </summary>
        internal int GetCurrentCardIndex(KanbanColumnView columnView, Point dragChildPoint)
        {
            return columnView.ExpandedView?.ItemsView?.GetCurrentCardIndex(dragChildPoint) ?? -1;
        }

        /// <summary>
        /// Finds the column showing a card and the card's index there.
        /// </summary>
        internal void GetTappedCardDetails(object cardDetails, out KanbanColumn? kanbanColumn, out int cardIndex)
        {
            foreach (var view in Children.OfType<KanbanColumnView>())
            {
                var index = view.ExpandedView?.GetTappedCardIndex(cardDetails) ?? -1;
                if (index >= 0)
                {
                    kanbanColumn = view.KanbanColumn;
                    cardIndex = index;
                    return;
                }
            }

            kanbanColumn = null;
            cardIndex = -1;
        }

        /// <summary>
        /// Takes a card view out of a column.
        /// </summary>
        internal void RemoveCardView(CardItemView cardItemView, KanbanColumnView columnView, Point dragChildPoint, bool isDrop)
        {
            columnView.ExpandedView?.RemoveCardView(cardItemView, dragChildPoint, isDrop);
        }

        /// <summary>
        /// Places a card view in a column at the index under the point; a drop also refreshes the column's count.
        /// </summary>
        internal void AddCardView(CardItemView cardItemView, KanbanColumnView columnView, Point dragChildPoint, bool isDrop)
        {
            columnView.ExpandedView?.AddCardView(cardItemView, dragChildPoint, isDrop);
            if (isDrop)
                columnView.ExpandedView?.UpdateColumnItemsCount();
        }

        /// <summary>
        /// Removes the drop placeholders of every column.
        /// </summary>
        internal void RemovePlaceholderView()
        {
            foreach (var view in Children.OfType<KanbanColumnView>())
                view.ExpandedView?.RemovePlaceholderView();
        }

        /// <summary>
        /// Shows or hides the category choice of a column.
        /// </summary>
        internal void UpdateMultiCategoryPlaceholderView(KanbanColumn kanbanColumn, bool isMultiCategory)
        {
            kanbanColumn.ColumnView?.ExpandedView?.UpdateMultiCategoryPlaceholderView(kanbanColumn, isMultiCategory);
        }

        /// <summary>
        /// Puts a card view back at <paramref name="sourceIndex"/> of its source column, taking it out of any other.
        /// </summary>
        internal void ResetCardItemView(CardItemView cardItemView, KanbanColumnView columnView, int sourceIndex)
        {
            foreach (var view in Children.OfType<KanbanColumnView>())
            {
                if (view != columnView)
                    view.ExpandedView?.RemoveCardView(cardItemView, Point.Zero);
            }

            columnView.ExpandedView?.ResetCardItemView(cardItemView, sourceIndex);
        }

        /// <summary>
        /// Refreshes the card count of every column.
        /// </summary>
        internal void ResetCardItemView()
        {
            foreach (var view in Children.OfType<KanbanColumnView>())
                view.ExpandedView?.UpdateColumnItemsCount();
        }

        /// <summary>
        /// Gives every column its width and lays the board out again.
        /// </summary>
        internal void UpdateLayout()
        {
            foreach (var view in Children.OfType<KanbanColumnView>())
                view.WidthRequest = view.ColumnWidth;

            InvalidateMeasure();
        }

        /// <summary>
        /// Removes every column view.
        /// </summary>
        internal void ClearKanbanColumnViews()
        {
            Children.Clear();
        }

        /// <summary>
        /// Releases the column views.
        /// </summary>
        internal void Dispose()
        {
            foreach (var view in Children.OfType<KanbanColumnView>().ToList())
                view.Dispose();

            Children.Clear();
            kanban = null;
        }

        /// <summary>
        /// Flows the columns, headers and cards in the board's direction.
        /// </summary>
        internal void UpdateFlowDirection()
        {
            FlowDirection = KanbanHelper.GetFlowDirection(Kanban);
            foreach (var view in Children.OfType<KanbanColumnView>())
            {
                view.ExpandedView?.UpdateFlowDirection();
                (view.CollapsedView as Internals.CollapsedView)?.UpdateFlowDirection(FlowDirection == FlowDirection.RightToLeft);
            }
        }

        internal void UpdateColumnHeaderHeight()
        {
            foreach (var view in Children.OfType<KanbanColumnView>())
                view.ExpandedView?.UpdateColumnHeaderHeight();
        }

        internal void UpdateColumnHeaderLayout()
        {
            foreach (var view in Children.OfType<KanbanColumnView>())
                view.ExpandedView?.UpdateColumnHeaderLayout();
        }

        internal void InvalidateColumnHeaderViews()
        {
            foreach (var view in Children.OfType<KanbanColumnView>())
                view.ExpandedView?.InvalidateColumnHeaderViews();
        }

        internal void RemoveColumnHeaderTemplateView()
        {
            foreach (var view in Children.OfType<KanbanColumnView>())
                view.ExpandedView?.RemoveColumnHeaderTemplateView();
        }

        internal void UpdateCardItemViews()
        {
            foreach (var view in Children.OfType<KanbanColumnView>())
                view.ExpandedView?.UpdateCardItemViews();
        }

        /// <summary>
        /// Collapses or expands the view of a column and lays the board out again.
        /// </summary>
        internal void UpdateColumnViewState(KanbanColumn column)
        {
            column.ColumnView?.UpdateViewState();
            UpdateLayout();
        }

        /// <summary>
        /// Scrolls the card list of the column under the dragged card when the card nears its top or bottom.
        /// </summary>
        internal void UpdateScrollOnDrag(Rect cardViewRect, Point draggingPoint)
        {
            GetKanbanColumnView(draggingPoint)?.ExpandedView?.UpdateScrollOnDrag(cardViewRect, draggingPoint);
        }

        #endregion
    }
}
