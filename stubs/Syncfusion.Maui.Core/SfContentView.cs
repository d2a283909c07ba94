// Stand-in for the control vendor's SfContentView (Syncfusion.Maui.Core): an SfView that hosts one content view.
namespace Syncfusion.Maui.Core;

/// <summary>An <see cref="SfView"/> with a single <see cref="Content"/> (first child, beneath any others).</summary>
[ContentProperty(nameof(Content))]
public class SfContentView : SfView
{
    public static readonly BindableProperty ContentProperty =
        BindableProperty.Create(nameof(Content), typeof(View), typeof(SfContentView), null, propertyChanged: OnContentChanged);

    public View? Content
    {
        get => (View?)GetValue(ContentProperty);
        set => SetValue(ContentProperty, value);
    }

    static void OnContentChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        var view = (SfContentView)bindable;
        if (oldValue is View oldView) view.Children.Remove(oldView);
        if (newValue is View newView) view.Children.Insert(0, newView);
    }
}
