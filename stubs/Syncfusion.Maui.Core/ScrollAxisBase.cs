// Stand-in for the vendor's Syncfusion.Maui.GridCommon.ScrollAxis.ScrollAxisBase: which lines of a scrolled list are in view.
namespace Syncfusion.Maui.GridCommon.ScrollAxis;

public class ScrollAxisBase
{
    /// <summary>Index of the first line in view.</summary>
    public int ScrollLineIndex { get; private set; }

    /// <summary>Index of the last line in view.</summary>
    public int LastBodyVisibleLineIndex { get; private set; } = -1;

    /// <summary>Works out the lines in view from the line sizes, the scroll offset and the viewport size (0 = all).</summary>
    public void UpdateVisibleLines(IReadOnlyList<double> lineSizes, double scrollOffset, double viewSize)
    {
        ScrollLineIndex = 0;
        LastBodyVisibleLineIndex = lineSizes.Count - 1;
        if (viewSize <= 0) return;
        double top = 0;
        for (int i = 0; i < lineSizes.Count; i++)
        {
            double bottom = top + lineSizes[i];
            if (bottom <= scrollOffset) ScrollLineIndex = i + 1;
            if (top < scrollOffset + viewSize) LastBodyVisibleLineIndex = i;
            top = bottom;
        }
        ScrollLineIndex = Math.Min(ScrollLineIndex, Math.Max(0, LastBodyVisibleLineIndex));
    }
}
