using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Sliders;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.Maui.ImageEditor
{
#nullable enable
    internal static partial class ToolbarHelper
    {
        public static void UpdateItemExpanderIconVisibility(IDictionary<int, Syncfusion.Maui.Toolbar.SfToolbarItem>? expandableItemInfo, View view)
        {
            if (expandableItemInfo == null) { return; }

            foreach (KeyValuePair<int, Syncfusion.Maui.Toolbar.SfToolbarItem> item in expandableItemInfo)
            {
                if (item.Value != null)
                {
                    if (item.Value.View is ITappableView expandView)
                    {
                        expandView.IsVisible = !(((item.Value.View as View)!.Parent as ContentView)!.Content as View)!.IsVisible;
                    }
                }
            }
        }

        public static void ClearExpanderIcon(IDictionary<int, Syncfusion.Maui.Toolbar.SfToolbarItem>? expandableItemInfo, View view)
        {
            Syncfusion.Maui.Toolbar.SfToolbarItem? expandableItem = null;
            expandableItemInfo?.TryGetValue(view!.Parent!.IndexOf(view), out expandableItem);

            if (expandableItem != null)
            {
                if (expandableItem.View is ITappableView expandView)
                {
                    expandView.Clear();
                    expandableItemInfo?.Remove(view!.Parent!.IndexOf(view));
                }
            }
        }

        public static IDictionary<int, Syncfusion.Maui.Toolbar.SfToolbarItem>? GetIndexOfExpandableItem(Syncfusion.Maui.Toolbar.SfToolbar? toolbar)
        {
            if (toolbar == null || toolbar.Items == null) { return null; }

            IEnumerable<Syncfusion.Maui.Toolbar.SfToolbarItem> expandableItems = toolbar.Items!.Where(i => i.View is SliderToolBarItem);

            return expandableItems.ToDictionary(item => toolbar.Items!.IndexOf(item), item => item);
        }

        public static void HideExpandableItem(IDictionary<int, Syncfusion.Maui.Toolbar.SfToolbarItem>? expandableItemInfo, Syncfusion.Maui.Sliders.SfSlider? slider)
        {
            if (expandableItemInfo == null) { return; }

            Syncfusion.Maui.Toolbar.SfToolbarItem? item = expandableItemInfo.Values.FirstOrDefault(i =>
            {
                if (i.View is SliderToolBarItem toolBar)
                {
                    return toolBar.Slider == slider;
                }
                else
                {
                    return false;
                }
            });

            if (item?.View != null)
            {
                item.View.IsVisible = false;
            }
        }

        public static void UpdateThumbSize(IDictionary<int, Syncfusion.Maui.Toolbar.SfToolbarItem?> expandableItemInfo, double thumbSize)
        {
            IList<Syncfusion.Maui.Toolbar.SfToolbarItem?>? item = expandableItemInfo.Values.ToList();

            if (item != null)
            {
                foreach (Syncfusion.Maui.Toolbar.SfToolbarItem? text in item)
                {
                    if (text?.View is SliderToolBarItem toolBar)
                    {
                        toolBar.Slider!.ThumbSize = thumbSize;

#if ANDROID || WINDOWS
                        Shape shape = (toolBar.Slider.ThumbContent as Shape)!;
                        if (shape != null)
                        {
                            shape.Width = thumbSize;
                            shape.Height = thumbSize;
                        }
#endif
                    }
                }
            }
        }

        public static void UpdateTextWidth(IDictionary<int, Syncfusion.Maui.Toolbar.SfToolbarItem?> expandableItemInfo, IImageEditorToolbarItem? item)
        {
            IList<Syncfusion.Maui.Toolbar.SfToolbarItem?>? selectedItem = expandableItemInfo.Values.ToList();

            if (item != null)
            {
                foreach (Syncfusion.Maui.Toolbar.SfToolbarItem? text in selectedItem)
                {
                    if (text?.View is SliderToolBarItem toolBar && text.LabelText == item.SelectedText)
                    {
                        toolBar.SliderContainer!.MaximumWidthRequest = toolBar!.Slider!.ThumbSize;
                        toolBar.MaximumWidthRequest = 100;
                    }
                }
            }
        }

        public static void UpdateSelectedTextColor(IDictionary<int, Syncfusion.Maui.Toolbar.SfToolbarItem?> expandableItemInfo, IImageEditorToolbarItem item)
        {
            foreach (SliderToolBarItem? text in expandableItemInfo.Values.Where(i => i!.View is SliderToolBarItem).Select(i => (i!.View as SliderToolBarItem)!))
            {
                if (text.Slider!.ThumbContent is LinearGradientPaint)
                {
                    item.SelectedTextColor = (ValueToColorConverter(item.Value!.Value, item.ValueToColorFunction) as Color)!;
                }
            }
        }

        public static void ClearToolbarSelection(IDictionary<int, Syncfusion.Maui.Toolbar.SfToolbarItem?> expandableItemInfo)
        {
            foreach (var liner in expandableItemInfo.Values.Where(i => i != null && i.View is SliderToolBarItem))
            {
                if (liner.View is SliderToolBarItem toolBar)
                {
                    toolBar.SliderContainer!.MaximumWidthRequest = toolBar!.Slider!.ThumbSize;
                    liner.View.MaximumWidthRequest = double.PositiveInfinity;
                }
            }
        }

        public static void UpdateActiveFillChangedValue(IDictionary<int, Syncfusion.Maui.Toolbar.SfToolbarItem?> expandableItemInfo, bool value)
        {
            IList<Syncfusion.Maui.Toolbar.SfToolbarItem?>? liner = expandableItemInfo.Values.ToList();
            if (liner != null)
            {
                foreach (SliderToolBarItem? item in liner.Where(i => i?.View is SliderToolBarItem).Select(i => (i?.View as SliderToolBarItem)!))
                {
                    item.IsFillChanged = value;
                }
            }
        }

        public static void UpdateSlider(IDictionary<int, Syncfusion.Maui.Toolbar.SfToolbarItem?> expandableItemInfo, IImageEditorToolbarItem? item, double value, Color? colorValue)
        {
            IList<Syncfusion.Maui.Toolbar.SfToolbarItem?>? selectedItem = expandableItemInfo.Values.ToList();
            if (item != null)
            {
                foreach (Syncfusion.Maui.Toolbar.SfToolbarItem? text in selectedItem)
                {
                    if (text?.View is SliderToolBarItem toolBar && text.LabelText == item.SelectedText)
                    {
                        if (text.IsSelected == false)
                        {
                            ConfigureItemView(toolBar.Slider!, item.Stroke!, toolBar.StrokeThickness, item.Min!.Value, item.Max!.Value, item.Value!.Value, item.Interval ?? 0, item.TickColor!, item.ThumbColor!, item.ThumbSize!.Value, item.Shadow!, item.ShowLabel!.Value);
                        }
                    }
                }
            }
        }

        public static void UpdateItemColor(Syncfusion.Maui.Sliders.SfSlider? slider, IDictionary<int, Syncfusion.Maui.Toolbar.SfToolbarItem?> expandableItemInfo, IImageEditorToolbarItem? item, double value)
        {
            if (slider == null) { return; }

            Syncfusion.Maui.Toolbar.SfToolbarItem? selectedItem = expandableItemInfo.Values.ToList().FirstOrDefault(x => x != null && x.View is SliderToolBarItem && x.LabelText!.ToString() == item!.SelectedText);
            Syncfusion.Maui.Toolbar.SfToolbarItem? expandableItem = null;

            foreach (KeyValuePair<int, Syncfusion.Maui.Toolbar.SfToolbarItem?> pair in expandableItemInfo)
            {
                if (pair.Value!.View is SliderToolBarItem && pair.Value.LabelText == item!.SelectedText)
                {
                    expandableItem = pair.Value;
                }
            }

            if (expandableItem != null)
            {
                if (expandableItem.View is SliderToolBarItem)
                {
                    (selectedItem!.View as SliderToolBarItem)!.Item!.Value = item!.Value;
                }
            }

            ConfigureItemView(slider, item!.Stroke!, (selectedItem!.View as SliderToolBarItem)!.StrokeThickness, item!.Min!.Value, item!.Max!.Value, item!.Value!.Value, item!.Interval ?? 0, item.TickColor!, item.ThumbColor!, item.ThumbSize!.Value, item.Shadow!, item.ShowLabel!.Value);
        }
    }
}
