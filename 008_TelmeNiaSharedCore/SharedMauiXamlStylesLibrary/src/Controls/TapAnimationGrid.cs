using System.Windows.Input;

namespace TelmeNia.Shared.Controls
{
    /// <summary>
    /// A grid row that reacts to a tap like a button: it marks itself <see cref="Tapped"/>, plays a short press
    /// animation and runs <see cref="Command"/>. Pages reset <see cref="Tapped"/> to false for the next tap.
    /// </summary>
    public class TapAnimationGrid : Grid
    {
        #region Bindable properties
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapAnimationGrid));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapAnimationGrid));
        public static readonly BindableProperty TappedProperty = BindableProperty.Create(nameof(Tapped), typeof(bool), typeof(TapAnimationGrid), false, BindingMode.TwoWay);

        public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        /// <summary>True once the grid has been tapped.</summary>
        public bool Tapped { get => (bool)GetValue(TappedProperty); set => SetValue(TappedProperty, value); }
        #endregion

        #region Constructor
        public TapAnimationGrid()
        {
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OnTapped) });
        }
        #endregion

        #region Methods
        /// <summary>Handles a tap: ignored while disabled; otherwise marks, animates and runs the command.</summary>
        public void OnTapped()
        {
            if (!IsEnabled) return;
            Tapped = true;
            _ = AnimateAsync();
            if (Command?.CanExecute(CommandParameter) == true)
                Command.Execute(CommandParameter);
        }

        async Task AnimateAsync()
        {
            // Animations need the platform's animation manager, which only a realised view has.
            if (Handler?.MauiContext is null) return;
            await Task.WhenAll(this.ScaleToAsync(0.97, 80, Easing.CubicOut), this.FadeToAsync(0.7, 80));
            await Task.WhenAll(this.ScaleToAsync(1, 120, Easing.CubicIn), this.FadeToAsync(1, 120));
        }
        #endregion
    }
}
