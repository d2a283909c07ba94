using System.ComponentModel;
using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.Kanban.Internals
{
    /// <summary>
    /// Represents a view that displays a collapsed state of a card column within the Kanban board.
    /// </summary>
    /// <remarks>This view is typically used to provide a visually condensed representation of a column, such
    /// as when space is limited or to toggle expansion and collapse functionality. It is intended for scenarios where
    /// users need to preserve board context without displaying all detailed content.</remarks>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Browsable(false)]
    public partial class CollapsedView : ContentView
    {
        ///  <summary>
        /// Initializes a new instance of the CollapsedView class.
        ///  </summary>
        public CollapsedView()
        {
            InitializeComponent();
            InitializeTheme();
        }

        ///  <inheritdoc/>
        protected override void OnHandlerChanged()
        {
            base.OnHandlerChanged();
        }

        #region Methods
        /// <summary>
        /// Initializes the theme resources for the view.
        /// </summary>
        /// <remarks>This method configures dynamic theme resources for the view, enabling it to respond to
        /// theme changes at runtime. It is called during view initialization to ensure
        /// consistent visual appearance.</remarks>
        private void InitializeTheme()
        {
            // Dynamic resources let the colors follow theme changes at runtime;
            // UpdateCollapsedColumnBackground later replaces this background.
            border.SetDynamicResource(BackgroundProperty, "SfKanbanHeaderCollapsedBackgroundColor");
            this.expanderIcon.SetDynamicResource(Label.TextColorProperty, "SfKanbanHeaderTitleTextColor");
            title.SetDynamicResource(Label.TextColorProperty, "SfKanbanHeaderTitleTextColor");
            this.itemsCountText.SetDynamicResource(Label.TextColorProperty, "SfKanbanHeaderInfoTextColor");
        }

        /// <summary>
        /// Handles the Tapped event for the UI element, updating its expanded state.
        /// </summary>
        /// <remarks>This method sets the associated card column's expanded state to true and updates
        /// related view elements if the parent view is a KanbanColumnView. It should be used as an event handler for tap
        /// gestures on the element.</remarks>
        /// <param name="sender">The source of the event, typically the UI element that was tapped. Can be null if triggered
        /// programmatically.</param>
        /// <param name="e">A TappedEventArgs object containing data related to the tap interaction.</param>
        private void OnTapped(object sender, TappedEventArgs e)
        {         
            if(BindingContext is KanbanColumn column)
            {
                // Setting IsExpanded is what expands the column; the view itself only reacts to
                // the column's state.
                column.IsExpanded = true;
                var columnView = Parent as KanbanColumnView;
                if (columnView is not null && columnView.ExpandedView is not null && columnView.CollapsedView is not null)
                {
                    // Reassigning the same column rebinds the collapsed view so its bindings pick
                    // up the new state.
                    columnView.CollapsedView.BindingContext = column;
                }
            }
        }

        /// <summary>
        /// Updates the background color of the collapsed column based on the associated column's background color.
        /// </summary>
        /// <remarks>This method checks if the collapsed column's binding target provides a non-null
        /// background brush. If available, it applies the brush to visually represent the collapsed column. Otherwise, it
        /// resets the background to the default theme color.</remarks>
        internal void UpdateCollapsedColumnBackground()
        {
            // A column with its own Background brush overrides the theme; otherwise the border
            // falls back to the column theme color, so a collapsed strip matches its expanded
            // column.
            if (this.BindingContext is KanbanColumn column && column.Background is { } background)
            {
                this.border.Background = background;
            }
            else
            {
                // ClearValue drops any brush set by an earlier call first, so the dynamic resource
                // below takes effect again when the column's Background is later set to null.
                this.border.ClearValue(VisualElement.BackgroundProperty);
                this.border.SetDynamicResource(VisualElement.BackgroundProperty, "SfKanbanColumnBackgroundColor");
            }
        }

        /// <summary>
        /// Adjusts the visual flow direction of the expander icon based on the specified reading order.
        /// </summary>
        /// <remarks>Use this method to ensure the expander icon reflects the current reading direction,
        /// which is important for supporting right-to-left (RTL) languages.</remarks>
        /// <param name="isRtl">true to set the flow direction to right-to-left (RTL); false to set it to left-to-right (LTR).</param>
        internal void UpdateFlowDirection(bool isRtl)
        {
            // These named elements are only null before InitializeComponent has run, so early flow
            // direction updates are skipped.
            if (expanderIcon == null || stackLayoutExt == null)
                return;

            // Mirroring the icon horizontally makes the expand glyph point the other way in
            // right-to-left layout without needing a second glyph.
            expanderIcon.ScaleX = isRtl ? -1 : 1;
            // Turning the rotated labels a further 180 degrees keeps the title and count reading
            // in the opposite direction under right-to-left layout, matching the mirrored strip.
            stackLayoutExt.Rotation = isRtl ? 180 : 0;
        }
        #endregion
    }
}
