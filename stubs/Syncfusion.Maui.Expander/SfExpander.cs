// Stand-in for the control vendor's SfExpander (Syncfusion.Maui.Expander): a header above a content that shows only
// while IsExpanded; tapping the header expands or collapses it.
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Expander;

[ContentProperty(nameof(Content))]
public class SfExpander : SfView
{
    public static readonly BindableProperty HeaderProperty = Prop.Of<SfExpander, View?>(nameof(Header), null, changed: (e, o, n) => e.OnHeaderChanged(o, n));
    public static readonly BindableProperty ContentProperty = Prop.Of<SfExpander, View?>(nameof(Content), null, changed: (e, o, n) => e.OnContentChanged(o, n));
    public static readonly BindableProperty IsExpandedProperty = Prop.Of<SfExpander, bool>(nameof(IsExpanded), false, BindingMode.TwoWay, (e, _, _) => e.OnIsExpandedChanged());
    public static readonly BindableProperty AnimationDurationProperty = Prop.Of<SfExpander, double>(nameof(AnimationDuration), 300d);
    /// <summary>
    /// HeaderBackground is only stored in this stub and never applied to the header. The vendor's
    /// expander paints the header with it.
    /// </summary>
    public static readonly BindableProperty HeaderBackgroundProperty = Prop.Of<SfExpander, Color?>(nameof(HeaderBackground));

    readonly TapGestureRecognizer headerTap;

    public SfExpander() => headerTap = new TapGestureRecognizer { Command = new Command(() => IsExpanded = !IsExpanded) };

    public View? Header { get => (View?)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
    /// <summary>Duration of the expand animation in milliseconds (there is no animation here).</summary>
    public double AnimationDuration { get => (double)GetValue(AnimationDurationProperty); set => SetValue(AnimationDurationProperty, value); }
    public Color? HeaderBackground { get => (Color?)GetValue(HeaderBackgroundProperty); set => SetValue(HeaderBackgroundProperty, value); }

    /// <summary>
    /// This stub draws no expand or collapse arrow in the header, while the vendor's expander shows
    /// one. Here the header is just the given view, with a tap recognizer attached.
    /// </summary>
    void OnHeaderChanged(View? oldHeader, View? newHeader)
    {
        if (oldHeader is not null) { oldHeader.GestureRecognizers.Remove(headerTap); Children.Remove(oldHeader); }
        if (newHeader is null) return;
        newHeader.GestureRecognizers.Add(headerTap);
        Children.Insert(0, newHeader);
    }

    void OnContentChanged(View? oldContent, View? newContent)
    {
        if (oldContent is not null) Children.Remove(oldContent);
        if (newContent is null) return;
        newContent.IsVisible = IsExpanded;
        Children.Add(newContent);
    }

    void OnIsExpandedChanged()
    {
        if (Content is not null) Content.IsVisible = IsExpanded;
        InvalidateMeasure();
    }

    protected override Size MeasureContent(double widthConstraint, double heightConstraint)
    {
        var header = Header is null ? Size.Zero : ((IView)Header).Measure(widthConstraint, heightConstraint);
        var content = Content is { IsVisible: true } c ? ((IView)c).Measure(widthConstraint, Math.Max(0, heightConstraint - header.Height)) : Size.Zero;
        return new Size(Math.Max(header.Width, content.Width), header.Height + content.Height);
    }

    protected override Size ArrangeContent(Rect bounds)
    {
        double headerHeight = Header?.DesiredSize.Height ?? 0;
        ((IView?)Header)?.Arrange(new Rect(bounds.X, bounds.Y, bounds.Width, headerHeight));
        if (Content is { IsVisible: true } c) ((IView)c).Arrange(new Rect(bounds.X, bounds.Y + headerHeight, bounds.Width, Math.Max(0, bounds.Height - headerHeight)));
        return bounds.Size;
    }
}
