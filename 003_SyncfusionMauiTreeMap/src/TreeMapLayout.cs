using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.TreeMap
{
    /// <summary>
    /// Shows the TreeMap items: one <see cref="TreeMapItemView"/> per item at its <see cref="TreeMapItem.ViewPortBounds"/>
    /// (groups behind their children), the tapped item's tooltip, and the selection.
    /// </summary>
    internal class TreeMapLayout : TreeMapBaseLayout
    {
        readonly SfTreeMap treeMap;

        readonly List<TreeMapItemView> itemViews = new();

        List<TreeMapItemInfo> knownSelection = new();

        TreeMapItem? drillDownRoot;

        View? toolTipView;

        Point toolTipPoint;

        internal TreeMapLayout(SfTreeMap treeMap)
        {
            this.treeMap = treeMap;
            IsRTL = ((ITreeMapInfo)treeMap).IsRTL;
            UpdateLayout();
        }

        /// <summary>
        /// Gets or sets whether the items are mirrored (right-to-left).
        /// </summary>
        internal bool IsRTL { get; set; }

        #region Views

        /// <summary>
        /// Creates the item views: in drill-down mode the children of the group drilled into (or the top-level items),
        /// otherwise every item, each group before its children.
        /// </summary>
        internal void UpdateLayout()
        {
            ClearTreeMapItemViews();
            var items = drillDownRoot?.ChildItems ?? ((ITreeMapInfo)treeMap).Items;
            if (items is not null)
                AddItemViews(items, !treeMap.EnableDrillDown);
            UpdateSelectedItems();
        }

        void AddItemViews(List<TreeMapItem> items, bool nested)
        {
            foreach (var item in items)
            {
                var view = new TreeMapItemView(treeMap, item);
                var tap = new TapGestureRecognizer();
                tap.Tapped += (sender, e) => OnItemTapped(item, e.GetPosition(this) ?? item.ViewPortBounds.Center);
                view.GestureRecognizers.Add(tap);
                itemViews.Add(view);
                Add(view);
                if (nested && item.ChildItems is { Count: > 0 } children)
                    AddItemViews(children, true);
            }
        }

        /// <summary>
        /// Removes every item view and the tooltip.
        /// </summary>
        internal void ClearTreeMapItemViews()
        {
            itemViews.Clear();
            toolTipView = null;
            Clear();
        }

        /// <summary>
        /// Drops the views and returns to the top level.
        /// </summary>
        internal void Dispose()
        {
            ClearTreeMapItemViews();
            drillDownRoot = null;
        }

        /// <summary>
        /// Shows the children of <paramref name="treeMapItem"/> (drill down).
        /// </summary>
        internal void UpdateDrillDownView(TreeMapItem treeMapItem)
        {
            drillDownRoot = treeMapItem;
            UpdateLayout();
        }

        /// <summary>
        /// Goes back up: shows the siblings of <paramref name="treeMapItem"/>, or the top level for level 0.
        /// </summary>
        internal void UpdateParentNode(TreeMapItem treeMapItem, int groupLevelIndex)
        {
            drillDownRoot = groupLevelIndex == 0 ? null : treeMapItem.ParentItem;
            UpdateLayout();
        }

        /// <summary>
        /// Measures and arranges the item views again on the next layout pass.
        /// </summary>
        internal void InvalidateLayout()
        {
            InvalidateMeasure();
        }

        /// <summary>
        /// Redraws the item views (strokes, texts).
        /// </summary>
        internal void InvalidateTreeMapItemsDraw()
        {
            foreach (var view in itemViews)
                view.InvalidateDrawable();
        }

        /// <summary>
        /// Takes the flow direction of the TreeMap.
        /// </summary>
        internal void UpdateRTL()
        {
            IsRTL = ((ITreeMapInfo)treeMap).IsRTL;
            InvalidateLayout();
        }

        /// <summary>
        /// Refills the group items after a level's or the group brush settings' change.
        /// </summary>
        internal void UpdateTreeMapHeaderItemsView()
        {
            TreeMapItemHelper.UpdateBrushes(treeMap, ((ITreeMapInfo)treeMap).Items);
            InvalidateTreeMapItemsDraw();
        }

        /// <summary>
        /// Refills the leaf items after the leaf brush settings' change.
        /// </summary>
        internal void UpdateTreeMapLeafItemsView()
        {
            TreeMapItemHelper.UpdateBrushes(treeMap, ((ITreeMapInfo)treeMap).Items);
            InvalidateTreeMapItemsDraw();
        }

        internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            foreach (var view in itemViews)
                view.Measure(view.Item.ViewPortBounds.Width, view.Item.ViewPortBounds.Height);
            toolTipView?.Measure(widthConstraint, heightConstraint);
            return new Size(widthConstraint, heightConstraint);
        }

        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            foreach (var view in itemViews)
            {
                Rect rect = view.Item.ViewPortBounds;
                if (IsRTL)
                    rect = new Rect(bounds.Width - rect.Right, rect.Y, rect.Width, rect.Height);
                view.Arrange(rect);
            }
            if (toolTipView is not null)
            {
                var size = toolTipView.DesiredSize;
                var x = System.Math.Clamp(toolTipPoint.X - size.Width / 2, 0, System.Math.Max(0, bounds.Width - size.Width));
                var y = System.Math.Clamp(toolTipPoint.Y - size.Height - 4, 0, System.Math.Max(0, bounds.Height - size.Height));
                toolTipView.Arrange(new Rect(x, y, size.Width, size.Height));
            }
            return bounds.Size;
        }

        void OnItemTapped(TreeMapItem item, Point point)
        {
            var info = (ITreeMapItemInfo)treeMap;
            info.HideTooltip();
            info.UpdateSelectedItem(item);
            info.ShowTooltip(point, item, true);
        }

        #endregion

        #region Selection

        /// <summary>
        /// Marks the item views of <see cref="SfTreeMap.SelectedItems"/> as selected and the others as not.
        /// </summary>
        internal void UpdateSelectedItems()
        {
            var selected = ((ITreeMapInfo)treeMap).SelectedItems;
            knownSelection = selected.ToList();
            foreach (var view in itemViews)
                view.IsSelected = selected.Any(info => TreeMapItemHelper.IsSameItem(info, view.Item));
        }

        /// <summary>
        /// Applies a change of <see cref="SfTreeMap.SelectedItems"/> and reports it through
        /// <see cref="SfTreeMap.SelectionChanged"/> (a reset reports every item selected before it as deselected).
        /// </summary>
        internal void UpdateItemSelection(string action, TreeMapItemInfo? oldItem, TreeMapItemInfo? newItem)
        {
            var selected = new List<TreeMapItemInfo>();
            var deselected = new List<TreeMapItemInfo>();
            if (action is "Add" or "Replace" && newItem is not null)
                selected.Add(newItem);
            if (action is "Remove" or "Replace" && oldItem is not null)
                deselected.Add(oldItem);
            if (action == "Reset")
                deselected.AddRange(knownSelection);
            UpdateSelectedItems();
            if (selected.Count > 0 || deselected.Count > 0)
                ((ITreeMapItemInfo)treeMap).TriggerSelectionChangedEvent(new TreeMapSelectionChangedEventArgs(selected, deselected));
        }

        /// <summary>
        /// Redraws the selected items after the selection stroke changed.
        /// </summary>
        internal void UpdateSelectedTreeMapItemStyle()
        {
            foreach (var view in itemViews.Where(view => view.IsSelected))
                view.InvalidateDrawable();
        }

        #endregion

        #region ToolTip

        /// <summary>
        /// Shows the tooltip of <paramref name="treeMapItem"/> at <paramref name="point"/>: the
        /// <see cref="SfTreeMap.ToolTipTemplate"/> bound to the item's <see cref="TreeMapItemInfo"/>, or its path and value.
        /// </summary>
        internal void ShowTooltip(Point point, TreeMapItem treeMapItem, bool canAnimate)
        {
            HideTooltip();
            var settings = treeMap.ToolTipSettings;
            if (treeMap.ToolTipTemplate?.CreateContent() is View templateView)
            {
                templateView.BindingContext = TreeMapItemHelper.GetTreeMapItemInfo(treeMapItem);
                toolTipView = templateView;
            }
            else
            {
                var text = TreeMapItemHelper.GetDescription(treeMapItem);
                toolTipView = new Border
                {
                    Background = settings.Background,
                    Stroke = settings.Stroke,
                    StrokeShape = new RoundRectangle { CornerRadius = 4 },
                    Padding = new Thickness(6, 4),
                    Content = new Label { Text = text, TextColor = settings.TextStyle.TextColor, FontSize = settings.TextStyle.FontSize, FontFamily = settings.TextStyle.FontFamily },
                };
            }
            toolTipPoint = point;
            Add(toolTipView);
            InvalidateLayout();
        }

        /// <summary>
        /// Removes the tooltip.
        /// </summary>
        internal void HideTooltip()
        {
            if (toolTipView is null)
                return;
            Remove(toolTipView);
            toolTipView = null;
        }

        /// <summary>
        /// Restyles a shown tooltip after the tooltip settings changed.
        /// </summary>
        internal void UpdateToolTipLayout()
        {
            if (toolTipView is Border { Content: Label label } border)
            {
                var settings = treeMap.ToolTipSettings;
                border.Background = settings.Background;
                border.Stroke = settings.Stroke;
                label.TextColor = settings.TextStyle.TextColor;
                label.FontSize = settings.TextStyle.FontSize;
                label.FontFamily = settings.TextStyle.FontFamily;
            }
        }

        /// <summary>
        /// Hides the tooltip when <see cref="SfTreeMap.ShowToolTip"/> is turned off.
        /// </summary>
        internal void UpdateToolTipView()
        {
            if (!treeMap.ShowToolTip)
                HideTooltip();
        }

        #endregion
    }

    /// <summary>
    /// Draws one TreeMap item: its fill, its outline (the selection stroke when selected) and its label (a group's
    /// label in its header band). A leaf with <see cref="SfTreeMap.LeafItemTemplate"/> shows the template instead of the label.
    /// </summary>
    internal class TreeMapItemView : SfView
    {
        readonly SfTreeMap treeMap;

        bool isSelected;

        internal TreeMapItemView(SfTreeMap treeMap, TreeMapItem item)
        {
            this.treeMap = treeMap;
            Item = item;
            DrawingOrder = DrawingOrder.BelowContent;
            // The item is drawn, not made of labels, so screen readers get its path and value here.
            SemanticProperties.SetDescription(this, TreeMapItemHelper.GetDescription(item));
            if (!IsGroup && treeMap.LeafItemTemplate?.CreateContent() is View template)
            {
                template.BindingContext = TreeMapItemHelper.GetTreeMapItemInfo(item);
                Children.Add(template);
            }
        }

        internal TreeMapItem Item { get; }

        internal bool IsGroup => Item.ChildItems is { Count: > 0 };

        internal bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value)
                    return;
                isSelected = value;
                InvalidateDrawable();
            }
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            var rect = new RectF(0, 0, (float)Width, (float)Height);
            if (rect.Width <= 0 || rect.Height <= 0)
                return;
            canvas.SetFillPaint(Item.Background, rect);
            canvas.FillRectangle(rect);
            var levels = treeMap.Levels;
            var level = IsGroup && Item.GroupLevelIndex < levels.Count ? levels[Item.GroupLevelIndex] : null;
            var stroke = IsSelected ? treeMap.SelectedItemStroke : level is not null ? level.Stroke : treeMap.LeafItemSettings.Stroke;
            var strokeWidth = IsSelected ? treeMap.SelectedItemStrokeWidth : level?.StrokeWidth ?? treeMap.LeafItemSettings.StrokeWidth;
            if (stroke is SolidColorBrush { Color: { } strokeColor } && strokeWidth > 0)
            {
                canvas.StrokeColor = strokeColor;
                canvas.StrokeSize = (float)strokeWidth;
                canvas.DrawRectangle(TreeMapItemHelper.GetDrawRect(rect, (float)strokeWidth));
            }
            if (Children.Count > 0)
                return;
            var textStyle = level?.TextStyle ?? treeMap.LeafItemSettings.TextStyle;
            canvas.FontColor = textStyle.TextColor;
            canvas.FontSize = (float)textStyle.FontSize;
            var textHeight = level is not null && !treeMap.EnableDrillDown ? (float)level.HeaderHeight : rect.Height;
            canvas.DrawString(Item.DataLabel, new RectF(4, 0, rect.Width - 8, System.Math.Min(textHeight, rect.Height)), HorizontalAlignment.Left, VerticalAlignment.Top);
        }
    }
}
