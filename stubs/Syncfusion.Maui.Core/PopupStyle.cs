// Stand-in for the vendor's Syncfusion.Maui.Popup.PopupStyle: the look of an SfPopup.
namespace Syncfusion.Maui.Popup;

public class PopupStyle : Element
{
    public static readonly BindableProperty MessageBackgroundProperty = BindableProperty.Create(nameof(MessageBackground), typeof(Brush), typeof(PopupStyle), null);
    public Brush? MessageBackground { get => (Brush?)GetValue(MessageBackgroundProperty); set => SetValue(MessageBackgroundProperty, value); }
    public double CornerRadius { get; set; }
    public bool HasShadow { get; set; }
}
