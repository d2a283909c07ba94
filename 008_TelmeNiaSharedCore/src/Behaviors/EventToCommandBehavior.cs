/*
 * Links any named event of an element to a command. On attach it finds the event by reflection and
 * makes a delegate of that event's handler type aimed at OnEvent. It also copies the element's
 * binding context into itself, and copies it again after each change. Detaching removes both
 * subscriptions.
 */
using System.Reflection;
using System.Windows.Input;

namespace TelmeNia.Shared.Core.Behaviors
{
    /// <summary>
    /// Runs <see cref="Command"/> whenever the element raises the event named <see cref="EventName"/> (e.g. a combo box's
    /// SelectionChanged). The behaviour takes the element's BindingContext, so its bindings see the element's view model.
    /// </summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        #region Properties
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        public string? EventName { get => (string?)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
        public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        #endregion

        /// <summary>
        /// Kept from attach so that detach removes exactly the delegate that was added. A second
        /// attach would overwrite them.
        /// </summary>
        EventInfo? eventInfo;
        Delegate? handler;

        #region Methods
        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            // Copied before subscribing, so the bindings resolve at once rather than only after
            // the next context change.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnElementBindingContextChanged;
            // EventName must be set before attach. A null name is looked up as an empty string,
            // finds no event and throws.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName ?? string.Empty)
                ?? throw new ArgumentException($"{bindable.GetType().Name} has no event named '{EventName}'.");
            // Any EventHandler-shaped event: (object sender, TArgs e).
            handler = Delegate.CreateDelegate(eventInfo.EventHandlerType!, this, typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance)!);
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            // The null check covers an attach that threw before the event was found. The context
            // subscription made before that throw is still removed on the next line.
            eventInfo?.RemoveEventHandler(bindable, handler);
            bindable.BindingContextChanged -= OnElementBindingContextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnElementBindingContextChanged(object? sender, EventArgs e) => BindingContext = ((BindableObject)sender!).BindingContext;

        void OnEvent(object? sender, EventArgs e)
        {
            // The event's sender and arguments are ignored. The command only ever gets
            // CommandParameter.
            if (Command?.CanExecute(CommandParameter) == true)
                Command.Execute(CommandParameter);
        }
        #endregion
    }
}
