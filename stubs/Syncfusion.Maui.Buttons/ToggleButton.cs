// Stand-in for the control vendor's ToggleButton and SfCheckBox (Syncfusion.Maui.Buttons): a tap on an enabled box
// flips IsChecked; the box shows its state ([x], [ ], or [-] while IsChecked is null).
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Buttons;

public class ToggleButton : ContentView
{
    public static readonly BindableProperty IsCheckedProperty = Prop.Of<ToggleButton, bool?>(nameof(IsChecked), false, BindingMode.TwoWay, (t, _, _) => t.Update());

    readonly Label label = new() { VerticalTextAlignment = TextAlignment.Center };

    public ToggleButton()
    {
        Content = label;
        GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { if (IsEnabled) IsChecked = IsChecked != true; }) });
        Update();
    }

    public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }

    void Update() => label.Text = IsChecked switch { true => "[x]", false => "[ ]", null => "[-]" };
}

public class SfCheckBox : ToggleButton { }
