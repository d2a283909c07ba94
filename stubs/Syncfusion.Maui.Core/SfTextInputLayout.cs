// Stand-in for the control vendor's SfTextInputLayout (Syncfusion.Maui.Core): wraps an input view (Content) with a
// hint above it, an assistive line below (the error text while HasError, else the helper text), optional leading and
// trailing views, and for a password Entry a button that shows or hides the password.
namespace Syncfusion.Maui.Core;

public enum ContainerType { Filled, Outlined, None }

public class SfTextInputLayout : SfContentView
{
    public static readonly BindableProperty HintProperty = Prop.Of<SfTextInputLayout, string?>(nameof(Hint), null, changed: (l, _, _) => l.UpdateLabels());
    public static readonly BindableProperty ErrorTextProperty = Prop.Of<SfTextInputLayout, string?>(nameof(ErrorText), null, changed: (l, _, _) => l.UpdateLabels());
    public static readonly BindableProperty HelperTextProperty = Prop.Of<SfTextInputLayout, string?>(nameof(HelperText), null, changed: (l, _, _) => l.UpdateLabels());
    public static readonly BindableProperty HasErrorProperty = Prop.Of<SfTextInputLayout, bool>(nameof(HasError), false, changed: (l, _, _) => l.UpdateLabels());
    public static readonly BindableProperty ShowHintProperty = Prop.Of<SfTextInputLayout, bool>(nameof(ShowHint), true, changed: (l, _, _) => l.UpdateLabels());
    public static readonly BindableProperty ShowHelperTextProperty = Prop.Of<SfTextInputLayout, bool>(nameof(ShowHelperText), true, changed: (l, _, _) => l.UpdateLabels());
    public static readonly BindableProperty ReserveSpaceForAssistiveLabelsProperty = Prop.Of<SfTextInputLayout, bool>(nameof(ReserveSpaceForAssistiveLabels), true, changed: (l, _, _) => l.InvalidateMeasure());
    public static readonly BindableProperty EnablePasswordVisibilityToggleProperty = Prop.Of<SfTextInputLayout, bool>(nameof(EnablePasswordVisibilityToggle), false, changed: (l, _, _) => l.UpdatePasswordToggle());
    public static readonly BindableProperty LeadingViewProperty = Prop.Of<SfTextInputLayout, View?>(nameof(LeadingView), null, changed: (l, o, n) => l.Swap(o, n));
    public static readonly BindableProperty TrailingViewProperty = Prop.Of<SfTextInputLayout, View?>(nameof(TrailingView), null, changed: (l, o, n) => l.Swap(o, n));
    /// <summary>
    /// ContainerType, Stroke, ContainerBackground and the two stroke thicknesses below are only
    /// stored in this stub, which draws no filled or outlined container, no border and no focus
    /// stroke. The vendor's control paints its container from these values.
    /// </summary>
    public static readonly BindableProperty ContainerTypeProperty = Prop.Of<SfTextInputLayout, ContainerType>(nameof(ContainerType));
    public static readonly BindableProperty StrokeProperty = Prop.Of<SfTextInputLayout, Brush?>(nameof(Stroke));
    public static readonly BindableProperty ContainerBackgroundProperty = Prop.Of<SfTextInputLayout, Brush?>(nameof(ContainerBackground));
    public static readonly BindableProperty InputViewPaddingProperty = Prop.Of<SfTextInputLayout, Thickness>(nameof(InputViewPadding), new Thickness(-1), changed: (l, _, _) => l.InvalidateMeasure());
    public static readonly BindableProperty FocusedStrokeThicknessProperty = Prop.Of<SfTextInputLayout, double>(nameof(FocusedStrokeThickness), 2d);
    public static readonly BindableProperty UnfocusedStrokeThicknessProperty = Prop.Of<SfTextInputLayout, double>(nameof(UnfocusedStrokeThickness), 1d);

    /// <summary>
    /// In this stub the hint always sits in its own row above the input. In the vendor's control,
    /// the hint rests inside the input area while the field is empty and unfocused, and floats
    /// above it on focus or once there is text.
    /// </summary>
    readonly Label hintLabel = new() { FontSize = 12 };
    readonly Label assistiveLabel = new() { FontSize = 12 };
    readonly Button passwordToggle = new();

    public SfTextInputLayout()
    {
        Children.Add(hintLabel);
        Children.Add(assistiveLabel);
        passwordToggle.Clicked += (_, _) => { if (Content is Entry entry) { entry.IsPassword = !entry.IsPassword; UpdatePasswordToggle(); } };
        UpdateLabels();
    }

