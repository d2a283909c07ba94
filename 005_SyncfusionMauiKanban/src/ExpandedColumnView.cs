namespace Syncfusion.Maui.Kanban
{
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;
    using System;
    using System.Collections.Generic;
    using Syncfusion.Maui.Core;

    /// <summary>
    /// Lays out a header above a scrolling card list for one expanded column and forwards drag,
    /// drop and card updates to the list. The kanban and column are held weakly, so this view alone
    /// never keeps them alive.
    /// </summary>
    internal class ExpandedColumnView : SfView
    {
        #region Fields
        /// <summary>
        /// Holds the the kanban view.
        /// </summary>
        WeakReference<IKanbanInfo>? kanbanInfo;

        /// <summary>
        /// Holds the the kanban column.
        /// </summary>
        WeakReference<KanbanColumn>? kanbanColumn;

        /// <summary>
        /// Holds the the header view.
        /// </summary>
        internal ColumnHeaderView? HeaderView;

        /// <summary>
        /// Holds the the items view.
        /// </summary>
        internal ItemScrollView? ItemsView;

        /// <summary>
        /// Holds the the column spacing.
        /// </summary>
        double columnSpacing = 4;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpandedColumnView"/> class.
        /// </summary>
        /// <param name="kanbanInfo">The kanban view instance</param>
        /// <param name="kanbanColumn">The kanban column instance</param>
        public ExpandedColumnView(IKanbanInfo kanbanInfo, KanbanColumn kanbanColumn)
        {
            this.KanbanInfo = kanbanInfo;
            this.KanbanColumn = kanbanColumn;
            this.HeaderView = new ColumnHeaderView(kanbanInfo, kanbanColumn);
            this.ItemsView = new ItemScrollView(kanbanInfo);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the weak reference for <see cref="KanbanInfo"/> class.
        /// </summary>    
        internal IKanbanInfo? KanbanInfo
        {
            // Returns null once the target has been collected or was never set, so every caller
            // must handle a missing kanban.
            get { return (this.kanbanInfo != null && this.kanbanInfo.TryGetTarget(out IKanbanInfo? weakReference)) ? weakReference : null; }
            set
            {
                // Assigning null drops the weak reference entirely, so the getter then returns
                // null without a lookup.
                this.kanbanInfo = value == null ? null : new WeakReference<IKanbanInfo>(value);
            }
        }

        /// <summary>
        /// Gets or sets value indicating the <see cref="KanbanColumn"/>.
        /// </summary>       
        internal KanbanColumn? KanbanColumn
        {
            // Returns null once the column has been collected or was cleared in Dispose.
            get { return (this.kanbanColumn != null && this.kanbanColumn.TryGetTarget(out KanbanColumn? weakReference)) ? weakReference : null; }
            set
            {
                this.kanbanColumn = value == null ? null : new WeakReference<KanbanColumn>(value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Measures the desired size of the content
        /// </summary>
        /// <param name="widthConstraint">Gets or sets the width constraint.</param>
        /// <param name="heightConstraint">Gets or sets the height constraint.</param>
        /// <returns>The size of the view.</returns>
        protected override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // Children are added on the first measure rather than in the constructor.
            // ClearChildItemViews empties Children, so the next measure adds the header and list
            // again.
            if (this.Children.Count == 0)
            {
                this.AddChildViews();
            }

            // ErrorBarSettings height is reserved above the header only when no HeaderTemplate is
            // set. With a template the reserve starts at zero.
            double height = this.KanbanColumn?.ErrorBarSettings?.Height ?? 0;
            double headerViewMeasuredHeight = this.KanbanInfo?.HeaderTemplate != null ? 0 : height;
            // An infinite constraint, as from a scrolling parent, falls back to the minimum
            // request so the returned size stays finite.
            double measuredWidth = double.IsFinite(widthConstraint) ? widthConstraint : this.MinimumWidthRequest;
            double measuredHeight = double.IsFinite(heightConstraint) ? heightConstraint : this.MinimumHeightRequest;
            foreach (var child in this.Children)
            {
                if (child is ColumnHeaderView)
                {
                    // The header's height is added before the list is measured, so the header must
                    // come first in Children. AddChildViews keeps that order.
                    Size headerMeasure = child.Measure(measuredWidth, measuredHeight);
                    headerViewMeasuredHeight += headerMeasure.Height;
                }
                else if (child is ItemScrollView)
                {
                    // The list gets what remains below the header and the spacing. For example, a
                    // height of 600 with a header of 48, a reserve of 0 and spacing of 4 leaves
                    // 548. The result can go negative when the header is taller than the column.
                    child.Measure(measuredWidth, measuredHeight - headerViewMeasuredHeight - this.columnSpacing);
                }
            }

            return new Size(measuredWidth, measuredHeight);
        }

        /// <summary>
        /// Arranges the content for the given bounds.
        /// </summary>
        /// <param name="bounds">The rectangle defining the bounds to arrange the content.</param>
        /// <returns>The rectangle which defines the bounds of the content arrangement.</returns>
        protected override Size ArrangeContent(Rect bounds)
        {
            double height = this.KanbanColumn?.ErrorBarSettings?.Height ?? 0;
            double headerViewMeasuredHeight = this.KanbanInfo?.HeaderTemplate != null ? 0 : height;
            double measuredWidth = double.IsFinite(bounds.Width) ? bounds.Width : this.MinimumWidthRequest;
            double measuredHeight = double.IsFinite(bounds.Height) ? bounds.Height : this.MinimumHeightRequest;
            double measuredX = bounds.Left;
            double measuredY = bounds.Top;
            foreach (var child in this.Children)
            {
                if (child is ColumnHeaderView)
                {
                    Size headerMeasure = child.DesiredSize;
                    // A header with no measured size yet is measured here, so arranging it before
                    // any measure still gives it a height.
                    if (child.DesiredSize.IsZero)
                    {
                        headerMeasure = child.Measure(bounds.Width, bounds.Height);
                    }

                    headerViewMeasuredHeight += headerMeasure.Height;
                    // The header rectangle includes the ErrorBarSettings reserve, so any error bar
                    // is drawn inside the header's frame.
                    child.Arrange(new Rect(measuredX, measuredY, measuredWidth, headerViewMeasuredHeight));
                }
                else if (child is ItemScrollView)
                {
                    // Uses the same sum as MeasureContent, so the list's arranged frame matches
                    // the height it was measured with.
                    child.Arrange(new Rect(measuredX, measuredY + headerViewMeasuredHeight + this.columnSpacing, measuredWidth, measuredHeight - headerViewMeasuredHeight - this.columnSpacing));
                }
            }

            return new Size(measuredWidth, measuredHeight);
        }

        /// <summary>
        ///  Gets the column items.
        /// </summary>
        /// <returns>The items of the column.</returns>
        internal System.Collections.Generic.List<object>? GetColumnItems()
        {
            return this.ItemsView?.GetColumnItems();
        }

        /// <summary>
        /// Updates the scrollY on drag.
        /// </summary>
        /// <param name="cardViewRect"> Gets the card view bounds .</param>
        /// <param name="draggingPoint">Gets the dragging point.</param>
        internal void UpdateScrollOnDrag(Rect cardViewRect, Point draggingPoint)
        {
            // The point is moved into the list's coordinates by subtracting the header height.
            // With no header, nothing is subtracted.
            draggingPoint.Y -= this.HeaderView?.Height ?? 0d;

            // Point.Zero is taken as having no drag position, so no scroll happens. A real point
            // that shifts onto (0,0) after the header offset is also skipped.
            if (this.ItemsView == null || draggingPoint == Point.Zero)
            {
                return;
            }

            var horizontalScroll = this.ItemsView.ScrollX;
            var verticalScroll = this.ItemsView.ScrollY;
            var scrolViewHeight = this.ItemsView.Frame.Height;
            // The edge zone is a third of the dragged card's height. A 90‑high card scrolls when
            // the point is within 30 of the top or bottom.
            var ratio = cardViewRect.Height / 3;

            if (draggingPoint.Y <= ratio)
            {
                // Each call moves by a fixed 10 units without animation. The task is not awaited,
                // so repeated drag events build up the scroll. Going above zero is left to
                // ScrollToAsync.
                this.ItemsView.ScrollToAsync(horizontalScroll, verticalScroll - 10, false);
            }
            else if (draggingPoint.Y + ratio > scrolViewHeight)
            {
                this.ItemsView.ScrollToAsync(horizontalScroll, verticalScroll + 10, false);
            }
        }

        /// <summary>
        /// Gets the actual child position.
        /// </summary>
        /// <param name="e">Gets the drag event.</param>
        /// <returns>The position of the child.</returns>
        internal Point? GetActualChildPosition(DragEventArgs e)
        {
            return this.ItemsView?.GetActualChildPosition(e);
        }

        /// <summary>
        /// Gets the actual child position.
        /// </summary>
        /// <param name="e">Gets the drag start event.</param>
        /// <returns>The position of the child.</returns>
        internal Point? GetActualChildPosition(DragStartingEventArgs e)
        {
            return this.ItemsView?.GetActualChildPosition(e);
        }

        /// <summary>
        /// Gets the card index of the tapped item.
        /// </summary>
        /// <param name="cardDetails">Gets the card details of the tapped item.</param>
        /// <returns>The tapped card index.</returns>
        internal int GetTappedCardIndex(object cardDetails)
        {
            // Returns -1 when there is no list, the same as a card that is not found.
            return this.ItemsView?.GetTappedCardIndex(cardDetails) ?? -1;
        }

        /// <summary>
        /// Removes the card view on drag.
        /// </summary>
        /// <param name="cardItemView">Gets the dragged card item view.</param>
        /// <param name="dragChildPoint">Gets the drag point of the dragged card item view.</param>
        /// <param name="isDrop">Gets whether the drop action is completed.</param>
        internal void RemoveCardView(CardItemView cardItemView, Point dragChildPoint, bool isDrop = false)
        {
            this.ItemsView?.RemoveCardView(cardItemView, dragChildPoint, isDrop);
        }

        /// <summary>
        /// Removes the dragged card view on drag.
        /// </summary>
        /// <param name="cardItemView">Gets the dragged card item view.</param>
        internal void RemoveDraggedCardView(CardItemView cardItemView)
        {
            this.ItemsView?.RemoveDraggedCardView(cardItemView);
        }

        /// <summary>
        /// Removes the placeholder view of the cards.
        /// </summary>
        internal void RemovePlaceholderView()
        {
            this.ItemsView?.RemovePlaceholderView();
        }

        /// <summary>
        /// Adds a card view on drag and drop.
        /// </summary>
        /// <param name="cardItemView">Gets the card item view.</param>
        /// <param name="dragChildPoint">Gets the drag point.</param>
        /// <param name="isDrop">Gets whether the drop action is completed.</param>
        internal void AddCardView(CardItemView cardItemView, Point dragChildPoint, bool isDrop)
        {
            this.ItemsView?.AddCardView(cardItemView, dragChildPoint, isDrop);
        }

        /// <summary>
        /// Updates the multi category placeholder view.
        /// </summary>
        /// <param name="column">Gets the target KanbanColumn.</param>
        /// <param name="isMultiCategory">Gets whether the card is multi category mode or not.</param>
        internal void UpdateMultiCategoryPlaceholderView(KanbanColumn column, bool isMultiCategory)
        {
            this.ItemsView?.UpdateMultiCategoryPlaceholderView(column, isMultiCategory);
        }

        /// <summary>
        /// Resets the card view to source index.
        /// </summary>
        /// <param name="cardItemView">Gets the target card item view instance.</param>
        /// <param name="sourceIndex">Gets the target index.</param>
        internal void ResetCardItemView(CardItemView cardItemView, int sourceIndex)
        {
            this.ItemsView?.ResetCardItemView(cardItemView, sourceIndex);
            // The header count and empty-column text are refreshed after the reset, so they follow
            // the list's new view count.
            this.UpdateColumnItemsCount();
        }

        /// <summary>
        /// Updates the column item count in the header based on the items count.
        /// </summary>
        internal void UpdateColumnItemsCount()
        {
            // The count comes from the card views in the list, not from the data source.
            var count = this.ItemsView?.GetItemViewsCount() ?? 0;
            this.HeaderView?.UpdateColumnItemsCount(count);
            this.ItemsView?.UpdateNoCardsCountText(count);
        }

        /// <summary>
        /// Resets the card view for drag operation.
        /// </summary>
        /// <param name="dragCardView">Gets the target card item view instance.</param>
        /// <param name="isAddCard">Gets whether to add or remove the card view.</param>
        internal void ResetCardItemView(CardItemView dragCardView, bool isAddCard)
        {
            this.ItemsView?.ResetCardItemView(dragCardView, isAddCard);
        }

        /// <summary>
        /// Updates the card view for add-remove card operations.
        /// </summary>
        /// <param name="cardDetails">Gets the card data.</param>
        /// <param name="shouldAdd">Gets whether to add or remove the given card item view.</param>
        /// <param name="cardIndex">Gets the index to add the cared view at.</param>
        internal void UpdateCardItemView(object cardDetails, bool shouldAdd, int cardIndex = -1)
        {
            this.ItemsView?.UpdateCardItemView(cardDetails, shouldAdd, cardIndex);
            // The count is refreshed after every add or remove, so header and empty text stay in
            // step with the views.
            this.UpdateColumnItemsCount();
        }

        /// <summary>
        /// Clear the card item views on data reset from binding source.
        /// </summary>
        internal void ClearChildItemViews()
        {
            // Returns early when no children were added yet, so the count is not refreshed for a
            // column that was never measured.
            if (this.ItemsView == null || this.Children == null || this.Children.Count == 0)
            {
                return;
            }

            this.ItemsView.ClearCardItemViews();
            // Removing the children makes the next MeasureContent call AddChildViews again,
            // reusing the same header and list instances.
            this.Children.Clear();
            this.UpdateColumnItemsCount();
        }

        /// <summary>
        /// Invalidates the column header drawable views 
        /// </summary>
        internal void InvalidateColumnHeaderViews()
        {
            if (this.Children == null || this.Children.Count == 0)
            {
                return;
            }

            foreach (var child in this.Children)
            {
                if (child is ColumnHeaderView headerView)
                {
                    headerView.InvalidateDrawableView();
                }
            }
        }

        /// <summary>
        /// Update the column header drawable height
        /// </summary>
        internal void UpdateColumnHeaderHeight()
        {
            if (this.Children == null || this.Children.Count == 0)
            {
                return;
            }

            foreach (var child in this.Children)
            {
                if (child is ColumnHeaderView headerView)
                {
                    headerView.UpdateColumnHeaderHeight();
                }
            }
        }

        /// <summary>
        /// Update the column header layout for the drawable view
        /// </summary>
        internal void UpdateColumnHeaderLayout()
        {
            if (this.Children == null || this.Children.Count == 0)
            {
                return;
            }

            foreach (var child in this.Children)
            {
                if (child is ColumnHeaderView headerView)
                {
                    headerView.UpdateColumnHeaderLayout();
                }
            }
        }

        /// <summary>
        /// Updates the card item views.
        /// </summary>
        internal void UpdateCardItemViews()
        {
            if (this.Children == null || this.Children.Count == 0)
            {
                return;
            }

            foreach (var child in this.Children)
            {
                if (child is ItemScrollView itemView)
                {
                    itemView.UpdateCardItemViews();
                }
            }
        }

        /// <summary>
        /// Removes the header template view.
        /// </summary>
        internal void RemoveColumnHeaderTemplateView()
        {
            if (this.Children == null || this.Children.Count == 0)
            {
                return;
            }

            foreach (var child in this.Children)
            {
                if (child is ColumnHeaderView headerView)
                {
                    headerView.RemoveColumnHeaderTemplateView();
                }
            }
        }

        /// <summary>
        /// Updates the column background.
        /// </summary>
        internal void UpdateColumnBackground()
        {
            if (this.ItemsView == null)
            {
                return;
            }

            // A column background overrides the theme. Without one, the local value is cleared and
            // the list binds to the themed resource key again.
            if (this.KanbanColumn?.Background != null)
            {
                this.ItemsView.Background = this.KanbanColumn.Background;
                // Header views are invalidated in both branches so their drawn look is redrawn to
                // match the list's new background.
                this.InvalidateColumnHeaderViews();
            }
            else
            {
                this.ItemsView.ClearValue(Microsoft.Maui.Controls.VisualElement.BackgroundProperty);
                this.ItemsView.SetDynamicResource(Microsoft.Maui.Controls.VisualElement.BackgroundProperty, "SfKanbanColumnBackgroundColor");
                this.InvalidateColumnHeaderViews();
            }
        }

        /// <summary>
        /// Updates the no card template view.
        /// </summary>
        internal void UpdateNoCardTemplateView()
        {
            if (this.ItemsView == null || this.KanbanColumn == null)
            {
                return;
            }

            this.ItemsView.UpdateNoCardTemplateView(this.KanbanColumn?.NoCardTemplate, this.KanbanColumn);

            this.UpdateColumnItemsCount();
        }

        /// <summary>
        /// Updates the flow direction.
        /// </summary>
        internal void UpdateFlowDirection()
        {
            if (this.Children == null || this.Children.Count == 0)
            {
                return;
            }

            foreach (var child in this.Children)
            {
                if (child is ColumnHeaderView headerView)
                {
                    headerView.UpdateFlowDirection();
                }

                if (child is ItemScrollView itemView)
                {
                    itemView.UpdateFlowDirection();
                }
            }
        }

        /// <summary>
        /// Disposes the static variables and event instances.
        /// </summary>
        internal void Dispose()
        {
            // The list is disposed and its cards cleared before it is detached and its handler
            // disconnected. The field is then set to null, so later calls that go through
            // ItemsView do nothing.
            if (this.ItemsView != null)
            {
                this.ItemsView.Dispose();
                this.ItemsView.ClearCardItemViews();
                this.Children.Remove(this.ItemsView);
                this.ItemsView.Handler?.DisconnectHandler();
                this.ItemsView = null;
            }

            if (this.HeaderView != null)
            {
                this.HeaderView.Dispose();
                this.Children.Remove(this.HeaderView);
                this.HeaderView.Handler?.DisconnectHandler();
                this.HeaderView = null;
            }

            if (this.KanbanColumn != null)
            {
                // The column is disposed here as well, so a column must not be used again after
                // its view is disposed.
                this.KanbanColumn.Dispose();
                this.KanbanColumn = null;
            }

            if (this.KanbanInfo != null)
            {
                // Only the weak reference is dropped. The kanban itself is not disposed.
                this.KanbanInfo = null;
            }
        }

        /// <summary>
        /// Adds a children views to the view
        /// </summary>
        private void AddChildViews()
        {
            // Adding the header before the list sets the order that measure and arrange depend on.
            if (this.HeaderView != null)
            {
                this.Children.Add(this.HeaderView);
            }

            if (this.ItemsView != null)
            {
                this.Children.Add(this.ItemsView);
            }
        }
        #endregion
    }
}
