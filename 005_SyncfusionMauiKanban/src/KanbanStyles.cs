namespace Syncfusion.Maui.Kanban
{
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Colours of the drawn column header.
    /// </summary>
    internal class KanbanHeaderStyle : Element
    {
        internal static readonly BindableProperty HeaderBackgroundProperty =
            BindableProperty.Create(nameof(HeaderBackground), typeof(Brush), typeof(KanbanHeaderStyle), null, defaultValueCreator: _ => new SolidColorBrush(Color.FromArgb("#F7F2FB")));

        internal static readonly BindableProperty TitleTextColorProperty =
            BindableProperty.Create(nameof(TitleTextColor), typeof(Color), typeof(KanbanHeaderStyle), Color.FromArgb("#1C1B1F"));

        internal static readonly BindableProperty InfoTextColorProperty =
            BindableProperty.Create(nameof(InfoTextColor), typeof(Color), typeof(KanbanHeaderStyle), Color.FromArgb("#49454F"));

        /// <summary>
        /// Initializes a new instance of the <see cref="KanbanHeaderStyle"/> class; a theme's colours replace the defaults.
        /// </summary>
        public KanbanHeaderStyle()
        {
            SetDynamicResource(TitleTextColorProperty, "SfKanbanHeaderTitleTextColor");
            SetDynamicResource(InfoTextColorProperty, "SfKanbanHeaderInfoTextColor");
        }

        /// <summary>Gets or sets the background of the header.</summary>
        public Brush? HeaderBackground
        {
            get => (Brush?)GetValue(HeaderBackgroundProperty);
            set => SetValue(HeaderBackgroundProperty, value);
        }

        /// <summary>Gets or sets the colour of the title.</summary>
        public Color TitleTextColor
        {
            get => (Color)GetValue(TitleTextColorProperty);
            set => SetValue(TitleTextColorProperty, value);
        }

        /// <summary>Gets or sets the colour of the count and the limits.</summary>
        public Color InfoTextColor
        {
            get => (Color)GetValue(InfoTextColorProperty);
            set => SetValue(InfoTextColorProperty, value);
        }
    }

    /// <summary>
    /// Font and colour of a text drawn in the column header.
    /// </summary>
    internal class KanbanTextStyle : Element, Syncfusion.Maui.Graphics.Internals.ITextElement
    {
        /// <summary>Gets or sets the colour of the text.</summary>
        public Color TextColor { get; set; } = Colors.Black;

        /// <summary>Gets or sets the font attributes of the text.</summary>
        public FontAttributes FontAttributes { get; set; }

        /// <summary>Gets or sets the font size; the header measures its texts at 14.</summary>
        public double FontSize { get; set; } = 14;

        /// <summary>Gets or sets the font family, empty for the platform's font.</summary>
        public string FontFamily { get; set; } = string.Empty;
    }

    /// <summary>
    /// The bar under a column header that shows whether the column keeps its minimum and maximum card limits.
    /// </summary>
    public class KanbanErrorBarSettings : Element
    {
        /// <summary>Identifies the <see cref="Fill"/> bindable property.</summary>
        public static readonly BindableProperty FillProperty =
            BindableProperty.Create(nameof(Fill), typeof(Brush), typeof(KanbanErrorBarSettings), null, defaultValueCreator: _ => new SolidColorBrush(Color.FromArgb("#00B75D")));

        /// <summary>Identifies the <see cref="MinValidationFill"/> bindable property.</summary>
        public static readonly BindableProperty MinValidationFillProperty =
            BindableProperty.Create(nameof(MinValidationFill), typeof(Brush), typeof(KanbanErrorBarSettings), null, defaultValueCreator: _ => new SolidColorBrush(Color.FromArgb("#F2A20C")));

        /// <summary>Identifies the <see cref="MaxValidationFill"/> bindable property.</summary>
        public static readonly BindableProperty MaxValidationFillProperty =
            BindableProperty.Create(nameof(MaxValidationFill), typeof(Brush), typeof(KanbanErrorBarSettings), null, defaultValueCreator: _ => new SolidColorBrush(Color.FromArgb("#E0301E")));

        /// <summary>Identifies the <see cref="Height"/> bindable property.</summary>
        public static readonly BindableProperty HeightProperty =
            BindableProperty.Create(nameof(Height), typeof(double), typeof(KanbanErrorBarSettings), 4d);

        /// <summary>Gets or sets the bar's fill while the card count is within the limits.</summary>
        public Brush? Fill
        {
            get => (Brush?)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        /// <summary>Gets or sets the bar's fill while the column holds fewer cards than its minimum.</summary>
        public Brush? MinValidationFill
        {
            get => (Brush?)GetValue(MinValidationFillProperty);
            set => SetValue(MinValidationFillProperty, value);
        }

        /// <summary>Gets or sets the bar's fill while the column holds more cards than its maximum.</summary>
        public Brush? MaxValidationFill
        {
            get => (Brush?)GetValue(MaxValidationFillProperty);
            set => SetValue(MaxValidationFillProperty, value);
        }

        /// <summary>Gets or sets the height of the bar; 0 or less hides it.</summary>
        public double Height
        {
            get => (double)GetValue(HeightProperty);
            set => SetValue(HeightProperty, value);
        }

        /// <summary>Gets or sets the brush last chosen for the bar.</summary>
        internal SolidColorBrush? ErrorBarBrush { get; set; }
    }

    /// <summary>
    /// Look of a collapsed column (bound by CollapsedView.xaml).
    /// </summary>
    internal class CollapsedViewStyle : Element
    {
        public Brush Stroke { get; set; } = new SolidColorBrush(Color.FromArgb("#CAC4D0"));

        public Brush CollapseViewBackground { get; set; } = new SolidColorBrush(Color.FromArgb("#F7F2FB"));

        public CornerRadius BorderRadius { get; set; } = new CornerRadius(8);

        public Color ExpanderTextColor { get; set; } = Color.FromArgb("#1C1B1F");

        public double ExpanderFontSize { get; set; } = 24;

        public Thickness ExpanderMargin { get; set; } = new Thickness(0, 8);

        public Color InfoTextColor { get; set; } = Color.FromArgb("#49454F");

        /// <summary>Gets or sets the turn of the title and count; the collapsed column's layout stacks labels turned by -90.</summary>
        public double LabelRotation { get; set; } = -90;

        public Color TitleTextColor { get; set; } = Color.FromArgb("#1C1B1F");
    }

    /// <summary>
    /// The board's default theme: the resources its views look up by key, with the colours the views use when no
    /// theme is loaded.
    /// </summary>
    internal class SfKanbanStyles : ResourceDictionary
    {
        public SfKanbanStyles()
        {
            static SolidColorBrush Brush(string color) => new SolidColorBrush(Color.FromArgb(color));

            Add("SfKanbanColumnBackgroundColor", Brush("#F7F2FB"));
            Add("SfKanbanHeaderCollapsedBackgroundColor", Brush("#F7F2FB"));
            Add("SfKanbanCardBackgroundColor", Brush("#FFFBFE"));
            Add("SfKanbanCardBorderColor", Brush("#CAC4D0"));
            Add("SfKanbanCardTagBackgroundColor", Brush("#EEE8F4"));
            Add("SfKanbanCardPlaceholder", Brush("#F3EDF7"));
            Add("SfKanbanCardPlaceholderStroke", Brush("#CAC4D0"));
            Add("SfKanbanHeaderTitleTextColor", Color.FromArgb("#1C1B1F"));
            Add("SfKanbanHeaderInfoTextColor", Color.FromArgb("#49454F"));
            Add("SfKanbanNoItemTextColor", Color.FromArgb("#49454F"));
            Add("SfKanbanCardTitleColor", Color.FromArgb("#1C1B1F"));
            Add("SfKanbanCardTextColor", Color.FromArgb("#1C1B1F"));
            Add("SfKanbanCardTagTextColor", Color.FromArgb("#1C1B1F"));
        }
    }
}
