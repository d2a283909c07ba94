// Stand-in for the control vendor's SfBarcodeGenerator (Syncfusion.Maui.Barcode): holds the Value to encode and shows
// it as text below the code area when ShowText is on. It does not draw the bars or modules of a code.
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Barcode;

public class SfBarcodeGenerator : ContentView
{
    public static readonly BindableProperty ValueProperty = Prop.Of<SfBarcodeGenerator, string?>(nameof(Value));
    public static readonly BindableProperty ShowTextProperty = Prop.Of<SfBarcodeGenerator, bool>(nameof(ShowText), true);
    public static readonly BindableProperty ForegroundColorProperty = Prop.Of<SfBarcodeGenerator, Color?>(nameof(ForegroundColor));

    public SfBarcodeGenerator()
    {
        var text = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.End };
        text.SetBinding(Label.TextProperty, new Binding(nameof(Value), source: this));
        text.SetBinding(IsVisibleProperty, new Binding(nameof(ShowText), source: this));
        text.SetBinding(Label.TextColorProperty, new Binding(nameof(ForegroundColor), source: this));
        Content = text;
    }

    public string? Value { get => (string?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    public bool ShowText { get => (bool)GetValue(ShowTextProperty); set => SetValue(ShowTextProperty, value); }
    public Color? ForegroundColor { get => (Color?)GetValue(ForegroundColorProperty); set => SetValue(ForegroundColorProperty, value); }
}
