using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Path = Microsoft.Maui.Controls.Shapes.Path;

namespace Syncfusion.Maui.TreeMap
{
    /// <summary>
    /// The drill-down header: the path from the top to the group shown ("Home › A › A1"). Tapping an entry of the path
    /// goes back up to it.
    /// </summary>
    internal class DrillDownHeaderLayout : TreeMapBaseLayout
    {
        readonly SfTreeMap treeMap;

        readonly HorizontalStackLayout pathView;

        internal DrillDownHeaderLayout(SfTreeMap treeMap)
        {
            this.treeMap = treeMap;
            pathView = new HorizontalStackLayout { Spacing = 6, Padding = new Thickness(8, 0) };
            Add(pathView);
            ShowPath(null);
        }

        /// <summary>
        /// Shows the path to <paramref name="treeMapItem"/>, the group now drilled into.
        /// </summary>
        internal void UpdateDrillDownHeader(TreeMapItem treeMapItem, int groupLevelIndex)
        {
            ShowPath(treeMapItem);
        }

        internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            pathView.Measure(widthConstraint, heightConstraint);
            return new Size(widthConstraint, heightConstraint);
        }

        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            pathView.Arrange(bounds);
            return bounds.Size;
        }

        void ShowPath(TreeMapItem? current)
        {
            var settings = treeMap.DrillDownHeaderSettings;
            pathView.Clear();
            pathView.BackgroundColor = settings.Background;
            var chain = new List<TreeMapItem>();
            for (var item = current; item is not null; item = item.ParentItem)
                chain.Insert(0, item);
            // Each entry goes back to the group it names: the entry passes the next group of the path, whose parent
            // becomes the shown group (level 0 shows the top).
            AddEntry("Home", chain.Count > 0 ? chain[0] : null, settings.TextStyle);
            for (var index = 0; index < chain.Count; index++)
            {
                pathView.Add(new Path
                {
                    Data = (Geometry?)new PathGeometryConverter().ConvertFromInvariantString("M0,0 L4,4 L0,8"),
                    Stroke = settings.TextStyle.TextColor,
                    StrokeThickness = 1,
                    VerticalOptions = LayoutOptions.Center,
                });
                AddEntry(chain[index].DataLabel, index + 1 < chain.Count ? chain[index + 1] : null, settings.TextStyle);
            }
        }

        void AddEntry(string text, TreeMapItem? target, TreeMapTextStyle textStyle)
        {
            var label = new CustomLabel
            {
                Text = text,
                TextColor = textStyle.TextColor,
                FontSize = textStyle.FontSize,
                FontFamily = textStyle.FontFamily,
                VerticalOptions = LayoutOptions.Center,
            };
            if (target is not null)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += (sender, e) => NavigateTo(target);
                label.GestureRecognizers.Add(tap);
            }
            pathView.Add(label);
        }

        void NavigateTo(TreeMapItem target)
        {
            treeMap.NavigateToParent(target, target.GroupLevelIndex);
            ShowPath(target.ParentItem);
            ((ITreeMapItemInfo)treeMap).UpdateTreeMapLayout();
        }
    }
}