    public string? Hint { get => (string?)GetValue(HintProperty); set => SetValue(HintProperty, value); }
    public string? ErrorText { get => (string?)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }
    public string? HelperText { get => (string?)GetValue(HelperTextProperty); set => SetValue(HelperTextProperty, value); }
    public bool HasError { get => (bool)GetValue(HasErrorProperty); set => SetValue(HasErrorProperty, value); }
    public bool ShowHint { get => (bool)GetValue(ShowHintProperty); set => SetValue(ShowHintProperty, value); }
    public bool ShowHelperText { get => (bool)GetValue(ShowHelperTextProperty); set => SetValue(ShowHelperTextProperty, value); }
    public bool ReserveSpaceForAssistiveLabels { get => (bool)GetValue(ReserveSpaceForAssistiveLabelsProperty); set => SetValue(ReserveSpaceForAssistiveLabelsProperty, value); }
    public bool EnablePasswordVisibilityToggle { get => (bool)GetValue(EnablePasswordVisibilityToggleProperty); set => SetValue(EnablePasswordVisibilityToggleProperty, value); }
    public View? LeadingView { get => (View?)GetValue(LeadingViewProperty); set => SetValue(LeadingViewProperty, value); }
    public View? TrailingView { get => (View?)GetValue(TrailingViewProperty); set => SetValue(TrailingViewProperty, value); }
    public ContainerType ContainerType { get => (ContainerType)GetValue(ContainerTypeProperty); set => SetValue(ContainerTypeProperty, value); }
    public Brush? Stroke { get => (Brush?)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
    public Brush? ContainerBackground { get => (Brush?)GetValue(ContainerBackgroundProperty); set => SetValue(ContainerBackgroundProperty, value); }
    /// <summary>Padding around the input view; a negative value means the default of 4.</summary>
    public Thickness InputViewPadding { get => (Thickness)GetValue(InputViewPaddingProperty); set => SetValue(InputViewPaddingProperty, value); }
    public double FocusedStrokeThickness { get => (double)GetValue(FocusedStrokeThicknessProperty); set => SetValue(FocusedStrokeThicknessProperty, value); }
    public double UnfocusedStrokeThickness { get => (double)GetValue(UnfocusedStrokeThicknessProperty); set => SetValue(UnfocusedStrokeThicknessProperty, value); }

    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName == nameof(Content)) UpdatePasswordToggle();
    }

    void Swap(View? oldView, View? newView)
    {
        if (oldView is not null) Children.Remove(oldView);
        if (newView is not null) Children.Add(newView);
    }

    void UpdateLabels()
    {
        hintLabel.Text = Hint;
        hintLabel.IsVisible = ShowHint && !string.IsNullOrEmpty(Hint);
        assistiveLabel.Text = HasError ? ErrorText : ShowHelperText ? HelperText : null;
        assistiveLabel.IsVisible = !string.IsNullOrEmpty(assistiveLabel.Text);
        InvalidateMeasure();
    }

    void UpdatePasswordToggle()
    {
        bool show = EnablePasswordVisibilityToggle && Content is Entry;
        if (show && !Children.Contains(passwordToggle)) Children.Add(passwordToggle);
        else if (!show) Children.Remove(passwordToggle);
        // Here the toggle is a plain button labelled "Show" while the text is masked and "Hide"
        // while it is visible. The vendor's control draws an eye icon for this instead.
        if (Content is Entry entry) passwordToggle.Text = entry.IsPassword ? "Show" : "Hide";
    }

    Thickness Pad => InputViewPadding.Left < 0 ? new Thickness(4) : InputViewPadding;

    // Columns: leading | hint, content, assistive line | trailing, password button.
    protected override Size MeasureContent(double widthConstraint, double heightConstraint)
    {
        double side = 0, height = 0, width = 0;
        foreach (var v in Sides) { var s = v.Measure(widthConstraint, heightConstraint); side += s.Width; height = Math.Max(height, s.Height); }
        double middle = Math.Max(0, widthConstraint - side);
        foreach (var v in Middle) { var s = v.Measure(middle, heightConstraint); width = Math.Max(width, s.Width); }
        double rows = Rows(out _, out _, out _);
        return new Size(side + width + Pad.HorizontalThickness, Math.Max(height, rows));
    }

    protected override Size ArrangeContent(Rect bounds)
    {
        double left = bounds.Left, right = bounds.Right;
        Rows(out var hint, out var content, out _);
        double top = bounds.Top;
        if (LeadingView is { IsVisible: true } lead) { lead.Arrange(new Rect(left, top + hint, lead.DesiredSize.Width, content)); left += lead.DesiredSize.Width; }
        foreach (var v in new View?[] { passwordToggle, TrailingView })
            if (v is not null && Children.Contains(v) && v.IsVisible) { right -= v.DesiredSize.Width; v.Arrange(new Rect(right, top + hint, v.DesiredSize.Width, content)); }
        double w = Math.Max(0, right - left);
        ((IView)hintLabel).Arrange(new Rect(left, top, w, hint));
        Content?.Arrange(new Rect(left + Pad.Left, top + hint + Pad.Top, Math.Max(0, w - Pad.HorizontalThickness), Math.Max(0, content - Pad.VerticalThickness)));
        ((IView)assistiveLabel).Arrange(new Rect(left, top + hint + content, w, Math.Max(0, bounds.Height - hint - content)));
        return bounds.Size;
    }

    double Rows(out double hint, out double content, out double assistive)
    {
        hint = hintLabel.IsVisible ? hintLabel.DesiredSize.Height : 0;
        content = (Content?.DesiredSize.Height ?? 0) + Pad.VerticalThickness;
        foreach (var v in Sides) content = Math.Max(content, v.DesiredSize.Height);
        assistive = assistiveLabel.IsVisible || ReserveSpaceForAssistiveLabels ? Math.Max(assistiveLabel.DesiredSize.Height, assistiveLabel.IsVisible ? 0 : 16) : 0;
        return hint + content + assistive;
    }

    IEnumerable<View> Sides => new View?[] { LeadingView, TrailingView, Children.Contains(passwordToggle) ? passwordToggle : null }.OfType<View>().Where(v => v.IsVisible);
    IEnumerable<View> Middle => new View?[] { hintLabel, Content, assistiveLabel }.OfType<View>();
}
