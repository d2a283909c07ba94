// Stand-in for the control vendor's SfBusyIndicator (Syncfusion.Maui.Core): shows a running activity indicator and
// its title over its content while IsRunning is true.
namespace Syncfusion.Maui.Core;

public enum BusyIndicatorTitlePlacement { Top, Bottom, None }

public class SfBusyIndicator : SfContentView
{
    public static readonly BindableProperty IsRunningProperty = Prop.Of<SfBusyIndicator, bool>(nameof(IsRunning), false, changed: (b, _, _) => b.Update());
    public static readonly BindableProperty TitleProperty = Prop.Of<SfBusyIndicator, string?>(nameof(Title), null, changed: (b, _, _) => b.Update());
    public static readonly BindableProperty TitlePlacementProperty = Prop.Of<SfBusyIndicator, BusyIndicatorTitlePlacement>(nameof(TitlePlacement), BusyIndicatorTitlePlacement.Bottom, changed: (b, _, _) => b.Update());
    public static readonly BindableProperty TextColorProperty = Prop.Of<SfBusyIndicator, Color?>(nameof(TextColor));
    public static readonly BindableProperty FontSizeProperty = Prop.Of<SfBusyIndicator, double>(nameof(FontSize), 14d);
    public static readonly BindableProperty FontFamilyProperty = Prop.Of<SfBusyIndicator, string?>(nameof(FontFamily));
    public static readonly BindableProperty IndicatorColorProperty = Prop.Of<SfBusyIndicator, Color?>(nameof(IndicatorColor));

    readonly VerticalStackLayout overlay = new() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Spacing = 4 };
    /// <summary>
    /// The platform ActivityIndicator stands in for the vendor's own drawn animations, so this stub
    /// has no AnimationType to choose among them, unlike the vendor's control.
    /// </summary>
    readonly ActivityIndicator indicator = new();
    readonly Label titleLabel = new() { HorizontalTextAlignment = TextAlignment.Center };

    public SfBusyIndicator()
    {
        titleLabel.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
        titleLabel.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
        titleLabel.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
        indicator.SetBinding(ActivityIndicator.ColorProperty, new Binding(nameof(IndicatorColor), source: this));
        Children.Add(overlay);
        Update();
    }

    public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
    public string? Title { get => (string?)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public BusyIndicatorTitlePlacement TitlePlacement { get => (BusyIndicatorTitlePlacement)GetValue(TitlePlacementProperty); set => SetValue(TitlePlacementProperty, value); }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public Color? IndicatorColor { get => (Color?)GetValue(IndicatorColorProperty); set => SetValue(IndicatorColorProperty, value); }

    void Update()
    {
        indicator.IsRunning = IsRunning;
        overlay.IsVisible = IsRunning;
        // The overlay only takes input while it shows, so the content below stays usable otherwise.
        overlay.InputTransparent = !IsRunning;
        titleLabel.Text = Title;
        overlay.Children.Clear();
        bool title = TitlePlacement != BusyIndicatorTitlePlacement.None && !string.IsNullOrEmpty(Title);
        if (title && TitlePlacement == BusyIndicatorTitlePlacement.Top) overlay.Children.Add(titleLabel);
        overlay.Children.Add(indicator);
        if (title && TitlePlacement == BusyIndicatorTitlePlacement.Bottom) overlay.Children.Add(titleLabel);
    }
}
