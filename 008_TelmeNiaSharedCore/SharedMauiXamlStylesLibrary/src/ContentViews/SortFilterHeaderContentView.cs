/*
 * Builds a one-row header with a sort button on the left and, on the right, a filter button and a
 * clear button. All three buttons come from HeaderButton.Create, which binds their text, glyph,
 * command and parameter by property name to this view. The filter button shows while
 * ShowFilterButton is true, and the clear button only while IsFiltered is true. Because the
 * bindings use the view itself as source, a page sets these properties, often by binding them to a
 * list's commands and filter state, and the buttons follow every later change.
 */
using System.Windows.Input;

namespace TelmeNia.Shared.ContentViews
{
    /// <summary>
    /// The header row of a searchable list: a sort button, a filter button and, while the list is filtered, a
    /// button that clears the filter. Each button runs its command with its parameter.
    /// </summary>
    public class SortFilterHeaderContentView : ContentView
    {
        #region Bindable properties
        /// <summary>
        /// Properties made here use the default OneWay binding mode, and value defaults to null for
        /// the command and parameter types.
        /// </summary>
        static BindableProperty Create<T>(string name, T value = default!) => BindableProperty.Create(name, typeof(T), typeof(SortFilterHeaderContentView), value);

        public static readonly BindableProperty SortButtonCommandProperty = Create<ICommand?>(nameof(SortButtonCommand));
        public static readonly BindableProperty SortButtonParameterProperty = Create<object?>(nameof(SortButtonParameter));
        public static readonly BindableProperty SortButtonIconTextProperty = Create(nameof(SortButtonIconText), string.Empty);
        public static readonly BindableProperty SortButtonTextProperty = Create(nameof(SortButtonText), string.Empty);
        public static readonly BindableProperty FilterButtonCommandProperty = Create<ICommand?>(nameof(FilterButtonCommand));
        public static readonly BindableProperty FilterButtonParameterProperty = Create<object?>(nameof(FilterButtonParameter));
        public static readonly BindableProperty FilterButtonIconTextProperty = Create(nameof(FilterButtonIconText), string.Empty);
        public static readonly BindableProperty FilterButtonTextProperty = Create(nameof(FilterButtonText), string.Empty);
        public static readonly BindableProperty ClearButtonCommandProperty = Create<ICommand?>(nameof(ClearButtonCommand));
        public static readonly BindableProperty ClearButtonParameterProperty = Create<object?>(nameof(ClearButtonParameter));
        public static readonly BindableProperty ClearButtonIconTextProperty = Create(nameof(ClearButtonIconText), string.Empty);
        /// <summary>
        /// With the default false, the clear button starts hidden.
        /// </summary>
        public static readonly BindableProperty IsFilteredProperty = Create(nameof(IsFiltered), false);
        /// <summary>
        /// With the default true, the filter button shows unless a page turns it off.
        /// </summary>
        public static readonly BindableProperty ShowFilterButtonProperty = Create(nameof(ShowFilterButton), true);

        public ICommand? SortButtonCommand { get => (ICommand?)GetValue(SortButtonCommandProperty); set => SetValue(SortButtonCommandProperty, value); }
        public object? SortButtonParameter { get => GetValue(SortButtonParameterProperty); set => SetValue(SortButtonParameterProperty, value); }
        public string SortButtonIconText { get => (string)GetValue(SortButtonIconTextProperty); set => SetValue(SortButtonIconTextProperty, value); }
        public string SortButtonText { get => (string)GetValue(SortButtonTextProperty); set => SetValue(SortButtonTextProperty, value); }
        public ICommand? FilterButtonCommand { get => (ICommand?)GetValue(FilterButtonCommandProperty); set => SetValue(FilterButtonCommandProperty, value); }
        public object? FilterButtonParameter { get => GetValue(FilterButtonParameterProperty); set => SetValue(FilterButtonParameterProperty, value); }
        public string FilterButtonIconText { get => (string)GetValue(FilterButtonIconTextProperty); set => SetValue(FilterButtonIconTextProperty, value); }
        public string FilterButtonText { get => (string)GetValue(FilterButtonTextProperty); set => SetValue(FilterButtonTextProperty, value); }
        public ICommand? ClearButtonCommand { get => (ICommand?)GetValue(ClearButtonCommandProperty); set => SetValue(ClearButtonCommandProperty, value); }
        public object? ClearButtonParameter { get => GetValue(ClearButtonParameterProperty); set => SetValue(ClearButtonParameterProperty, value); }
        public string ClearButtonIconText { get => (string)GetValue(ClearButtonIconTextProperty); set => SetValue(ClearButtonIconTextProperty, value); }
        /// <summary>While true, the clear button shows.</summary>
        public bool IsFiltered { get => (bool)GetValue(IsFilteredProperty); set => SetValue(IsFilteredProperty, value); }
        public bool ShowFilterButton { get => (bool)GetValue(ShowFilterButtonProperty); set => SetValue(ShowFilterButtonProperty, value); }
        #endregion

