namespace Syncfusion.Maui.Kanban
{
    using System;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;
    using Microsoft.Maui.Layouts;

    /// <summary>
    /// The view of one column: its header and cards while expanded, a narrow strip (CollapsedView) while collapsed.
    /// </summary>
    internal class KanbanColumnView : Layout
    {
        #region Fields

        private readonly WeakReference<SfKanban> kanban;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="KanbanColumnView"/> class.
        /// </summary>
        internal KanbanColumnView(SfKanban kanban, KanbanColumn column)
        {
            this.kanban = new WeakReference<SfKanban>(kanban);
            KanbanColumn = column;
            ExpandedView = new ExpandedColumnView(kanban, column);
            Children.Add(ExpandedView);
            UpdateViewState();
        }

        #endregion

        #region Properties

        /// <summary>Gets the strip shown while the column is collapsed; made on the first collapse.</summary>
        internal View? CollapsedView { get; private set; }

        /// <summary>Gets the header and cards shown while the column is expanded.</summary>
        internal ExpandedColumnView? ExpandedView { get; private set; }

        /// <summary>Gets the column shown.</summary>
        internal KanbanColumn? KanbanColumn { get; private set; }

        /// <summary>Gets the width the column takes on the board: the column width, or the header height when collapsed.</summary>
        internal double ColumnWidth => kanban.TryGetTarget(out var board) ? (KanbanColumn?.IsExpanded == false ? board.MinimumHeaderHeight : board.InternalColumnWidth) : 0;

        #endregion

        #region Internal Methods

        /// <summary>
        /// Adds or removes the view of a card.
        /// </summary>
        internal void UpdateCardItemView(object cardDetails, bool shouldAdd, int cardIndex)
        {
            ExpandedView?.UpdateCardItemView(cardDetails, shouldAdd, cardIndex);
        }

        /// <summary>
        /// Removes every card view and refreshes the count.
        /// </summary>
        internal void ClearKanbanColumnViews()
        {
            ExpandedView?.ItemsView?.ClearCardItemViews();
            ExpandedView?.UpdateColumnItemsCount();
        }

        /// <summary>
        /// Shows the expanded or the collapsed view as the column's IsExpanded says.
        /// </summary>
        internal void UpdateViewState()
        {
            var isExpanded = KanbanColumn?.IsExpanded ?? true;
            if (!isExpanded && CollapsedView == null)
            {
                var collapsedView = new Internals.CollapsedView { BindingContext = KanbanColumn };
                CollapsedView = collapsedView;
                Children.Add(collapsedView);
                collapsedView.UpdateCollapsedColumnBackground();
                collapsedView.UpdateFlowDirection(KanbanHelper.GetFlowDirection(kanban.TryGetTarget(out var board) ? board : null) == FlowDirection.RightToLeft);
            }

            if (ExpandedView != null)
                ExpandedView.IsVisible = isExpanded;

            if (CollapsedView != null)
                CollapsedView.IsVisible = !isExpanded;

            WidthRequest = ColumnWidth;
        }

        /// <summary>
        /// Releases the views.
        /// </summary>
        internal void Dispose()
        {
            ExpandedView?.Dispose();
            CollapsedView?.Handler?.DisconnectHandler();
            Children.Clear();
            ExpandedView = null;
            CollapsedView = null;
            KanbanColumn = null;
        }

        #endregion

        #region Layout

        /// <inheritdoc />
        protected override ILayoutManager CreateLayoutManager() => new ColumnLayoutManager(this);

        /// <summary>
        /// Gives the visible view the whole column.
        /// </summary>
        private sealed class ColumnLayoutManager(KanbanColumnView owner) : ILayoutManager
        {
            public Size Measure(double widthConstraint, double heightConstraint)
            {
                var width = owner.ColumnWidth > 0 ? owner.ColumnWidth : widthConstraint;
                foreach (var child in owner)
                {
                    if (child.Visibility == Visibility.Visible)
                        child.Measure(width, heightConstraint);
                }

                return new Size(width, double.IsFinite(heightConstraint) ? heightConstraint : 0);
            }

            public Size ArrangeChildren(Rect bounds)
            {
                foreach (var child in owner)
                {
                    if (child.Visibility == Visibility.Visible)
                        child.Arrange(bounds);
                }

                return bounds.Size;
            }
        }

        #endregion
    }
}
