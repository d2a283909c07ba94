namespace Syncfusion.Maui.Kanban
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Syncfusion.Maui.Graphics.Internals;
    using Syncfusion.Maui.Core;
    using Syncfusion.Maui.Core.Internals;

    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Internals;
    using Microsoft.Maui.Controls.Shapes;
    using Microsoft.Maui.Graphics;
    using Point = Microsoft.Maui.Graphics.Point;
    using Size = Microsoft.Maui.Graphics.Size;

    /// <summary>
    /// Draws the header of one board column. With no header template, everything is painted in
    /// OnDraw. With a template, the template view is hosted as a child, and OnDraw paints only the
    /// error bar strip under it.
    /// </summary>
    class ColumnHeaderView : SfView, ITapGestureListener
    {
        #region Constructor
        /// <summary>
        /// The column height limits are applied right away, so the first measure already respects
        /// the board's minimum and maximum header heights.
        /// </summary>
        public ColumnHeaderView(IKanbanInfo kanbanInfo, KanbanColumn kanbanColumn)
        {
            this.KanbanInfo = kanbanInfo;
            this.ActualColumn = kanbanColumn;
            this.AddGestureListener(this);
            // Drawing below the content keeps the error bar and background under any hosted
            // template view.
            this.DrawingOrder = DrawingOrder.BelowContent;
            this.UpdateColumnHeaderHeight();
        }

        #endregion

        #region Fields

        Rect? expandIconRect;

        View? headerTemplateView;

        #endregion

        /// <summary>
        /// Both references are held weakly, so this view never keeps the board or its column alive
        /// on its own. Every access goes through the getter, which returns null once the target has
        /// been collected, so each use must null-check again.
        /// </summary>
        WeakReference<IKanbanInfo>? kanbanInfo;

        internal IKanbanInfo? KanbanInfo
        {
            get
            {
                IKanbanInfo? kanban;
                return kanbanInfo is not null && kanbanInfo.TryGetTarget(out kanban) ? kanban : null;
            }
            set => kanbanInfo = value is null ? null : new WeakReference<IKanbanInfo>(value);
        }

        WeakReference<KanbanColumn>? actualColumn;

        internal KanbanColumn? ActualColumn
        {
            get
            {
                KanbanColumn? column;
                return actualColumn is not null && actualColumn.TryGetTarget(out column) ? column : null;
            }
            set => actualColumn = value is null ? null : new WeakReference<KanbanColumn>(value);
        }

        void ITapGestureListener.OnTap(TapEventArgs e)
        {
            Point point = e.TapPoint;

            // A tap only counts inside the arrow's hit rectangle from the last draw. Before the
            // first draw, or when a header template is used, expandIconRect stays null and every
            // tap is ignored.
            if (KanbanInfo == null || ActualColumn == null || expandIconRect == null || !expandIconRect.Value.Contains(point))
            {
                return;
            }

            // Collapsing is one-way here. This header has no tap path that sets IsExpanded back to
            // true.
            ActualColumn.IsExpanded = false;

            // The collapsed view is found two levels up the visual tree. If the view is hosted any
            // other way, the column still collapses but the collapsed view is not bound.
            if (this.Parent.Parent is KanbanColumnView view && view.CollapsedView != null)
            {
                view.CollapsedView.BindingContext = ActualColumn;
                (view.CollapsedView as VisualElement)!.WidthRequest = KanbanInfo.MinimumHeaderHeight;
            }
        }

        # region Internal Method

        /// <summary>
        /// Redraws only when the count actually changes. A repeated count, or a column that has
        /// been collected, costs nothing.
        /// </summary>
        internal void UpdateColumnItemsCount(int itemsCount)
        {
            if (ActualColumn == null || ActualColumn.ItemsCount == itemsCount)
            {
                return;
            }

            ActualColumn.ItemsCount = itemsCount;
            this.InvalidateDrawable();
        }

        /// <summary>
        /// Invalidate the column header info. 
        /// </summary>
        internal void InvalidateDrawableView()
        {
            this.InvalidateDrawable();
        }

        /// <summary>
        /// Update the column header height on height changed.
        /// </summary>
        internal void UpdateColumnHeaderHeight()
        {
            if (KanbanInfo == null)
            {
                return;
            }

            // These limits come from the board, so this must be called again whenever the board's
            // header heights change.
            this.MinimumHeightRequest = KanbanInfo.MinimumHeaderHeight;
            this.MaximumHeightRequest = KanbanInfo.MaximumHeaderHeight;
        }

        /// <summary>
        /// Update the column header view layout.
        /// </summary>
        internal void UpdateColumnHeaderLayout()
        {
            this.InvalidateDrawable();
            // Both calls are needed. The drawable repaints the painted header, and the measure
            // pass re-sizes a hosted template view.
            this.InvalidateMeasure();
        }

        /// <summary>
        /// Update the flow direction of the column header view.
        /// </summary>
        internal void UpdateFlowDirection()
        {
            // Without a template view there is nothing to flip, but the painted header still reads
            // IsRTL on the next draw, so the layout is still invalidated.
            if (KanbanInfo == null || headerTemplateView == null)
            {
                this.UpdateColumnHeaderLayout();
                return;
            }

            this.headerTemplateView.FlowDirection = KanbanHelper.GetFlowDirection(KanbanInfo);
            this.UpdateColumnHeaderLayout();
        }

        /// <summary>
        /// Remove the column header - header template view.
        /// </summary>
        internal void RemoveColumnHeaderTemplateView()
        {
            // Returns silently if the template view was never created or is no longer a child, so
            // calling this twice is harmless.
            if (headerTemplateView == null || !this.Contains(headerTemplateView))
            {
                return;
            }

            this.Remove(headerTemplateView);

            // The platform handler is disconnected only after removal, and only when a native view
            // exists, so a view that was never realised is not touched.
            if (headerTemplateView.Handler is not null && headerTemplateView.Handler.PlatformView is not null)
            {
                headerTemplateView.Handler.DisconnectHandler();
            }

            headerTemplateView = null;
        }

        /// <summary>
        /// Dispose the column header view.
        /// </summary>
        internal void Dispose()
        {
            // Dispose also disposes the column this header points to, so the column cannot be
            // reused after its header is disposed.
            this.RemoveGestureListener(this);
            if (ActualColumn != null)
            {
                ActualColumn.Dispose();
                ActualColumn = null;
            }

            if (KanbanInfo != null)
            {
                KanbanInfo = null;
            }
        }

        #endregion

        #region Override Methods (Content)

        /// <inheritdoc/>
        protected override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // With no template, the header has no children to size, and an empty size is returned.
            // Its height then comes from the minimum and maximum height requests alone.
            if (KanbanInfo?.HeaderTemplate is null)
            {
                return new Size();
            }

            // The template view is created lazily on the first measure. After that, the existing
            // child is reused rather than rebuilt.
            if (Children.Count == 0)
            {
                this.InitializeHeaderTemplateView();
            }

            // The width is always the board's column width, whatever the child asks for. Children
            // heights are stacked, and the error bar height is added below them.
            var width = KanbanInfo.InternalColumnWidth;
            var height = 0d;

            foreach (var child in Children)
            {
                var desiredSize = child.Measure(widthConstraint, heightConstraint);
                height += desiredSize.Height;
            }

            // Example: a 48-high template with a 4-high error bar measures 52 high, so the bar
            // gets its own strip under the template.
            height += ActualColumn?.ErrorBarSettings?.Height ?? 0;
            return new Size(width, height);
        }

        /// <inheritdoc/>
        protected override Size ArrangeContent(Rect bounds)
        {
            if (KanbanInfo?.HeaderTemplate is null || Children.Count == 0)
            {
                return bounds.Size;
            }

            var errorBarHeight = ActualColumn?.ErrorBarSettings?.Height ?? 0;
            foreach (var child in Children)
            {
                // Each child is kept out of the bottom strip that the error bar paints. With
                // bounds 60 high and a bar 4 high, the child gets 56.
                child.Arrange(new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height - errorBarHeight));
            }
            return new Size(bounds.Width, bounds.Height);
        }

        #endregion
        #region Override Methods

        /// <summary>
        /// Responsible for drawing the column header info.
        /// </summary>
        /// <param name="canvas">Canvas.</param>
        /// <param name="dirtyRect">dirtyRect.</param>
        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {

            // In template mode, only the clip and the error bar are painted here. The template
            // itself draws the title, count and limits, and no arrow or tap target is produced.
            if (ActualColumn == null || KanbanInfo == null || KanbanInfo.HeaderTemplate != null)
            {
                UpdateHeaderClip();
                DrawErrorBarView(canvas, dirtyRect);
                return;
            }

            // Handle RTL layout if specified in KanbanInfo
            var isRTL = KanbanInfo.IsRTL;

            if (isRTL)
            {
                DrawHeaderViewForRTL(canvas, dirtyRect, isRTL);
                return;
            }

            // LTR Layout Implementation
            var headerStyle = new KanbanHeaderStyle();
            const float padding = 12f;
            const float spacing = 4f;
            const float fontSize = 14f;
            // Example: a 200-wide header leaves 176 for content between the 12 paddings on each
            // side.
            var availableWidth = dirtyRect.Width - (2 * padding);
            var currentX = padding;

            // Text is centred in the area above the error bar. With a height of 52 and a bar of 4,
            // centerY is 24.
            var centerY = ActualColumn.ErrorBarSettings != null
                ? (dirtyRect.Height - (float)(ActualColumn.ErrorBarSettings.Height)) / 2
                : (dirtyRect.Height / 2);

            // The title may take at most 40% of the content width, for example 70.4 of 176, so the
            // count and the limits keep room.
            var maxTitleWidth = availableWidth * 0.40f;
            var minItemsWidth = availableWidth * 0.25f;
            var minMinMaxWidth = availableWidth * 0.25f;
            const float minRequiredSpace = 40f;

            var headerBackground = ActualColumn.Background;

            if (headerBackground != null)
            {
                headerStyle.HeaderBackground = headerBackground;
            }

            DrawHeaderView(canvas, dirtyRect, headerStyle);

            // Draw title
            KanbanTextStyle titleTextStyle = new KanbanTextStyle
            {
                TextColor = headerStyle.TitleTextColor,
                FontAttributes = FontAttributes.Bold
            };

            // Below 40 of usable width only an ellipsis and the error bar are drawn. No arrow is
            // drawn, so the previous hit rectangle stays in place.
            if (availableWidth < minRequiredSpace)
            {
                DrawTruncatedText(canvas, availableWidth, currentX, centerY, fontSize, titleTextStyle);
                DrawErrorBarView(canvas, dirtyRect);
                return;
            }

            // The order matters. The title and the count each advance currentX, and the limits are
            // then placed against what is left.
            DrawTitleText(canvas, ref currentX, centerY, maxTitleWidth, spacing, fontSize, titleTextStyle);
            DrawItemsCountText(canvas, ref currentX, centerY, availableWidth, minRequiredSpace, spacing, fontSize, headerStyle, titleTextStyle);

            // The 20 held back leaves room for the arrow at the right edge. The limits are drawn
            // only when all of their text fits, never in part.
            var remainingSpace = availableWidth - currentX - 20;
            var totalMinMaxRequired = this.GetMinMaxRequiredWidth(fontSize, spacing);
            if (remainingSpace >= totalMinMaxRequired)
            {
                this.DrawMinMaxText(canvas, dirtyRect, currentX, centerY, padding, spacing, fontSize, headerStyle, titleTextStyle);
            }

            DrawExpanderIcon(canvas, dirtyRect, centerY, padding, spacing, headerStyle);
            DrawErrorBarView(canvas, dirtyRect);
        }

        /// <summary>
        /// Initializes the header template view.
        /// </summary>
        private void InitializeHeaderTemplateView()
        {
            if (KanbanInfo?.HeaderTemplate is null)
            {
                return;
            }

            var isRTL = KanbanInfo.IsRTL;
            DataTemplate headerTemplate = KanbanInfo.HeaderTemplate;
            if (headerTemplate is DataTemplateSelector selector)
            {
                headerTemplate = selector.SelectTemplate(ActualColumn, this);
            }
            headerTemplateView = KanbanHelper.CreateTemplateView(headerTemplate, ActualColumn, isRTL);
            headerTemplateView.MinimumHeightRequest = KanbanInfo.MinimumHeaderHeight;
            headerTemplateView.MaximumHeightRequest = KanbanInfo.MaximumHeaderHeight;
            this.Children.Add(headerTemplateView);
        }

        /// <summary>
        /// Draws the background of the column header.
        /// </summary>
        /// <param name="canvas">The canvas used to draw.</param>
        /// <param name="dirtyRect">The region that needs to be redrawn.</param>
        /// <param name="kanbanHeaderStyle">The style settings for the header.</param>
        private void DrawHeaderView(ICanvas canvas, RectF dirtyRect, KanbanHeaderStyle kanbanHeaderStyle)
        {
            canvas.FillColor = KanbanHelper.BrushToColorConverter(kanbanHeaderStyle.HeaderBackground);
            canvas.FillRectangle(dirtyRect);
        }

        /// <summary>
        /// Draws the title text.
        /// </summary>
        /// <param name="canvas">The canvas used to draw.</param>
        /// <param name="currentX">current starting point.</param>
        /// <param name="centerY">center of Y axis.</param>
        /// <param name="maxTitleWidth">maximum title width.</param>
        /// <param name="spacing">spacing</param>
        /// <param name="fontSize">font size</param>
        /// <param name="titleTextStyle">text style</param>
        private void DrawTitleText(ICanvas canvas, ref float currentX, float centerY, float maxTitleWidth, float spacing, float fontSize, 
            KanbanTextStyle titleTextStyle, float actualWidth = 0, bool isRTL = false)
        {
            if (ActualColumn == null)
            {
                return;
            }

            var title = ActualColumn.Title;
            // The width is measured without bold for the truncation test, while the final text is
            // drawn bold. A title that just fits may therefore draw slightly wider than
            // maxTitleWidth.
            var titleOriginalWidth = (float)StringExtensions.Measure(title, fontSize, FontAttributes.None).Width;

            title = KanbanHelper.TruncateText(title, titleOriginalWidth, maxTitleWidth);

            var titleSize = title.Measure(fontSize, FontAttributes.Bold);
            var titleHeight = (float)titleSize.Height;
            var titleWidth = (float)titleSize.Width;

            // Calculate position based on RTL mode
            var titleX = isRTL ? (actualWidth - titleWidth) : currentX;
            var titleY = centerY - titleHeight / 2;
            var titleRect = new Rect(titleX, titleY, titleWidth, titleHeight);

            titleSize.Height += 2;
            var horizontalAlignment = isRTL ? HorizontalAlignment.Right : HorizontalAlignment.Center;

            canvas.DrawText(title, titleRect, horizontalAlignment, VerticalAlignment.Center, titleTextStyle);
            // Always advances by the drawn width plus spacing, so the next element starts after
            // the title.
            currentX += titleWidth + spacing;
        }

        /// <summary>
        /// Draws the items count text.
        /// </summary>
        /// <param name="canvas">The canvas used to draw.</param>
        /// <param name="currentX">current starting point.</param>
        /// <param name="centerY">center of Y axis.</param>
        /// <param name="availableWidth">available width</param>
        /// <param name="minRequiredSpace">minimum required space</param>
        /// <param name="spacing">spacing</param>
        /// <param name="fontSize">font size</param>
        /// <param name="kanbanHeaderStyle">kanban header style</param>
        private void DrawItemsCountText(ICanvas canvas, ref float currentX, float centerY, float availableWidth, float minRequiredSpace, float spacing, float fontSize, KanbanHeaderStyle kanbanHeaderStyle, KanbanTextStyle titleTextStyle)
        {
            if (ActualColumn == null)
            {
                return;
            }

            var itemsText = $"{ActualColumn.ItemsCount} {SfKanbanResources.GetLocalizedString("Items")}";
            var itemsTextOriginalWidth = (float)StringExtensions.Measure(itemsText, fontSize).Width;

            // The count is first shortened to the space left. It is drawn only if it still ends 40
            // before the edge of the content area.
            itemsText = KanbanHelper.TruncateText(itemsText, itemsTextOriginalWidth, availableWidth - currentX);

            var itemsSize = itemsText.Measure(fontSize);
            if (currentX + itemsSize.Width < availableWidth - minRequiredSpace)
            {
                var separatorText = "-";
                // This changes the caller's title style in place. Anything drawn with that style
                // afterwards, such as the limit separator, is no longer bold.
                titleTextStyle.FontAttributes = FontAttributes.None;
                var separatorSize = separatorText.Measure(fontSize);
                var separatorRect = new Rect(currentX, centerY - separatorSize.Height / 2, separatorSize.Width, separatorSize.Height);

                // The separator is drawn only if it fits together with the count. The count can
                // still appear without it.
                if (currentX + separatorSize.Width + itemsSize.Width < availableWidth - minRequiredSpace)
                {
                    canvas.DrawText(separatorText, separatorRect, HorizontalAlignment.Left, VerticalAlignment.Center, titleTextStyle);
                    currentX += (float)separatorSize.Width + spacing;
                }

                // The count uses the info colour, which is separate from the title colour.
                KanbanTextStyle textStyle = new KanbanTextStyle { TextColor = kanbanHeaderStyle.InfoTextColor };
                separatorRect = new Rect(currentX, centerY - (float)itemsSize.Height / 2, itemsSize.Width, (float)itemsSize.Height);
                canvas.DrawText(itemsText, separatorRect, HorizontalAlignment.Left, VerticalAlignment.Center, textStyle);
                currentX += (float)itemsSize.Width + spacing;
            }
        }

        /// <summary>
        /// Draws the items count text for RTL layout.
        /// </summary>
        /// <param name="canvas">The canvas used to draw.</param>
        /// <param name="currentX">current starting point.</param>
        /// <param name="centerY">center of Y axis.</param>
        /// <param name="availableWidth">available width</param>
        /// <param name="actualWidth">actual width</param>
        /// <param name="minRequiredSpace">minimum required space</param>
        /// <param name="spacing">spacing</param>
        /// <param name="fontSize">font size</param>
        /// <param name="kanbanHeaderStyle">kanban header style</param>
        /// <param name="titleTextStyle">title text style</param>
        private void DrawItemsCountTextForRTL(ICanvas canvas, ref float currentX, float centerY, float availableWidth, float actualWidth,
                                              float minRequiredSpace, float spacing, float fontSize, KanbanHeaderStyle kanbanHeaderStyle,
                                              KanbanTextStyle titleTextStyle)
        {
            if (ActualColumn == null)
            {
                return;
            }

            // Setup elements with their measurements
            var itemsText = $"{ActualColumn.ItemsCount} {SfKanbanResources.GetLocalizedString("Items")}";
            var itemsSize = itemsText.Measure(fontSize);
            var itemsWidth = (float)itemsSize.Width;

            var separatorText = "-";
            var separatorSize = separatorText.Measure(fontSize);
            var separatorWidth = (float)separatorSize.Width;
            var separatorHeight = (float)separatorSize.Height;

            // Check if we have enough space for both and proceed with RTL layout
            var remainingSpace = availableWidth - currentX - minRequiredSpace;
            if (remainingSpace >= itemsWidth)
            {
                var alignment = HorizontalAlignment.Right;

                // If we have space for separator too, draw it
                if (remainingSpace >= separatorWidth + spacing + itemsWidth)
                {
                    titleTextStyle.FontAttributes = FontAttributes.None;
                    // X positions are mirrored from the right edge, so each element sits just left
                    // of the previous one.
                    var separatorX = actualWidth - currentX - separatorWidth;
                    var separatorRect = new Rect((float)separatorX, centerY - (float)separatorSize.Height / 2, separatorWidth, separatorHeight);

                    canvas.DrawText(separatorText, separatorRect, alignment, VerticalAlignment.Center, titleTextStyle);
                    currentX += separatorWidth + spacing;
                }

                // Draw items count text
                var textStyle = new KanbanTextStyle { TextColor = kanbanHeaderStyle.InfoTextColor };
                var itemsX = actualWidth - currentX - itemsWidth;
                var itemsRect = new Rect((float)itemsX, centerY - (float)itemsSize.Height / 2, itemsWidth, (float)itemsSize.Height);

                canvas.DrawText(itemsText, itemsRect, alignment, VerticalAlignment.Center, textStyle);
                currentX += itemsWidth + spacing;
            }
        }

        /// <summary>
        /// Draws the minimum and maximum limit text.
        /// </summary>
        /// <param name="canvas">The canvas used to draw.</param>
        /// <param name="dirtyRect">The region that needs to be redrawn.</param>
        /// <param name="currentX">current starting point.</param>
        /// <param name="centerY">center of Y axis.</param>
        /// <param name="padding">padding.</param>
        /// <param name="spacing">spacing.</param>
        /// <param name="fontSize">font size.</param>
        /// <param name="headerStyle">header style.</param>
        /// <param name="titleTextStyle">title text style.</param>
        private void DrawMinMaxText(ICanvas canvas, RectF dirtyRect, float currentX, float centerY, float padding, float spacing, float fontSize, KanbanHeaderStyle headerStyle, KanbanTextStyle titleTextStyle)
        {
            if (ActualColumn == null)
            {
                return;
            }

            // Limits are right-aligned, ending 20 before the right padding to clear the arrow.
            // maxEndX moves leftward as each text is placed.
            float availableWidth = dirtyRect.Width - padding - currentX - 20;

            // Calculate the maximal rectangle for decoration text
            float maxEndX = currentX + availableWidth;
            var textRect = new Rect();

            bool hasMinLimit = ActualColumn.MinimumLimit > 0;
            // int.MaxValue means no upper limit, and a minimum of 0 or less means no lower limit.
            // The same tests are used in measuring, drawing and RTL drawing.
            bool hasMaxLimit = ActualColumn.MaximumLimit != int.MaxValue;

            // Draw Max Limit
            if (hasMaxLimit)
            {
                var maxText = $"{SfKanbanResources.GetLocalizedString("Max")} {ActualColumn.MaximumLimit}";
                var maxTextSize = maxText.Measure(fontSize);
                // Max is placed first, at the far right. Min and the separator then go to its
                // left.
                maxEndX -= (float)maxTextSize.Width;

                KanbanTextStyle maxTextStyle = new KanbanTextStyle { TextColor = GetMaxTextColor(ActualColumn.ErrorBarSettings, headerStyle, ActualColumn.MaximumLimit, ActualColumn.ItemsCount) };
                textRect = new Rect(maxEndX, centerY - (float)maxTextSize.Height / 2, (float)maxTextSize.Width + spacing, (float) maxTextSize.Height);

                canvas.DrawText(maxText, textRect, HorizontalAlignment.Left, VerticalAlignment.Center, maxTextStyle);
                maxEndX -= spacing;
            }

            // Draw Min Limit
            if (hasMinLimit)
            {
                if (hasMaxLimit)
                {
                    // Draw separator
                    maxEndX -= spacing;
                    var separatorText = "|";
                    var separatorSize = separatorText.Measure(fontSize);
                    textRect = new Rect(maxEndX, centerY - (float)separatorSize.Height / 2, (float) separatorSize.Width,(float)  separatorSize.Height);

                    canvas.DrawText(separatorText, textRect, HorizontalAlignment.Right, VerticalAlignment.Center, titleTextStyle);
                    maxEndX -= (float)separatorSize.Width;
                }

                // Calculate position for right alignment
                var minText = $"{SfKanbanResources.GetLocalizedString("Min")} {ActualColumn.MinimumLimit}";
                var minTextSize = minText.Measure(fontSize);
                maxEndX -= (float)minTextSize.Width + spacing;

                KanbanTextStyle minTextStyle = new KanbanTextStyle { TextColor = GetMinTextColor(ActualColumn.ErrorBarSettings, headerStyle, ActualColumn.MinimumLimit, ActualColumn.ItemsCount) };
                textRect = new Rect(maxEndX, centerY - (float)minTextSize.Height / 2, (float)minTextSize.Width + spacing, (float)minTextSize.Height);

                canvas.DrawText(minText, textRect, HorizontalAlignment.Right, VerticalAlignment.Center, minTextStyle);
            }
        }

        /// <summary>
        /// Draws the minimum and maximum limit text for RTL layout.
        /// </summary>
        /// <param name="canvas">The canvas used to draw.</param>
        /// <param name="centerY">center of Y axis.</param>
        /// <param name="padding">padding.</param>
        /// <param name="spacing">spacing.</param>
        /// <param name="fontSize">font size.</param>
        /// <param name="headerStyle">header style.</param>
        /// <param name="titleTextStyle">title text style.</param>
        private void DrawMinMaxTextForRTL(ICanvas canvas, float centerY, float padding, float spacing, float fontSize,
                                          KanbanHeaderStyle headerStyle, KanbanTextStyle titleTextStyle)
        {
            if (ActualColumn == null)
            {
                return;
            }

            float rightPadding = 20f;
            float rightMargin = padding + rightPadding;

            // Check for size limits and return early if both are zero
            bool hasMinLimit = ActualColumn.MinimumLimit > 0;
            bool hasMaxLimit = ActualColumn.MaximumLimit != int.MaxValue;

            // With neither limit set, nothing is drawn, and the 0 width from
            // GetMinMaxRequiredWidth lets the caller reach this point.
            if (!hasMinLimit && !hasMaxLimit)
            {
                return;
            }

            // Prepare text components with proper formatting (remove extra spaces)
            var minTextValue = $"{SfKanbanResources.GetLocalizedString("Min")} {ActualColumn.MinimumLimit}".Trim();
            var maxTextValue = $"{SfKanbanResources.GetLocalizedString("Max")} {ActualColumn.MaximumLimit}".Trim();

            // Fixed FontAttributes to None
            var fontAttributes = FontAttributes.None;

            // Measure text dimensions
            var minTextSize = hasMinLimit ? minTextValue.Measure(fontSize, fontAttributes) : Size.Zero;
            var maxTextSize = hasMaxLimit ? maxTextValue.Measure(fontSize, fontAttributes) : Size.Zero;
            var separatorSize = (hasMinLimit && hasMaxLimit) ? "|".Measure(fontSize, fontAttributes) : Size.Zero;

            // Create text styles for different elements ensuring proper sizes
            var minTextStyle = new KanbanTextStyle
            {
                TextColor = GetMinTextColor(ActualColumn.ErrorBarSettings, headerStyle, ActualColumn.MinimumLimit, ActualColumn.ItemsCount),
                FontAttributes = fontAttributes
            };

            var maxTextStyle = new KanbanTextStyle
            {
                TextColor = GetMaxTextColor(ActualColumn.ErrorBarSettings, headerStyle, ActualColumn.MaximumLimit, ActualColumn.ItemsCount),
                FontAttributes = fontAttributes
            };

            // Use title color for separator with same size as other text elements
            var separatorStyle = new KanbanTextStyle
            {
                TextColor = titleTextStyle.TextColor,
                FontAttributes = fontAttributes
            };

            // Pre-calculate text heights for consistent vertical centering
            float minTextHeight = (float)minTextSize.Height;
            float maxTextHeight = (float)maxTextSize.Height;
            float separatorHeight = (float)separatorSize.Height;

            // Y values are rounded so the three texts share whole-pixel baselines and line up.
            float minTextY = (float)Math.Round(centerY - minTextHeight / 2);
            float maxTextY = (float)Math.Round(centerY - maxTextHeight / 2);
            float separatorY = (float)Math.Round(centerY - separatorHeight / 2);

			// Initialize rectangles for text positioning
			Rect minTextRect = new();
			Rect maxTextRect = new();
			Rect separatorRect = new();

            // Draw based on what's available
            if (hasMinLimit && hasMaxLimit)
            {
                // Round all positions to avoid subpixel rendering
                float minX = (float)Math.Round(rightMargin);
                minTextRect = new Rect(minX, minTextY, (float)minTextSize.Width, minTextHeight);

                // Example: with minX at 32, a min text 40 wide, spacing 4 and a separator 3 wide,
                // max starts at 83.
                float maxX = (float)Math.Round(minX + (float)minTextSize.Width + spacing + (float)separatorSize.Width + spacing);
                maxTextRect = new Rect(maxX, maxTextY, (float)maxTextSize.Width, maxTextHeight);

                // Position the separator between the min and max texts
                float separatorWidthF = (float)separatorSize.Width;
                // The separator's right edge sits at the midpoint of the gap, so it leans to the
                // left of centre.
                float separatorCenterXF = (float)Math.Round((minTextRect.Right + maxTextRect.Left) * 0.5);
                float separatorLeft = (float)Math.Round(separatorCenterXF - separatorWidthF);
                separatorRect = new Rect(separatorLeft, separatorY, separatorWidthF, separatorHeight);

                // Draw texts
                canvas.DrawText(minTextValue, minTextRect, HorizontalAlignment.Left, VerticalAlignment.Center, minTextStyle);
                canvas.DrawText("|", separatorRect, HorizontalAlignment.Left, VerticalAlignment.Center, separatorStyle);
                canvas.DrawText(maxTextValue, maxTextRect, HorizontalAlignment.Left, VerticalAlignment.Center, maxTextStyle);
            }
            else if (hasMinLimit)
            {
                float minX = (float)Math.Round(rightMargin);
                minTextRect = new Rect(minX, minTextY, (float)minTextSize.Width, minTextHeight);
                canvas.DrawText(minTextValue, minTextRect, HorizontalAlignment.Left, VerticalAlignment.Center, minTextStyle);
            }
            else if (hasMaxLimit)
            {
                float maxX = (float)Math.Round(rightMargin);
                maxTextRect = new Rect(maxX, maxTextY, (float)maxTextSize.Width, maxTextHeight);
                canvas.DrawText(maxTextValue, maxTextRect, HorizontalAlignment.Left, VerticalAlignment.Center, maxTextStyle);
            }
        }

        /// <summary>
        /// Gets the required width for Min/Max limit text drawing.
        /// </summary>
        /// <param name="fontSize">font size.</param>
        /// <param name="spacing">spacing.</param>
        /// <returns>Returns float.</returns>
        private float GetMinMaxRequiredWidth(float fontSize, float spacing)
        {
            if (ActualColumn == null)
            {
                return 0f;
            }

            bool hasMinLimit = ActualColumn.MinimumLimit > 0;
            bool hasMaxLimit = ActualColumn.MaximumLimit != int.MaxValue;
            float totalWidth = 0f;

            if (hasMaxLimit)
            {
                var maxText = $"{SfKanbanResources.GetLocalizedString("Max")} {ActualColumn.MaximumLimit}";
                var maxTextSize = maxText.Measure(fontSize);
                totalWidth += (float)maxTextSize.Width;
            }

            if (hasMinLimit)
            {
                if (hasMaxLimit)
                {
                    // Separator
                    var separatorText = "|";
                    var separatorSize = separatorText.Measure(fontSize);
                    totalWidth += (float)(separatorSize.Width) + spacing;
                }

                var minText = $"{SfKanbanResources.GetLocalizedString("Min")}  {ActualColumn.MinimumLimit}";
                var minTextSize = minText.Measure(fontSize);

                totalWidth += (float)minTextSize.Width + spacing;
            }

            return totalWidth;
        }

        /// <summary>
        /// Draws the truncated text with ellipsis.
        /// </summary>
        /// <param name="canvas">The canvas used to draw.</param>
        /// <param name="availableWidth">The available width.</param>
        private void DrawTruncatedText(ICanvas canvas, float availableWidth, float currentX, float centerY, float fontSize, KanbanTextStyle titleTextStyle, bool isRTL = false)
        {
            // A negative width draws nothing. Any width from 0 up to the 40 threshold still draws
            // the ellipsis.
            if (availableWidth < 0)
            {
                return;
            }

            var truncatedText = "...";
            var textSize = truncatedText.Measure(fontSize);
            float textWidth = (float) textSize.Width;

            // Calculate position based on RTL mode
            var textX = isRTL ? (currentX + availableWidth - textWidth) : currentX;
            var alignment = isRTL ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            Rect truncatedRect = new Rect(textX, centerY - textSize.Height / 2, textWidth, (float) textSize.Height);

            canvas.DrawText(truncatedText, truncatedRect, alignment, VerticalAlignment.Center, titleTextStyle);
        }

        /// <summary>
        /// Draws an expander icon.
        /// </summary>
        /// <param name="canvas">The canvas used to draw.</param>
        /// <param name="dirtyRect">The region that needs to be redrawn.</param>
        /// <param name="centerY">The center of Y axis</param>
        /// <param name="padding">The padding.</param>
        /// <param name="spacing">The spacing.</param>
        /// <param name="kanbanHeaderStyle">The header style.</param>
        private void DrawExpanderIcon(ICanvas canvas, RectF dirtyRect, float centerY, float padding, float spacing, KanbanHeaderStyle kanbanHeaderStyle)
        {
            canvas.StrokeColor = kanbanHeaderStyle.TitleTextColor;

            var iconSize = 5f;
            // The arrow points left and ends at the right padding. Example: in a 200-wide header
            // its tip is at 179 and its arms reach 184.
            var iconCenterX = dirtyRect.Width - padding - spacing - iconSize;
            var startPoint = new Point(iconCenterX, centerY);
            var firstPoint = new Point(iconCenterX + iconSize, centerY - iconSize);
            var secondPoint = new Point(iconCenterX + iconSize, centerY + iconSize);
            canvas.DrawLine(startPoint, firstPoint);
            canvas.DrawLine(startPoint, secondPoint);

            // The hit rectangle grows the 10x10 arrow by spacing on every side, giving an 18x18
            // target.
            expandIconRect = new Rect((iconCenterX - spacing), (centerY - iconSize - spacing), (iconSize * 2) + (spacing * 2), (iconSize * 2) + (spacing * 2));
        }

        /// <summary>
        /// Draws an expander icon for RTL layout.
        /// </summary>
        /// <param name="canvas">The canvas used to draw.</param>
        /// <param name="centerY">The center of Y axis</param>
        /// <param name="padding">The padding.</param>
        /// <param name="spacing">The spacing.</param>
        /// <param name="kanbanHeaderStyle">The header style.</param>
        private void DrawExpanderIconForRTL(ICanvas canvas, float centerY, float padding, float spacing, KanbanHeaderStyle kanbanHeaderStyle)
        {
            canvas.StrokeColor = kanbanHeaderStyle.TitleTextColor;

            var iconSize = 5f;
            // In RTL the arrow sits at the left edge and points right.
            var iconCenterX = padding + spacing; // Left-aligned for RTL
            var startPoint = new Point(iconCenterX + iconSize, centerY);
            var firstPoint = new Point(iconCenterX, centerY - iconSize);
            var secondPoint = new Point(iconCenterX, centerY + iconSize);

            canvas.DrawLine(startPoint, firstPoint);
            canvas.DrawLine(startPoint, secondPoint);

            // Calculate bounding rect for the expander icon (including padding)
            float left = (float)startPoint.X - iconSize;
            float top = (float)centerY - iconSize;
            float width = iconSize;
            float height = iconSize * 2;
            // The RTL hit area adds 8 on each side, so for a 5x10 arrow the target is 21x26.
            expandIconRect = new Rect(left - 8, top - 8, width + 16, height + 16);
        }

        /// <summary>
        /// Draws the error bar view.
        /// </summary>
        /// <param name="canvas">The canvas used to draw.</param>
        /// <param name="dirtyRect">The region that needs to be redrawn.</param>
        private void DrawErrorBarView(ICanvas canvas, RectF dirtyRect)
        {
            // A bar with a height of 0 or less is treated as switched off. The limit colours below
            // also fall back to the info colour.
            if (ActualColumn == null || ActualColumn.ErrorBarSettings == null || ActualColumn.ErrorBarSettings.Height <= 0)
            {
                return;
            }

            Color errorBarColor = GetErrorBarSettingsColor(ActualColumn.ErrorBarSettings, ActualColumn.MinimumLimit, ActualColumn.MaximumLimit, ActualColumn.ItemsCount);
            canvas.FillColor = errorBarColor;
            canvas.FillRectangle(0, dirtyRect.Height - (float)ActualColumn.ErrorBarSettings.Height, dirtyRect.Width, (float)ActualColumn.ErrorBarSettings.Height);
        }

        /// <summary>
        /// Gets the minimum text color.
        /// </summary>
        /// <param name="errorBarSettings">The error bar settings.</param>
        /// <param name="headerStyle">The header style.</param>
        /// <param name="minimumLimit">The minimum limit.</param>
        /// <param name="itemsCount">The items count.</param>
        private Color GetMinTextColor(KanbanErrorBarSettings errorBarSettings, KanbanHeaderStyle headerStyle, double minimumLimit, int itemsCount)
        {
            // The warning colour is used only while a visible error bar exists. Otherwise the
            // limit text keeps the info colour.
            if (errorBarSettings != null && itemsCount < minimumLimit && errorBarSettings.Height > 0)
            {
                return KanbanHelper.BrushToColorConverter(errorBarSettings.MinValidationFill);
            }

            return headerStyle.InfoTextColor;
        }

        /// <summary>
        /// Gets the maximum text color.
        /// </summary>
        /// <param name="errorBarSettings">The error bar settings.</param>
        /// <param name="headerStyle">The header style.</param>
        /// <param name="maximumLimit">The maximum limit.</param>
        /// <param name="itemsCount">The items count.</param>
        private Color GetMaxTextColor(KanbanErrorBarSettings errorBarSettings, KanbanHeaderStyle headerStyle, double maximumLimit, int itemsCount)
        {
            if (errorBarSettings != null && itemsCount > maximumLimit && errorBarSettings.Height > 0)
            {
                return KanbanHelper.BrushToColorConverter(errorBarSettings.MaxValidationFill);
            }

            return headerStyle.InfoTextColor;
        }

        /// <summary>
        /// Gets the error bar settings color.
        /// </summary>
        /// <param name="errorBarSettings">The error bar settings.</param>
        /// <param name="minimumLimit">The minimum limit.</param>
        /// <param name="maximumLimit">The maximum limit.</param>
        /// <param name="itemsCount">The items count.</param>
        private Color GetErrorBarSettingsColor(KanbanErrorBarSettings errorBarSettings, double minimumLimit, double maximumLimit, int itemsCount)
        {
            // Below the minimum takes priority over above the maximum. When neither applies, the
            // normal fill is used.
            if (itemsCount < minimumLimit)
            {
                return KanbanHelper.BrushToColorConverter(errorBarSettings.MinValidationFill);
            }
            else if (itemsCount > maximumLimit)
            {
                return KanbanHelper.BrushToColorConverter(errorBarSettings.MaxValidationFill);
            }

            return KanbanHelper.BrushToColorConverter(errorBarSettings.Fill);
        }

        /// <summary>
        /// Draws the header view with up/down arrow for expanded columns from right to left for Arabic or Hebrew.
        /// </summary>
        /// <param name="canvas">The canvas used to draw.</param>
        /// <param name="dirtyRect">The region that needs to be redrawn.</param>
        /// <param name="isRTL">Indicates whether RTL (Right to Left) layout should be applied.</param>
        private void DrawHeaderViewForRTL(ICanvas canvas, RectF dirtyRect, bool isRTL)
        {
            if (ActualColumn == null)
            {
                return;
            }

            var headerStyle = new KanbanHeaderStyle();
            const float padding = 12f;
            const float spacing = 4f;
            const float fontSize = 14f;

            // In RTL only one padding is taken off here, and maxTitleWidth takes off the second,
            // so the two values differ by 12.
            var availableWidth = dirtyRect.Width - padding;
            var maxTitleWidth = availableWidth - padding;
            var currentX =  padding; // left padding

            var centerY = ActualColumn.ErrorBarSettings != null ? (dirtyRect.Height - (float)ActualColumn.ErrorBarSettings.Height) / 2 : dirtyRect.Height / 2;

            var maxTitleW = maxTitleWidth * 0.40f;
            var minItemsW = maxTitleWidth * 0.25f;
            var minMinMaxW = maxTitleWidth * 0.25f;

            const float minRequiredSpace = 40f;

            var headerBackground = ActualColumn.Background;

            if (headerBackground != null)
            {
                headerStyle.HeaderBackground = headerBackground;
            }

            DrawHeaderView(canvas, dirtyRect, headerStyle);

            // Title text style
            var titleTextStyle = new KanbanTextStyle
            {
                TextColor = headerStyle.TitleTextColor,
                FontAttributes = FontAttributes.Bold
            };

            if (maxTitleWidth < minRequiredSpace)
            {
                DrawTruncatedText(canvas, maxTitleWidth, currentX, centerY, fontSize, titleTextStyle, isRTL);
                DrawErrorBarView(canvas, dirtyRect);
                return;
            }

			// The title is placed by mirroring from the right, so the count of used space restarts
			// at 0 rather than at the padding.
			currentX = 0;
            this.DrawTitleText(canvas, ref currentX, centerY, maxTitleW, spacing, fontSize, titleTextStyle, availableWidth, isRTL);
            this.DrawItemsCountTextForRTL(canvas, ref currentX, centerY, maxTitleWidth, availableWidth, minRequiredSpace, spacing, fontSize, headerStyle, titleTextStyle);

            // As in LTR, 20 is held back for the arrow, and the limits are drawn only when they
            // fit whole.
            var remainingSpace = maxTitleWidth - currentX - 20;
            var totalMinMaxRequired = this.GetMinMaxRequiredWidth(fontSize, spacing);
            if (remainingSpace >= totalMinMaxRequired)
            {
                this.DrawMinMaxTextForRTL(canvas, centerY, padding, spacing, fontSize, headerStyle, titleTextStyle);
            }

            this.DrawExpanderIconForRTL(canvas, centerY, padding, spacing, headerStyle);
            DrawErrorBarView(canvas, dirtyRect);
        }

        /// <summary>
        /// Clips the header template view to the minimum header height if its height is exceeding.
        /// </summary>
        private void UpdateHeaderClip()
        {
            if (KanbanInfo == null || headerTemplateView == null || KanbanInfo.HeaderTemplate is null)
            {
                return;
            }

            var width = KanbanInfo.InternalColumnWidth;
            var templateHeight = headerTemplateView.Height;
            var headerHeight = KanbanInfo.MinimumHeaderHeight;
            // A template that has not been laid out reports a height of -1. The clip is then never
            // smaller than the minimum header height, but it grows to a taller template.
            var finalHeight = (templateHeight != -1 && templateHeight > headerHeight) ? templateHeight : headerHeight;

            headerTemplateView.Clip = new RectangleGeometry(new Rect(0, 0, width, finalHeight));
        }

        #endregion
    }
}