        #region Constructor
        public SortFilterHeaderContentView()
        {
            // The sort button sets no column, so it lands in column 0.
            Button sort = HeaderButton.Create(this, nameof(SortButtonText), nameof(SortButtonIconText), nameof(SortButtonCommand), nameof(SortButtonParameter));
            Button filter = HeaderButton.Create(this, nameof(FilterButtonText), nameof(FilterButtonIconText), nameof(FilterButtonCommand), nameof(FilterButtonParameter));
            filter.SetBinding(IsVisibleProperty, new Binding(nameof(ShowFilterButton), source: this));
            // A null text path gives a glyph-only clear button, and a null parameter path would
            // leave its CommandParameter unset.
            Button clear = HeaderButton.Create(this, null, nameof(ClearButtonIconText), nameof(ClearButtonCommand), nameof(ClearButtonParameter));
            clear.SetBinding(IsVisibleProperty, new Binding(nameof(IsFiltered), source: this));
            Grid.SetColumn(filter, 2);
            // Star column 1 holds nothing and takes the spare width, which pushes the filter and
            // clear buttons to the right edge.
            Grid.SetColumn(clear, 3);
            Content = new Grid
            {
                ColumnDefinitions = { new(GridLength.Auto), new(GridLength.Star), new(GridLength.Auto), new(GridLength.Auto) },
                Padding = new Thickness(8, 0),
                Children = { sort, filter, clear },
            };
        }
        #endregion
    }

    /// <summary>
    /// A transparent header button: its text with an icon glyph of the Material Design font (or only the glyph).
    /// </summary>
    static class HeaderButton
    {
        /// <summary>
        /// Builds one header button whose text, glyph, command and optional parameter are bound by
        /// property name to the owner, so the owner's later changes reach the button. With a text
        /// path, the button shows that text plus a 20-unit glyph image. With a null text path, the
        /// button's own text becomes the glyph, drawn in the icon font.
        /// </summary>
        internal static Button Create(BindableObject owner, string? textPath, string iconPath, string commandPath, string? parameterPath)
        {
            Button button = new() { BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent, VerticalOptions = LayoutOptions.Center, Padding = new Thickness(8, 0) };
            // Text is black under the light app theme and white under the dark one, and it
            // switches when the theme changes.
            button.SetAppThemeColor(Button.TextColorProperty, Microsoft.Maui.Graphics.Colors.Black, Microsoft.Maui.Graphics.Colors.White);
            if (textPath is null)
            {
                // Only the glyph: the button's own text, in the icon font.
                button.FontFamily = "MaterialDesignIcons";
                // Here the glyph string itself is the button text, so the font family set above is
                // what turns it into an icon.
                button.SetBinding(Button.TextProperty, new Binding(iconPath, source: owner));
            }
            else
            {
                button.SetBinding(Button.TextProperty, new Binding(textPath, source: owner));
                // The glyph becomes an image beside the text, so the label keeps the button's
                // normal font.
                FontImageSource icon = new() { FontFamily = "MaterialDesignIcons", Size = 20 };
                icon.SetBinding(FontImageSource.GlyphProperty, new Binding(iconPath, source: owner));
                // The icon follows the same light and dark colours as the text.
                icon.SetAppThemeColor(FontImageSource.ColorProperty, Microsoft.Maui.Graphics.Colors.Black, Microsoft.Maui.Graphics.Colors.White);
                button.ImageSource = icon;
            }
            button.SetBinding(Button.CommandProperty, new Binding(commandPath, source: owner));
            // When there is no parameter path, the button runs its command with a null parameter.
            if (parameterPath is not null)
                button.SetBinding(Button.CommandParameterProperty, new Binding(parameterPath, source: owner));
            return button;
        }
    }
}
