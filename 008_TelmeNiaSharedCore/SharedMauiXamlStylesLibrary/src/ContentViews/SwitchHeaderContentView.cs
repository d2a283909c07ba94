/*
 * Builds a three-column header in code: the constructor creates a back button, a centred title
 * label and a next button, and places them in one grid. Every visible part takes its text, icon or
 * command from the bindable properties declared here, so callers set or bind those properties and
 * the header follows them. Both buttons come from HeaderButton.Create, which is given this view
 * and the names of their properties.
 */
using System.Windows.Input;

namespace TelmeNia.Shared.ContentViews
{
    /// <summary>
    /// A header that pages through values: a back button, a title (plain or formatted text) and a next button.
    /// </summary>
    public class SwitchHeaderContentView : ContentView
    {
        #region Bindable properties
        /// <summary>
        /// Registers a property owned by this view. When no default is passed, the default of T is
        /// used: null for the command, title text and formatted title properties, while the button
        /// texts start as empty strings.
        /// </summary>
        static BindableProperty Create<T>(string name, T value = default!) => BindableProperty.Create(name, typeof(T), typeof(SwitchHeaderContentView), value);

        public static readonly BindableProperty BackButtonCommandProperty = Create<ICommand?>(nameof(BackButtonCommand));
        public static readonly BindableProperty BackButtonIconTextProperty = Create(nameof(BackButtonIconText), string.Empty);
        public static readonly BindableProperty BackButtonTextProperty = Create(nameof(BackButtonText), string.Empty);
        public static readonly BindableProperty NextButtonCommandProperty = Create<ICommand?>(nameof(NextButtonCommand));
        public static readonly BindableProperty NextButtonIconTextProperty = Create(nameof(NextButtonIconText), string.Empty);
        public static readonly BindableProperty NextButtonTextProperty = Create(nameof(NextButtonText), string.Empty);
        public static readonly BindableProperty TitleLabelTextProperty = Create<string?>(nameof(TitleLabelText));
        public static readonly BindableProperty TitleLabelFormattedStringProperty = Create<FormattedString?>(nameof(TitleLabelFormattedString));

        public ICommand? BackButtonCommand { get => (ICommand?)GetValue(BackButtonCommandProperty); set => SetValue(BackButtonCommandProperty, value); }
        public string BackButtonIconText { get => (string)GetValue(BackButtonIconTextProperty); set => SetValue(BackButtonIconTextProperty, value); }
        public string BackButtonText { get => (string)GetValue(BackButtonTextProperty); set => SetValue(BackButtonTextProperty, value); }
        public ICommand? NextButtonCommand { get => (ICommand?)GetValue(NextButtonCommandProperty); set => SetValue(NextButtonCommandProperty, value); }
        public string NextButtonIconText { get => (string)GetValue(NextButtonIconTextProperty); set => SetValue(NextButtonIconTextProperty, value); }
        public string NextButtonText { get => (string)GetValue(NextButtonTextProperty); set => SetValue(NextButtonTextProperty, value); }
        public string? TitleLabelText { get => (string?)GetValue(TitleLabelTextProperty); set => SetValue(TitleLabelTextProperty, value); }
        /// <summary>A formatted title; it wins over <see cref="TitleLabelText"/>.</summary>
        public FormattedString? TitleLabelFormattedString { get => (FormattedString?)GetValue(TitleLabelFormattedStringProperty); set => SetValue(TitleLabelFormattedStringProperty, value); }
        #endregion

        #region Constructor
        public SwitchHeaderContentView()
        {
            // Both buttons are built the same way, each from the names of its own three
            // properties. Swapping a name here would wire a button to the other side's text, icon
            // or command.
            Button back = HeaderButton.Create(this, nameof(BackButtonText), nameof(BackButtonIconText), nameof(BackButtonCommand), null);
            Button next = HeaderButton.Create(this, nameof(NextButtonText), nameof(NextButtonIconText), nameof(NextButtonCommand), null);
            Label title = new() { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
            // The title properties are bound with this view as source, not the binding context, so
            // the label follows the header's own properties whatever view model the page has.
            title.SetBinding(Label.TextProperty, new Binding(nameof(TitleLabelText), source: this));
            title.SetBinding(Label.FormattedTextProperty, new Binding(nameof(TitleLabelFormattedString), source: this));
            // The back button stays in the grid's default column 0, so only the title and the next
            // button need a column set.
            Grid.SetColumn(title, 1);
            Grid.SetColumn(next, 2);
            // The Auto columns shrink to the buttons and the Star column gives the title all the
            // width that is left. Its centred alignment then keeps the text in the middle of the
            // space between the buttons, even when the buttons differ in width.
            Content = new Grid
            {
                ColumnDefinitions = { new(GridLength.Auto), new(GridLength.Star), new(GridLength.Auto) },
                Children = { back, title, next },
            };
        }
        #endregion
    }
}
