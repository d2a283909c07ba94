// Stand-in for the control vendor's ButtonBase and SfChip (Syncfusion.Maui.Core): a tappable view that shows its
// text (or a content view) and raises Clicked; a chip also shows whether it is selected.
namespace Syncfusion.Maui.Core;

public class ButtonBase : SfContentView
{
    public static readonly BindableProperty TextProperty = Prop.Of<ButtonBase, string?>(nameof(Text));
    public static readonly BindableProperty TextColorProperty = Prop.Of<ButtonBase, Color?>(nameof(TextColor));
    public static readonly BindableProperty FontSizeProperty = Prop.Of<ButtonBase, double>(nameof(FontSize), 14d);
    public static readonly BindableProperty FontFamilyProperty = Prop.Of<ButtonBase, string?>(nameof(FontFamily));
    public static readonly BindableProperty FontAttributesProperty = Prop.Of<ButtonBase, FontAttributes>(nameof(FontAttributes));
    public static readonly BindableProperty StrokeProperty = Prop.Of<ButtonBase, Brush?>(nameof(Stroke));
    public static readonly BindableProperty StrokeThicknessProperty = Prop.Of<ButtonBase, double>(nameof(StrokeThickness));

    public ButtonBase()
    {
        // The default content shows Text in the button's font and colour; a template may replace it.
        var label = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
        label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
        label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
        label.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
        label.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
        label.SetBinding(Label.FontAttributesProperty, new Binding(nameof(FontAttributes), source: this));
        Content = label;
        // A tap (the platform's, or a caller running this recognizer's command) clicks the button.
        GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OnClicked) });
    }

    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
    public Brush? Stroke { get => (Brush?)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
    public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }

    /// <summary>Raised when the button is tapped while enabled.</summary>
    public event EventHandler? Clicked;

    internal void OnClicked()
    {
        if (IsEnabled) Clicked?.Invoke(this, EventArgs.Empty);
    }
}

/// <summary>A chip of an <see cref="SfChipGroup"/>.</summary>
public class SfChip : ButtonBase
{
    public static readonly BindableProperty ShowSelectionIndicatorProperty = Prop.Of<SfChip, bool>(nameof(ShowSelectionIndicator));
    public static readonly BindableProperty SelectionIndicatorColorProperty = Prop.Of<SfChip, Color?>(nameof(SelectionIndicatorColor));

    public bool ShowSelectionIndicator { get => (bool)GetValue(ShowSelectionIndicatorProperty); set => SetValue(ShowSelectionIndicatorProperty, value); }
    public Color? SelectionIndicatorColor { get => (Color?)GetValue(SelectionIndicatorColorProperty); set => SetValue(SelectionIndicatorColorProperty, value); }

    bool isSelected;

    /// <summary>Whether the owning chip group has this chip's item selected.</summary>
    public bool IsSelected
    {
        get => isSelected;
        internal set { if (isSelected != value) { isSelected = value; OnPropertyChanged(); } }
    }
}
