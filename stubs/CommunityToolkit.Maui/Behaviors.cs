// Stands in for CommunityToolkit.Maui's StatusBarBehavior and EventToCommandBehavior.
using System.Reflection;
using System.Windows.Input;
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Behaviors;

/// <summary>Colour and style of the device's status bar. This machine has none, so the values are only kept.</summary>
public class StatusBarBehavior : Behavior<Page>
{
    public static readonly BindableProperty StatusBarColorProperty = BindableProperty.Create(nameof(StatusBarColor), typeof(Color), typeof(StatusBarBehavior), Colors.Transparent);
    public static readonly BindableProperty StatusBarStyleProperty = BindableProperty.Create(nameof(StatusBarStyle), typeof(StatusBarStyle), typeof(StatusBarBehavior), StatusBarStyle.Default);

    public Color StatusBarColor { get => (Color)GetValue(StatusBarColorProperty); set => SetValue(StatusBarColorProperty, value); }
    public StatusBarStyle StatusBarStyle { get => (StatusBarStyle)GetValue(StatusBarStyleProperty); set => SetValue(StatusBarStyleProperty, value); }
}

/// <summary>Runs <see cref="Command"/> with <see cref="CommandParameter"/> whenever the element raises the event named <see cref="EventName"/>.
/// It takes the element's BindingContext, so bindings in XAML see what the element sees.</summary>
public class EventToCommandBehavior : Behavior<VisualElement>
{
    public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

    public string? EventName { get => (string?)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    EventInfo? eventInfo;
    Delegate? handler;

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        BindingContext = bindable.BindingContext;
        bindable.BindingContextChanged += OnElementBindingContextChanged;
        eventInfo = bindable.GetType().GetRuntimeEvent(EventName ?? string.Empty)
            ?? throw new ArgumentException($"{bindable.GetType().Name} has no event '{EventName}'.");
        handler = Delegate.CreateDelegate(eventInfo.EventHandlerType!, this, typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance)!);
        eventInfo.AddEventHandler(bindable, handler);
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        eventInfo?.RemoveEventHandler(bindable, handler);
        bindable.BindingContextChanged -= OnElementBindingContextChanged;
        base.OnDetachingFrom(bindable);
    }

    void OnElementBindingContextChanged(object? sender, EventArgs e) => BindingContext = ((BindableObject)sender!).BindingContext;

    void OnEvent(object? sender, EventArgs e)
    {
        if (Command?.CanExecute(CommandParameter) == true)
            Command.Execute(CommandParameter);
    }
}
