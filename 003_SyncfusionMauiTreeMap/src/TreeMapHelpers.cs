using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.TreeMap
{
    /// <summary>
    /// The label of the drill-down header's path entries.
    /// </summary>
    internal class CustomLabel : Label
    {
    }

    /// <summary>
    /// Geometry and identity helpers for <see cref="TreeMapItem"/>.
    /// </summary>
    internal static class TreeMapItemHelper
    {
        /// <summary>
        /// Insets <paramref name="rect"/> by half the stroke on every side, so an outline of that width stays inside it.
        /// </summary>
        internal static RectF GetDrawRect(Rect rect, float strokeWidth)
        {
            var half = strokeWidth / 2;
            return new RectF((float)rect.X + half, (float)rect.Y + half, Math.Max(0, (float)rect.Width - strokeWidth), Math.Max(0, (float)rect.Height - strokeWidth));
        }

        /// <summary>
        /// Gets the public description of an item: its data (the group key for a group) and level.
        /// </summary>
        internal static TreeMapItemInfo GetTreeMapItemInfo(TreeMapItem treeMapItem)
        {
            return new TreeMapItemInfo { Item = treeMapItem.Data, GroupLevel = treeMapItem.GroupLevelIndex };
        }

        /// <summary>
        /// Fills each item: a leaf from <see cref="SfTreeMap.LeafItemBrushSettings"/> (by its index among its siblings),
        /// a group from <see cref="SfTreeMap.GroupItemBrushSettings"/>, else its level's background, else the theme's group brush.
        /// </summary>
        internal static void UpdateBrushes(SfTreeMap treeMap, List<TreeMapItem>? items)
        {
            if (items is null)
                return;
            for (var index = 0; index < items.Count; index++)
            {
                var item = items[index];
                if (item.ChildItems is { Count: > 0 })
                {
                    var levels = treeMap.Levels;
                    var level = item.GroupLevelIndex >= 0 && item.GroupLevelIndex < levels.Count ? levels[item.GroupLevelIndex] : null;
                    item.Background = treeMap.GroupItemBrushSettings?.GetBrush(index) ?? level?.Background ?? ((ITreeMapInfo)treeMap).GroupItemBrush ?? Brush.Transparent;
                    UpdateBrushes(treeMap, item.ChildItems);
                }
                else
                {
                    item.Background = treeMap.LeafItemBrushSettings?.GetBrush(index) ?? DefaultLeafBrush;
                }
            }
        }

        /// <summary>
        /// The fill of a leaf item when no brush settings give one.
        /// </summary>
        internal static readonly Brush DefaultLeafBrush = new SolidColorBrush(Colors.SteelBlue);

        /// <summary>
        /// Gets the text that names an item: its group path and value ("Europe/France : 40"), or the value alone.
        /// </summary>
        internal static string GetDescription(TreeMapItem treeMapItem)
        {
            return treeMapItem.GroupPath.Length > 0
                ? $"{treeMapItem.GroupPath} : {treeMapItem.PrimaryValue.ToString(CultureInfo.CurrentCulture)}"
                : treeMapItem.DataLabel;
        }

        /// <summary>
        /// Whether <paramref name="info"/> describes <paramref name="treeMapItem"/>.
        /// </summary>
        internal static bool IsSameItem(TreeMapItemInfo info, TreeMapItem treeMapItem)
        {
            return Equals(info.Item, treeMapItem.Data) && info.GroupLevel == treeMapItem.GroupLevelIndex;
        }
    }

    /// <summary>
    /// View helpers of the TreeMap.
    /// </summary>
    internal static class TreeMapViewHelper
    {
        /// <summary>
        /// Detaches the old settings object (or each element of an old collection) from the TreeMap and attaches the new one.
        /// </summary>
        internal static void SetParent(object? oldValue, object? newValue, Element parent)
        {
            foreach (var element in Elements(oldValue))
                element.Parent = null;
            foreach (var element in Elements(newValue))
                element.Parent = parent;
        }

        /// <summary>
        /// Gets the space the legend takes by default: a 40 high band above or below the items, or a column
        /// of a quarter of the width (at most 100) beside them.
        /// </summary>
        internal static Size GetDefaultLegendSize(TreeMapLegendSettings legendSettings, double width, double height)
        {
            return IsVerticalLegendPostion(legendSettings.Placement)
                ? new Size(width, Math.Min(40, height / 2))
                : new Size(Math.Min(100, width / 4), height);
        }

        /// <summary>
        /// Whether the legend sits above or below the items (so it takes height rather than width).
        /// </summary>
        internal static bool IsVerticalLegendPostion(LegendPlacement placement)
        {
            return placement is LegendPlacement.Auto or LegendPlacement.Top or LegendPlacement.Bottom;
        }

        /// <summary>
        /// Gets the placement the legend view applies: <see cref="LegendPlacement.Auto"/> places it at the top.
        /// </summary>
        internal static LegendPlacement GetCoreLegendPlacement(LegendPlacement placement)
        {
            return placement == LegendPlacement.Auto ? LegendPlacement.Top : placement;
        }

        /// <summary>
        /// Gets the flow direction in effect for <paramref name="element"/>, following MatchParent up the parents.
        /// </summary>
        internal static FlowDirection GetEffectiveFlowDirection(VisualElement element)
        {
            Element? current = element;
            while (current is not null)
            {
                if (current is VisualElement visual && visual.FlowDirection != FlowDirection.MatchParent)
                    return visual.FlowDirection;
                current = current.Parent;
            }
            return FlowDirection.LeftToRight;
        }

        static IEnumerable<Element> Elements(object? value) => value switch
        {
            Element element => [element],
            IEnumerable collection => collection.OfType<Element>(),
            _ => [],
        };
    }
}
