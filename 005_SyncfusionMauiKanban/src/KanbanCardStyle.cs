using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Themes;
using PropertyChangedFunc = Microsoft.Maui.Controls.BindableProperty.BindingPropertyChangedDelegate;
using CoerceValueFunc = Microsoft.Maui.Controls.BindableProperty.CoerceValueDelegate;
using CreateDefaultValueFunc = Microsoft.Maui.Controls.BindableProperty.CreateDefaultValueDelegate;

namespace Syncfusion.Maui.Kanban
{
    /// /// /// 
    /// Represents the theme styles of the kanban card.
    /// /// /// 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    internal class KanbanCardStyle : Element, IThemeElement
    {
        #region Constructor

        /// /// /// 
        /// Initializes a new instance of the  class.
        /// /// /// 
        public KanbanCardStyle()
        {
            // The theme resources are hooked up here so that theme values can replace the built-in
            // defaults from the moment the instance exists. The defaults come from the default
            // value creators, which apply only when no other value has been set.
            InitializeTheme();
        }

        #endregion

        #region BindableProperty

        #region CardBackgroundProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty CardBackgroundProperty =
            BindableProperty.Create(nameof(CardBackground), typeof(Brush), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, BackgroundDefaultValueCreator);

        #endregion

        #region FillStrokeBrushProperty
        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty CardStrokeBrushProperty =
            BindableProperty.Create(nameof(CardStrokeBrush), typeof(Brush), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, CardStrokeDefaultValueCreator);

        #endregion

        #region CardMinimumHeightProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty CardMinimumHeightProperty =
            BindableProperty.Create(nameof(CardMinimumHeight), typeof(double), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return 88d; });

        #endregion

