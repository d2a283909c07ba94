/*
 * A tappable view for one card button: Title and Value bind to a CardButton in its BindingContext,
 * and a tap raises Pressed with this view as sender.
 */
using Syncfusion.Maui.Core;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Chat;

public class CardButtonView : ContentView
{
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create("Title", typeof(string), typeof(CardButton), null);

    public static readonly BindableProperty ValueProperty =
        BindableProperty.Create("Value", typeof(string), typeof(CardButton), null);

    public CardButtonView()
    {
        this.SetBinding(
            TitleProperty,
            Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<CardButton, string>("Title", cardbutton => cardbutton.Title));
        this.SetBinding(
            ValueProperty,
            Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<CardButton, string>("Value", cardbutton => cardbutton.Value));
        // The command invokes Pressed only when handlers are attached; with none, a tap does
        // nothing.
        GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Pressed?.Invoke(this, EventArgs.Empty)) });
    }

    /// <summary>
    /// Occurs when the button is pressed.
    /// </summary>
    public event EventHandler? Pressed;

    public new string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Value
    {
        get => (string)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }
}
