// Stand-in for the control vendor's SfBadgeView and BadgeSettings (Syncfusion.Maui.Core): shows BadgeText in a
// badge at a corner of its content (aligned and offset by BadgeSettings); no badge while the text is empty.
namespace Syncfusion.Maui.Core;

public enum BadgeAlignment { Start, Center, End }

public class BadgeSettings : Element
{
    public static readonly BindableProperty BackgroundProperty = Prop.Of<BadgeSettings, Brush?>(nameof(Background));
    public static readonly BindableProperty TextColorProperty = Prop.Of<BadgeSettings, Color?>(nameof(TextColor));
    public static readonly BindableProperty BadgeAlignmentProperty = Prop.Of<BadgeSettings, BadgeAlignment>(nameof(BadgeAlignment), BadgeAlignment.Center);
    public static readonly BindableProperty OffsetProperty = Prop.Of<BadgeSettings, Point>(nameof(Offset));

    public Brush? Background { get => (Brush?)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public BadgeAlignment BadgeAlignment { get => (BadgeAlignment)GetValue(BadgeAlignmentProperty); set => SetValue(BadgeAlignmentProperty, value); }
    public Point Offset { get => (Point)GetValue(OffsetProperty); set => SetValue(OffsetProperty, value); }
}

public class SfBadgeView : SfContentView
{
    public static readonly BindableProperty BadgeTextProperty = Prop.Of<SfBadgeView, string?>(nameof(BadgeText), null, changed: (b, _, n) => { b.badge.Text = n; b.badge.IsVisible = !string.IsNullOrEmpty(n); });
    public static readonly BindableProperty BadgeSettingsProperty = Prop.Of<SfBadgeView, BadgeSettings?>(nameof(BadgeSettings), null, changed: (b, o, n) => b.OnSettingsChanged(o, n));

    /// <summary>
    /// The badge text size is fixed at 12 in this stub, and its BadgeSettings offers no font
    /// settings, unlike the vendor's BadgeSettings, which lets the app set the badge's font size.
    /// </summary>
    readonly Label badge = new() { Padding = new Thickness(4, 0), IsVisible = false, FontSize = 12 };

    public SfBadgeView()
    {
        Children.Add(badge);
        BadgeSettings = new BadgeSettings();
    }

    public string? BadgeText { get => (string?)GetValue(BadgeTextProperty); set => SetValue(BadgeTextProperty, value); }
    public BadgeSettings? BadgeSettings { get => (BadgeSettings?)GetValue(BadgeSettingsProperty); set => SetValue(BadgeSettingsProperty, value); }

    void OnSettingsChanged(BadgeSettings? oldSettings, BadgeSettings? newSettings)
    {
        if (oldSettings is not null) RemoveLogicalChild(oldSettings);
        if (newSettings is null) return;
        AddLogicalChild(newSettings);
        badge.SetBinding(BackgroundProperty, new Binding(nameof(BadgeSettings.Background), source: newSettings));
        badge.SetBinding(Label.TextColorProperty, new Binding(nameof(BadgeSettings.TextColor), source: newSettings));
        InvalidateMeasure();
    }

    protected override Size ArrangeContent(Rect bounds)
    {
        Content?.Arrange(bounds);
        var size = badge.DesiredSize;
        var settings = BadgeSettings ?? new BadgeSettings();
        // The badge sits on the top-right corner: End puts it inside, Start outside, Center on the corner.
        double shift = settings.BadgeAlignment switch { BadgeAlignment.End => 1, BadgeAlignment.Start => 0, _ => 0.5 };
        ((IView)badge).Arrange(new Rect(bounds.Right - size.Width * shift + settings.Offset.X, bounds.Top - size.Height * (1 - shift) + settings.Offset.Y, size.Width, size.Height));
        return bounds.Size;
    }
}
