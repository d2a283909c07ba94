// Stand-in for the vendor's Syncfusion.Maui.Popup.SfPopup: a popup whose content is made from ContentTemplate when it opens.
namespace Syncfusion.Maui.Popup;

public enum PopupAnimationMode { Zoom, Fade, SlideOnLeft, SlideOnRight, SlideOnTop, SlideOnBottom, None }

public enum PopupAutoSizeMode { None, Height, Width, Both }

public enum PopupRelativePosition { AlignTop, AlignTopLeft, AlignTopRight, AlignBottom, AlignBottomLeft, AlignBottomRight, AlignToLeftOf, AlignToRightOf }

/// <summary>A popup shown over the page, centred or next to a view.</summary>
public class SfPopup : ContentView
{
    public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPopup), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfPopup)b).OnIsOpenChanged((bool)n));

    public SfPopup() => IsVisible = false;

    /// <summary>Whether the popup is shown.</summary>
    public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
    public bool ShowOverlayAlways { get; set; } = true;
    public bool ShowHeader { get; set; } = true;
    public bool ShowFooter { get; set; }
    public bool ShowCloseButton { get; set; }
    public PopupAnimationMode AnimationMode { get; set; }
    public PopupAutoSizeMode AutoSizeMode { get; set; }
    public PopupStyle? PopupStyle { get; set; }
    public DataTemplate? ContentTemplate { get; set; }

    /// <summary>The view the popup was last shown next to, with its position and offsets.</summary>
    public View? RelativeView { get; private set; }
    public PopupRelativePosition RelativePosition { get; private set; }
    public Point RelativeOffset { get; private set; }

    /// <summary>Opens the popup next to the given view.</summary>
    public void ShowRelativeToView(View relative, PopupRelativePosition position, double absoluteX = double.NaN, double absoluteY = double.NaN)
    {
        RelativeView = relative;
        RelativePosition = position;
        RelativeOffset = new Point(absoluteX, absoluteY);
        IsOpen = true;
    }

    /// <summary>Closes the popup.</summary>
    public void Dismiss() => IsOpen = false;

    void OnIsOpenChanged(bool open)
    {
        if (open && ContentTemplate != null)
            Content = (ContentTemplate is DataTemplateSelector s ? s.SelectTemplate(BindingContext, this) : ContentTemplate).CreateContent() as View;
        IsVisible = open;
    }
}
