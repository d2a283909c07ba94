using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.TreeMap
{
    /// <summary>
    /// Builds the TreeMap items from the data source (values from <see cref="SfTreeMap.PrimaryValuePath"/>, grouped
    /// by <see cref="SfTreeMap.Levels"/>) and lays them out: each item gets an area proportional to its value.
    /// </summary>
    internal class TreeMapEngine
    {
        readonly SfTreeMap treeMap;

        readonly HashSet<INotifyPropertyChanged> wiredData = new();

        internal TreeMapEngine(SfTreeMap treeMap)
        {
            this.treeMap = treeMap;
        }

        #region Items

        /// <summary>
        /// Creates one leaf item per data object and groups the leaves level by level; a group's value is the sum of
        /// its children's. Returns the top-level items, or null when the data source is empty.
        /// </summary>
        internal List<TreeMapItem>? GenerateTreeMapItems()
        {
            if (treeMap.DataSource is not IList source || source.Count == 0)
                return null;
            var leaves = new List<TreeMapItem>();
            foreach (var data in source)
            {
                if (data is null)
                    continue;
                var value = ToDouble(GetValue(data, treeMap.PrimaryValuePath));
                leaves.Add(new TreeMapItem
                {
                    Data = data,
                    PrimaryValue = value,
                    DataLabel = value.ToString(CultureInfo.CurrentCulture),
                    GroupLevelIndex = -1,
                    RangeColorValue = ToDouble(GetValue(data, treeMap.RangeColorValuePath)),
                });
                if (data is INotifyPropertyChanged notifier)
                {
                    if (wiredData.Add(notifier))
                        notifier.PropertyChanged += OnDataPropertyChanged;
                }
            }
            foreach (var level in treeMap.Levels)
            {
                ((ITreeMapItemInfo)treeMap).UpdateParentElement(level);
                level.PropertyChanged -= OnLevelPropertyChanged;
                level.PropertyChanged += OnLevelPropertyChanged;
            }
            var items = Group(leaves, 0, null);
            TreeMapItemHelper.UpdateBrushes(treeMap, items);
            return items;
        }

        List<TreeMapItem> Group(List<TreeMapItem> items, int levelIndex, TreeMapItem? parent)
        {
            var levels = treeMap.Levels;
            if (levelIndex >= levels.Count)
            {
                foreach (var leaf in items)
                {
                    leaf.ParentItem = parent;
                    leaf.GroupPath = parent?.GroupPath ?? string.Empty;
                }
                return items;
            }
            var groupPath = levels[levelIndex].GroupPath;
            var groups = new List<TreeMapItem>();
            foreach (var members in items.GroupBy(item => GetValue(item.Data!, groupPath)))
            {
                var label = Convert.ToString(members.Key, CultureInfo.CurrentCulture) ?? string.Empty;
                var group = new TreeMapItem
                {
                    Data = members.Key,
                    DataLabel = label,
                    GroupLevelIndex = levelIndex,
                    ParentItem = parent,
                    GroupPath = parent is null ? label : parent.GroupPath + "/" + label,
                };
                group.ChildItems = Group(members.ToList(), levelIndex + 1, group);
                group.PrimaryValue = group.ChildItems.Sum(child => child.PrimaryValue);
                group.RangeColorValue = group.ChildItems.Sum(child => child.RangeColorValue);
                groups.Add(group);
            }
            return groups;
        }

        static object? GetValue(object data, string? path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            if (data is IDictionary<string, object?> dictionary)
                return dictionary.TryGetValue(path, out var entry) ? entry : null;
            return data.GetType().GetProperty(path)?.GetValue(data);
        }

        static double ToDouble(object? value)
        {
            try
            {
                return value is null ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch (Exception exception) when (exception is FormatException or InvalidCastException or OverflowException)
            {
                return 0;
            }
        }

        void OnDataPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != treeMap.PrimaryValuePath || ((ITreeMapInfo)treeMap).Items is not { } items)
                return;
            var leaf = Leaves(items).FirstOrDefault(item => ReferenceEquals(item.Data, sender));
            if (leaf is null)
                return;
            leaf.PrimaryValue = ToDouble(GetValue(sender!, treeMap.PrimaryValuePath));
            leaf.DataLabel = leaf.PrimaryValue.ToString(CultureInfo.CurrentCulture);
            for (var group = leaf.ParentItem; group is not null; group = group.ParentItem)
                group.PrimaryValue = group.ChildItems!.Sum(child => child.PrimaryValue);
            ((ITreeMapItemInfo)treeMap).UpdateTreeMapLayout();
        }

        void OnLevelPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName is not null)
                ((ITreeMapItemInfo)treeMap).UpdateLevelsPropertyChange(e.PropertyName);
        }

        static IEnumerable<TreeMapItem> Leaves(IEnumerable<TreeMapItem> items)
        {
            foreach (var item in items)
            {
                if (item.ChildItems is { Count: > 0 } children)
                {
                    foreach (var leaf in Leaves(children))
                        yield return leaf;
                }
                else
                    yield return item;
            }
        }

        #endregion

        #region Layout

        /// <summary>
        /// Lays <paramref name="items"/> out in <paramref name="bounds"/> below a header band of
        /// <paramref name="headerSpacing"/>: each item's <see cref="TreeMapItem.ViewPortBounds"/> gets an area proportional
        /// to its value, then neighbours are moved <paramref name="spacing"/> apart (the outer edges stay on the bounds).
        /// </summary>
        internal void CalculateLayoutSize(List<TreeMapItem>? items, Rect bounds, double spacing, double headerSpacing)
        {
            if (items is null || items.Count == 0)
                return;
            var area = new Rect(bounds.X, bounds.Y + headerSpacing, Math.Max(0, bounds.Width), Math.Max(0, bounds.Height - headerSpacing));
            var total = items.Sum(item => Math.Max(0, item.PrimaryValue));
            foreach (var item in items)
            {
                item.WeightedPrimaryValue = total > 0 ? Math.Max(0, item.PrimaryValue) * area.Width * area.Height / total : 0;
                item.ViewPortBounds = RectF.Zero;
            }
            if (total <= 0 || area.Width <= 0 || area.Height <= 0)
                return;
            var weighted = items.Where(item => item.WeightedPrimaryValue > 0).OrderByDescending(item => item.WeightedPrimaryValue).ToList();
            switch (treeMap.LayoutType)
            {
                case LayoutType.Squarified:
                    Squarify(weighted, area);
                    break;
            }
            if (spacing > 0)
            {
                foreach (var item in weighted)
                    item.ViewPortBounds = ApplySpacing(item.ViewPortBounds, area, (float)spacing / 2);
            }
        }

        /// <summary>
        /// Squarified layout: fills rows along the shorter side of the free space while adding an item keeps the row's
        /// worst aspect ratio from growing; each finished row is cut off the free space.
        /// </summary>
        static void Squarify(List<TreeMapItem> items, Rect free)
        {
            var start = 0;
            while (start < items.Count)
            {
                var side = Math.Min(free.Width, free.Height);
                var end = start + 1;
                var rowArea = items[start].WeightedPrimaryValue;
                var worst = WorstRatio(items, start, end, rowArea, side);
                while (end < items.Count)
                {
                    var nextArea = rowArea + items[end].WeightedPrimaryValue;
                    var nextWorst = WorstRatio(items, start, end + 1, nextArea, side);
                    if (nextWorst > worst)
                        break;
                    worst = nextWorst;
                    rowArea = nextArea;
                    end++;
                }
                var last = end == items.Count;
                if (free.Width >= free.Height)
                {
                    // The row is a column on the left; its items are stacked from the top.
                    var width = last ? free.Width : rowArea / free.Height;
                    var y = free.Y;
                    for (var i = start; i < end; i++)
                    {
                        var height = i == end - 1 ? free.Bottom - y : items[i].WeightedPrimaryValue / width;
                        items[i].ViewPortBounds = new RectF((float)free.X, (float)y, (float)width, (float)height);
                        y += height;
                    }
                    free = new Rect(free.X + width, free.Y, Math.Max(0, free.Width - width), free.Height);
                }
                else
                {
                    // The row is a band at the top; its items are placed from the left.
                    var height = last ? free.Height : rowArea / free.Width;
                    var x = free.X;
                    for (var i = start; i < end; i++)
                    {
                        var width = i == end - 1 ? free.Right - x : items[i].WeightedPrimaryValue / height;
                        items[i].ViewPortBounds = new RectF((float)x, (float)free.Y, (float)width, (float)height);
                        x += width;
                    }
                    free = new Rect(free.X, free.Y + height, free.Width, Math.Max(0, free.Height - height));
                }
                start = end;
            }
        }

        /// <summary>
        /// The worst aspect ratio of the row items[start..end) of total area <paramref name="rowArea"/> laid along a side
        /// of length <paramref name="side"/> (the items are sorted by area, largest first).
        /// </summary>
        static double WorstRatio(List<TreeMapItem> items, int start, int end, double rowArea, double side)
        {
            var sideSquared = side * side;
            var areaSquared = rowArea * rowArea;
            var largest = items[start].WeightedPrimaryValue;
            var smallest = items[end - 1].WeightedPrimaryValue;
            return Math.Max(sideSquared * largest / areaSquared, areaSquared / (sideSquared * smallest));
        }

        static RectF ApplySpacing(RectF rect, Rect area, float half)
        {
            const double tolerance = 0.01;
            var left = rect.Left + (rect.Left > area.Left + tolerance ? half : 0);
            var top = rect.Top + (rect.Top > area.Top + tolerance ? half : 0);
            var right = rect.Right - (rect.Right < area.Right - tolerance ? half : 0);
            var bottom = rect.Bottom - (rect.Bottom < area.Bottom - tolerance ? half : 0);
            return new RectF(left, top, Math.Max(0, right - left), Math.Max(0, bottom - top));
        }

        #endregion

        #region Events

        /// <summary>
        /// Stops listening to a data object's value changes.
        /// </summary>
        internal void UnWireDataSourceEvents(INotifyPropertyChanged dataItem)
        {
            dataItem.PropertyChanged -= OnDataPropertyChanged;
            wiredData.Remove(dataItem);
        }

        /// <summary>
        /// Stops listening to a level's property changes.
        /// </summary>
        internal void UnWireLevelEvents(TreeMapLevel level)
        {
            level.PropertyChanged -= OnLevelPropertyChanged;
        }

        /// <summary>
        /// Stops listening to the current data objects and levels.
        /// </summary>
        internal void Dispose()
        {
            foreach (var notifier in wiredData.ToList())
                UnWireDataSourceEvents(notifier);
            foreach (var level in treeMap.Levels)
                UnWireLevelEvents(level);
        }

        #endregion
    }
}
