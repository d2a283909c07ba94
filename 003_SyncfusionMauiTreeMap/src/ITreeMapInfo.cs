using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.TreeMap
{
    /// <summary>
    /// What the TreeMap views read from their <see cref="SfTreeMap"/>.
    /// </summary>
    internal interface ITreeMapInfo
    {
        Brush? GroupItemBrush { get; }

        Brush? HoveredItemStroke { get; }

        Brush? KeyboardFocusedStroke { get; }

        Brush? SelectedItemHoverStroke { get; }

        List<TreeMapItem>? Items { get; }

        ObservableCollection<TreeMapItemInfo> SelectedItems { get; }

        bool IsRTL { get; }
    }

    /// <summary>
    /// Calls the TreeMap views and the engine make back into their <see cref="SfTreeMap"/>.
    /// </summary>
    internal interface ITreeMapItemInfo
    {
        void HideTooltip();

        void ShowTooltip(Point point, TreeMapItem treeMapItem, bool canAnimate);

        void TriggerSelectionChangedEvent(TreeMapSelectionChangedEventArgs eventArgs);

        void UpdateLevelsPropertyChange(string propertyName);

        void UpdateParentElement(TreeMapLevel treeMapLevel);

        void UpdateSelectedItem(TreeMapItem treeMapItem);

        void UpdateTreeMapLayout();
    }

    /// <summary>
    /// What the drill-down header reads from its <see cref="SfTreeMap"/>.
    /// </summary>
    internal interface ITreeMapHeaderInfo
    {
        ObservableCollection<TreeMapLevel>? GroupLevels { get; }
    }
}
