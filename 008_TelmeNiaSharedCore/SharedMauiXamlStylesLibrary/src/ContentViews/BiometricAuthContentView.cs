/*
 * Shows a centred note and a single button whose text and command come from this view's bindable
 * properties. The view builds its content once, in the constructor, and binds each part to the
 * view itself, so later property changes reach the label and button directly. The view does no
 * authentication of its own; tapping the button only executes whatever command is bound.
 */
using System.Windows.Input;

namespace TelmeNia.Shared.ContentViews
{
    /// <summary>
    /// Covers a secured area until the user has authenticated: a note (<see cref="TitleLabelText"/>) and a button
    /// (<see cref="AuthButtonText"/>) that runs <see cref="AuthButtonCommand"/>, the biometric check.
    /// </summary>
    public class BiometricAuthContentView : ContentView
    {
        #region Bindable properties
        /// <summary>
        /// The command defaults to null, and the button stays inert until one is set.
        /// </summary>
        public static readonly BindableProperty AuthButtonCommandProperty = BindableProperty.Create(nameof(AuthButtonCommand), typeof(ICommand), typeof(BiometricAuthContentView));
        public static readonly BindableProperty TitleLabelTextProperty = BindableProperty.Create(nameof(TitleLabelText), typeof(string), typeof(BiometricAuthContentView), string.Empty);
        public static readonly BindableProperty AuthButtonTextProperty = BindableProperty.Create(nameof(AuthButtonText), typeof(string), typeof(BiometricAuthContentView), string.Empty);

        public ICommand? AuthButtonCommand { get => (ICommand?)GetValue(AuthButtonCommandProperty); set => SetValue(AuthButtonCommandProperty, value); }
        public string TitleLabelText { get => (string)GetValue(TitleLabelTextProperty); set => SetValue(TitleLabelTextProperty, value); }
        public string AuthButtonText { get => (string)GetValue(AuthButtonTextProperty); set => SetValue(AuthButtonTextProperty, value); }
        #endregion

        #region Constructor
        public BiometricAuthContentView()
        {
            Label title = new() { HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(20, 0) };
            // Using source this ties the binding to the view's own property, whatever
            // BindingContext the view inherits.
            title.SetBinding(Label.TextProperty, new Binding(nameof(TitleLabelText), source: this));
            Button auth = new() { Margin = new Thickness(20, 6) };
            auth.SetBinding(Button.TextProperty, new Binding(nameof(AuthButtonText), source: this));
            // When AuthButtonCommand is null, the button has no command to run.
            auth.SetBinding(Button.CommandProperty, new Binding(nameof(AuthButtonCommand), source: this));
            // Both children are centred vertically as one stack, 12 units apart.
            Content = new VerticalStackLayout { VerticalOptions = LayoutOptions.Center, Spacing = 12, Children = { title, auth } };
        }
        #endregion
    }
}
