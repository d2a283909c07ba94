// Stand-in for the control vendor's SfView (Syncfusion.Maui.Core): a view that hosts child views, lays them
// out through MeasureContent/ArrangeContent and draws itself through OnDraw (the platform calls IDrawable.Draw).
using System.Collections.ObjectModel;
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.Core;

/// <summary>Where an SfView draws relative to its child views.</summary>
public enum DrawingOrder { NoDraw, AboveContent, BelowContent }

/// <summary>Base view with child views and its own drawing.</summary>
public class SfView : View, IDrawable
{
    readonly ChildList children;

    public SfView() => children = new ChildList(this);

    /// <summary>Whether and where <see cref="OnDraw"/> paints.</summary>
    internal DrawingOrder DrawingOrder { get; set; }

    /// <summary>The hosted child views; each becomes a logical child (parent, binding context).</summary>
    internal IList<IView> Children => children;

    internal bool Remove(IView view) => children.Remove(view);

    internal bool Contains(IView view) => children.Contains(view);

    /// <summary>Asks the platform to call <see cref="IDrawable.Draw"/> again.</summary>
    internal void InvalidateDrawable() => Handler?.Invoke(nameof(InvalidateDrawable));

    /// <summary>Measures the children; the size is the largest child.</summary>
    protected virtual Size MeasureContent(double widthConstraint, double heightConstraint)
    {
        double width = 0, height = 0;
        foreach (var child in children)
        {
            var size = child.Measure(widthConstraint, heightConstraint);
            width = Math.Max(width, size.Width);
            height = Math.Max(height, size.Height);
        }
        return new Size(width, height);
    }

    /// <summary>Arranges every child over the whole bounds.</summary>
    protected virtual Size ArrangeContent(Rect bounds)
    {
        foreach (var child in children)
            child.Arrange(bounds);
        return bounds.Size;
    }

    protected virtual void OnDraw(ICanvas canvas, RectF dirtyRect) { }

    /// <summary>Accessibility nodes of drawn (not hosted) content; none by default.</summary>
    protected virtual List<SemanticsNode>? GetSemanticsNodesCore(double width, double height) => null;

    protected override Size MeasureOverride(double widthConstraint, double heightConstraint) => MeasureContent(widthConstraint, heightConstraint);

    protected override Size ArrangeOverride(Rect bounds)
    {
        var size = base.ArrangeOverride(bounds);
        ArrangeContent(new Rect(Point.Zero, size));
        return size;
    }

    void IDrawable.Draw(ICanvas canvas, RectF dirtyRect)
    {
        if (DrawingOrder != DrawingOrder.NoDraw)
            OnDraw(canvas, dirtyRect);
    }

    sealed class ChildList(SfView owner) : Collection<IView>
    {
        protected override void InsertItem(int index, IView item)
        {
            base.InsertItem(index, item);
            if (item is Element element) owner.AddLogicalChild(element);
            owner.InvalidateMeasure();
        }

        protected override void RemoveItem(int index)
        {
            if (this[index] is Element element) owner.RemoveLogicalChild(element);
            base.RemoveItem(index);
            owner.InvalidateMeasure();
        }

        protected override void SetItem(int index, IView item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            while (Count > 0) RemoveItem(Count - 1);
        }
    }
}
