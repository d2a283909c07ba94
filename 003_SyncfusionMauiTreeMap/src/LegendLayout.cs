/*
 * Shows a legend for the tree map's top-level items in one of two ways. With an item template, it
 * builds one templated view per item, bound to that item's info, inside a stack layout hosted as
 * its only child. Without one, it paints a colored square and a label for each item straight onto
 * the canvas. Setting the template or the items layout rebuilds the children, and drawing stops
 * while children exist, so the two modes never show together.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.TreeMap
{
    /// <summary>
    /// The legend: one entry per top-level item, its fill and its label; or, with an item template, the templated
    /// entries (bound to the item's <see cref="TreeMapItemInfo"/>) in the items layout.
    /// </summary>
    internal class LegendLayout : SfView
    {
        const float IconSize = 12, EntrySpacing = 8;

        readonly SfTreeMap treeMap;

        DataTemplate? itemTemplate;

        Layout? itemsLayout;

        internal LegendLayout(SfTreeMap treeMap)
        {
            this.treeMap = treeMap;
            DrawingOrder = DrawingOrder.BelowContent;
            var settings = treeMap.LegendSettings;
            Placement = TreeMapViewHelper.GetCoreLegendPlacement(settings.Placement);
            itemTemplate = settings.ItemTemplate;
            itemsLayout = settings.ItemsLayout;
            UpdateLegendItemsView();
        }

        internal DataTemplate? ItemTemplate
        {
            get => itemTemplate;
            set
            {
                itemTemplate = value;
                UpdateLegendItemsView();
            }
        }

        internal Layout? ItemsLayout
        {
            get => itemsLayout;
            set
            {
                itemsLayout = value;
                UpdateLegendItemsView();
            }
        }

        internal LegendPlacement Placement { get; set; }

        /// <summary>
        /// Falls back to an empty list when there are no items yet, so both the templated and the
        /// drawn path simply show nothing.
        /// </summary>
        IEnumerable<TreeMapItem> Entries => ((ITreeMapInfo)treeMap).Items ?? new List<TreeMapItem>();

        /// <summary>
        /// Rebuilds the entries from the current top-level items.
        /// </summary>
        internal void UpdateLegendItemsView()
        {
            Children.Clear();
            if (itemTemplate is not null)
            {
                // Top and bottom placements, which include Auto, line entries up side by side;
                // left and right placements stack them.
                var host = itemsLayout ?? (TreeMapViewHelper.IsVerticalLegendPostion(Placement) ? new HorizontalStackLayout { Spacing = EntrySpacing } : new VerticalStackLayout { Spacing = EntrySpacing });
                // A supplied ItemsLayout is reused across rebuilds, so its old entries must be
                // cleared first or they would be duplicated.
                host.Clear();
                foreach (var item in Entries)
                {
                    if (itemTemplate.CreateContent() is View view)
                    {
                        view.BindingContext = TreeMapItemHelper.GetTreeMapItemInfo(item);
                        host.Add(view);
                    }
                }
                Children.Add(host);
            }
            InvalidateDrawable();
        }

        /// <summary>
        /// Measures, arranges and draws the legend again.
        /// </summary>
        internal void InvalidateLayout()
        {
            InvalidateMeasure();
            InvalidateDrawable();
        }

        internal void Dispose()
        {
            Children.Clear();
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            // In templated mode the child views are the legend, so nothing is painted.
            if (Children.Count > 0)
                return;
            var textStyle = treeMap.LegendSettings.TextStyle;
            canvas.FontColor = textStyle.TextColor;
            canvas.FontSize = (float)textStyle.FontSize;
            var horizontal = TreeMapViewHelper.IsVerticalLegendPostion(Placement);
            float x = EntrySpacing, y = EntrySpacing;
            foreach (var item in Entries)
            {
                // Groups show their key text; leaves show their data object's text and fall back
                // to the value label.
                var text = item.GroupLevelIndex >= 0 ? item.DataLabel : item.Data?.ToString() ?? item.DataLabel;
                // Text width is estimated at 0.6 of the font size per character; for example, 5
                // characters at size 14 give 42.
                var textWidth = (float)(text.Length * textStyle.FontSize * 0.6);
                canvas.SetFillPaint(item.Background, new RectF(x, y, IconSize, IconSize));
                canvas.FillRectangle(x, y, IconSize, IconSize);
                canvas.DrawString(text, x + IconSize + 4, y, textWidth, IconSize, HorizontalAlignment.Left, VerticalAlignment.Center);
                // Horizontal step with those numbers: 12 + 4 + 42 + 8 = 66.
                if (horizontal)
                    x += IconSize + 4 + textWidth + EntrySpacing;
                else
                    y += IconSize + EntrySpacing;
            }
        }
    }
}