        #region CardMaximumHeightProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty CardMaximumHeightProperty =
            BindableProperty.Create(nameof(CardMaximumHeight), typeof(double), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return 176d; });

        #endregion

        #region CardCornerRadiusProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty CardCornerRadiusProperty =
            BindableProperty.Create(nameof(CardCornerRadius), typeof(CornerRadius), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return new CornerRadius(8); });

        #endregion

        #region TitleTextProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty TitleTextColorProperty =
            BindableProperty.Create(nameof(TitleTextColor), typeof(Color), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, TitleTextDefaultValueCreator);

        #endregion

        #region TitleSizeProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty TitleSizeProperty =
            BindableProperty.Create(nameof(TitleSize), typeof(double), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return 14d; });

        #endregion

        #region TitleMaxLineProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty TitleMaxLineProperty =
            BindableProperty.Create(nameof(TitleMaxLine), typeof(int), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return 1; });

        #endregion

        #region TitleCharacterSpacingProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty TitleCharacterSpacingProperty =
            BindableProperty.Create(nameof(TitleCharacterSpacing), typeof(double), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return 0.15d; });

        #endregion

        #region TitleLineBreakModeProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty TitleLineBreakModeProperty =
            BindableProperty.Create(nameof(TitleLineBreakMode), typeof(LineBreakMode), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return LineBreakMode.TailTruncation; });

        #endregion

        #region TitleFontAttributesProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty TitleFontAttributesProperty =
            BindableProperty.Create(nameof(TitleFontAttributes), typeof(FontAttributes), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return FontAttributes.Bold; });

        #endregion

        #region DescriptionTextColorProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty DescriptionTextColorProperty =
            BindableProperty.Create(nameof(DescriptionTextColor), typeof(Color), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, DescriptionTextColorDefaultValueCreator);

        #endregion

        #region FontSizeProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return 14d; });

        #endregion

        #region DesMaxLineProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty DesMaxLineProperty =
            BindableProperty.Create(nameof(DesMaxLine), typeof(int), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return 4; });

        #endregion

        #region DesCharacterSpacingProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty DesCharacterSpacingProperty =
            BindableProperty.Create(nameof(DesCharacterSpacing), typeof(double), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return 0.25d; });

        #endregion

        #region DesLineBreakModeProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty DesLineBreakModeProperty =
            BindableProperty.Create(nameof(DesLineBreakMode), typeof(LineBreakMode), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return LineBreakMode.TailTruncation; });

        #endregion

        #region DesFontAttributesProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty DesFontAttributesProperty =
            BindableProperty.Create(nameof(DesFontAttributes), typeof(FontAttributes), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return FontAttributes.None; });

        #endregion

        #region FontFamilyProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return "Roboto"; });

        #endregion

        #region TagBackgroundProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty TagBackgroundProperty =
            BindableProperty.Create(nameof(TagBackground), typeof(Brush), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, TagBackgroundDefaultValueCreator);

        #endregion

        #region TagTextColorProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty TagTextColorProperty =
            BindableProperty.Create(nameof(TagTextColor), typeof(Color), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, TagTextDefaultValueCreator);

        #endregion

        #region TagHeightProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty TagHeightProperty =
            BindableProperty.Create(nameof(TagHeight), typeof(double), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return 24d; });

        #endregion

        #region TagMaxLineProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty TagMaxLineProperty =
            BindableProperty.Create(nameof(TagMaxLine), typeof(int), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return 1; });

        #endregion

        #region TagSpacingProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty TagSpacingProperty =
            BindableProperty.Create(nameof(TagSpacing), typeof(double), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return 2d; });

        #endregion

        #region TagCharacterSpacingProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty TagCharacterSpacingProperty =
            BindableProperty.Create(nameof(TagCharacterSpacing), typeof(double), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return 0.25d; });

        #endregion

        #region TagMarginProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty TagMarginProperty =
            BindableProperty.Create(nameof(TagMargin), typeof(Thickness), typeof(KanbanCardStyle), null, BindingMode.TwoWay, null, null, null, null, bindable => { return new Thickness(4, 2, 5, 2); });

        #endregion

        #region TagCornerRadiusProperty

        /// /// /// 
        /// Identifies the  bindable property.
        /// /// /// 
        /// /// /// The identifier for the  bindable property.
        public static readonly BindableProperty TagCornerRadiusProperty =
            BindableProperty.Create(nameof(TagCornerRadius), typeof(CornerRadius), typeof(KanbanCardStyle), new CornerRadius(2), BindingMode.TwoWay);

        #endregion

        #endregion

        #region Properties

        /// /// /// 
        /// Gets or sets the background of the card.
        /// /// /// 
        public Brush CardBackground
        {
            get { return (Brush)GetValue(CardBackgroundProperty); }
            // All properties are registered with TwoWay binding. A value set here is pushed back
            // to a bound source as well as read from it.
            set { SetValue(CardBackgroundProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the stroke of the card.
        /// /// /// 
        public Brush CardStrokeBrush
        {
            get { return (Brush)GetValue(CardStrokeBrushProperty); }
            set { SetValue(CardStrokeBrushProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the mininum height of the card.
        /// /// /// 
        public double CardMinimumHeight
        {
            // The property is registered with a null default, so this unboxing cast works only
            // because the default value creator supplies 88d. Removing that creator would make the
            // getter throw on an unset value. The same holds for every double, int and enum
            // property here.
            get { return (double)GetValue(CardMinimumHeightProperty); }
            set { SetValue(CardMinimumHeightProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the maximum height of the card.
        /// /// /// 
        public double CardMaximumHeight
        {
            // The defaults are 88 for the minimum and 176 for the maximum, so a card can grow to
            // twice its minimum height. Neither setter checks the other value, so keep the minimum
            // at or below the maximum when changing either.
            get { return (double)GetValue(CardMaximumHeightProperty); }
            set { SetValue(CardMaximumHeightProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the corner radius of the card.
        /// /// /// 
        public CornerRadius CardCornerRadius
        {
            // The default CornerRadius(8) rounds all four corners equally. It comes from a
            // creator, so each instance gets its own value.
            get { return (CornerRadius)GetValue(CardCornerRadiusProperty); }
            set { SetValue(CardCornerRadiusProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the color of the title text.
        /// /// /// 
        public Color TitleTextColor
        {
            get { return (Color)GetValue(TitleTextColorProperty); }
            set { SetValue(TitleTextColorProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the size of the title text.
        /// /// /// 
        public double TitleSize
        {
            get { return (double)GetValue(TitleSizeProperty); }
            set { SetValue(TitleSizeProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the maximum line of the title text.
        /// /// /// 
        public int TitleMaxLine
        {
            // The default of 1 line, together with TailTruncation, cuts a long title to a single
            // line that ends in an ellipsis.
            get { return (int)GetValue(TitleMaxLineProperty); }
            set { SetValue(TitleMaxLineProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the character spacing of the title text.
        /// /// /// 
        public double TitleCharacterSpacing
        {
            get { return (double)GetValue(TitleCharacterSpacingProperty); }
            set { SetValue(TitleCharacterSpacingProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the truncation type of the title text.
        /// /// /// 
        public LineBreakMode TitleLineBreakMode
        {
            get { return (LineBreakMode)GetValue(TitleLineBreakModeProperty); }
            set { SetValue(TitleLineBreakModeProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the font style of the title text.
        /// /// /// 
        public FontAttributes TitleFontAttributes
        {
            get { return (FontAttributes)GetValue(TitleFontAttributesProperty); }
            set { SetValue(TitleFontAttributesProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the color of the description text.
        /// /// /// 
        public Color DescriptionTextColor
        {
            get { return (Color)GetValue(DescriptionTextColorProperty); }
            set { SetValue(DescriptionTextColorProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the size of the description text.
        /// /// /// 
        public double FontSize
        {
            // Despite the general name, this is the description text size. The title size is set
            // separately through TitleSize, and both default to 14.
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the maximum line of the description text.
        /// /// /// 
        public int DesMaxLine
        {
            // The default of 4 lines, with TailTruncation, caps the description at four lines
            // before it is truncated.
            get { return (int)GetValue(DesMaxLineProperty); }
            set { SetValue(DesMaxLineProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the character spacing of the description text.
        /// /// /// 
        public double DesCharacterSpacing
        {
            get { return (double)GetValue(DesCharacterSpacingProperty); }
            set { SetValue(DesCharacterSpacingProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the truncation type of the description text.
        /// /// /// 
        public LineBreakMode DesLineBreakMode
        {
            get { return (LineBreakMode)GetValue(DesLineBreakModeProperty); }
            set { SetValue(DesLineBreakModeProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the font style of the description text.
        /// /// /// 
        public FontAttributes DesFontAttributes
        {
            get { return (FontAttributes)GetValue(DesFontAttributesProperty); }
            set { SetValue(DesFontAttributesProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the font family of the title and description text.
        /// /// /// 
        public string FontFamily
        {
            // The default is the family name "Roboto", which is used for both title and
            // description text. The name must match a font family the app can resolve.
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the background of the Tag.
        /// /// /// 
        public Brush TagBackground
        {
            get { return (Brush)GetValue(TagBackgroundProperty); }
            set { SetValue(TagBackgroundProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the text color of the tag.
        /// /// /// 
        public Color TagTextColor
        {
            get { return (Color)GetValue(TagTextColorProperty); }
            set { SetValue(TagTextColorProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the height of the tag.
        /// /// /// 
        public double TagHeight
        {
            // A tag's default height of 24 plus the default vertical margin of 4 gives 28 units
            // for each row of tags.
            get { return (double)GetValue(TagHeightProperty); }
            set { SetValue(TagHeightProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the maximum line of the tag text.
        /// /// /// 
        public int TagMaxLine
        {
            get { return (int)GetValue(TagMaxLineProperty); }
            set { SetValue(TagMaxLineProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the spacing of the tag collection.
        /// /// /// 
        public double TagSpacing
        {
            // This spacing, 2 by default, is separate from TagMargin. The gap seen between two
            // tags can include both.
            get { return (double)GetValue(TagSpacingProperty); }
            set { SetValue(TagSpacingProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the character spacing of the tag collection.
        /// /// /// 
        public double TagCharacterSpacing
        {
            get { return (double)GetValue(TagCharacterSpacingProperty); }
            set { SetValue(TagCharacterSpacingProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the margin of the tag.
        /// /// /// 
        public Thickness TagMargin
        {
            // The default Thickness(4, 2, 5, 2) is left 4, top 2, right 5 and bottom 2. That adds
            // 9 units across and 4 units down around each tag.
            get { return (Thickness)GetValue(TagMarginProperty); }
            set { SetValue(TagMarginProperty, value); }
        }

        /// /// /// 
        /// Gets or sets the corner radius of the Tag.
        /// /// /// 
        public CornerRadius TagCornerRadius
        {
            // Unlike the other properties, this one uses a plain static default of
            // CornerRadius(2). That is safe to share because CornerRadius is a value type, and
            // each read yields a copy.
            get { return (CornerRadius)GetValue(TagCornerRadiusProperty); }
            set { SetValue(TagCornerRadiusProperty, value); }
        }
        #endregion

        #region Internal Events

        /// <summary>
        /// IThemeElement requires this handler. Nothing is done here on a control theme change; any
        /// restyling shows up only as new property values.
        /// </summary>
        void IThemeElement.OnControlThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <summary>
        /// This handler is also required by the interface and, like the control handler, does
        /// nothing on a common theme change.
        /// </summary>
        void IThemeElement.OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        #endregion

        #region Methods

        private static object BackgroundDefaultValueCreator(BindableObject bindable)
        {
            // A default value creator runs per instance, so each style object gets its own brush.
            // A single static brush would be shared by every card style. The hex string has six
            // digits, so the colour is fully opaque.
            return new SolidColorBrush(Color.FromArgb("#FFFBFE"));
        }

        private static object TagBackgroundDefaultValueCreator(BindableObject bindable)
        {
            // A fresh brush is built on every call, for the same per-instance reason as the card
            // background.
            return new SolidColorBrush(Color.FromArgb("#EEE8F4"));
        }

        private static object CardStrokeDefaultValueCreator(BindableObject bindable)
        {
            // A fresh brush is built on every call, for the same per-instance reason as the card
            // background.
            return new SolidColorBrush(Color.FromArgb("#CAC4D0"));
        }

        private static object TitleTextDefaultValueCreator(BindableObject bindable)
        {
            return Color.FromArgb("#1C1B1F"); ;
        }

        private static object DescriptionTextColorDefaultValueCreator(BindableObject bindable)
        {
            // The description text has the same default colour as the title and tag text. Changing
            // one default does not change the others, because each has its own creator.
            return Color.FromArgb("#1C1B1F");
        }

        private static object TagTextDefaultValueCreator(BindableObject bindable)
        {
            // The tag text default matches the title and description text colour. Each creator is
            // independent, so keep them in step by hand if one changes.
            return Color.FromArgb("#1C1B1F");
        }
        private void InitializeTheme()
        {
            // "SfKanbanTheme" is the resource key for this element's theme. Renaming it breaks the
            // link to the theme resources, and every property falls back to its coded default.
            ThemeElement.InitializeThemeResources(this, "SfKanbanTheme");
        }
        #endregion
    }
}
