using System;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.AIAssistView.Internals;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// Bindable style holder for one SfAIAssistView. It derives from Element so it can hold
    /// bindable properties and take dynamic resources. It implements IThemeElement so theme changes
    /// come back through SetStyle. Each property starts at the default in its Create call, and
    /// SetStyle then rebinds it to a theme resource key.
    /// </summary>
    internal class AssistStyle : Element, Syncfusion.Maui.Themes.IThemeElement
    {
        /// <summary>
        /// This is null only if no view was ever assigned. The property-changed callbacks still
        /// test it, and they test AssistViewChat and InputView too, because style values can change
        /// before those parts of the view exist.
        /// </summary>
        private SfAIAssistView? assistView;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssistStyle"/> class.
        /// </summary>
        /// <param name="sfAIAssistView">The assist view that owns the style.</param>
        public AssistStyle(SfAIAssistView sfAIAssistView)
        {
            // The owner is stored before the theme resources are set up. Any property-changed
            // callback raised while the theme is applied can then reach the view instead of
            // stopping at a null owner.
            assistView = sfAIAssistView;
            // The key names the control's theme dictionary. The SfAIAssistView resource keys used
            // in SetStyle are looked up against it, so renaming one without the other leaves every
            // property on its built-in default.
            Syncfusion.Maui.Themes.ThemeElement.InitializeThemeResources(this, "SfAIAssistViewTheme");
        }

        #region ThemeElement

        /// <summary>
        /// Handles the change in common theme styling.
        /// </summary>
        /// <param name="oldTheme">The old theme.</param>
        /// <param name="newTheme">The new theme.</param>
        void Syncfusion.Maui.Themes.IThemeElement.OnCommonThemeChanged(string oldTheme, string newTheme)
        {
            // A common theme change and a control theme change both rebind every property. Neither
            // handler uses the old or new theme name.
            SetStyle();
        }

        /// <summary>
        /// Handles the change in theme styling.
        /// </summary>
        /// <param name="oldTheme">The old theme.</param>
        /// <param name="newTheme">The new theme.</param>
        void Syncfusion.Maui.Themes.IThemeElement.OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // This does the same full rebinding as the common theme handler. Keep the two in step
            // so that switching either theme gives the same result.
            SetStyle();
        }
        #endregion

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewBackground.
        /// </summary>
        /// <value>It accepts <see cref="Brush" /> value and its default value is "#FFFBFE". </value>
        public static readonly BindableProperty AIAssistViewBackgroundProperty =
            BindableProperty.Create(nameof(AIAssistViewBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Color.FromArgb("#FFFBFE")), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the header text <see cref="Color"/> of the AssistView.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "#1C1B1F". </value>
        public static readonly BindableProperty HeaderTextColorProperty =
            BindableProperty.Create(nameof(HeaderTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#1C1B1F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the header text font family in the AssistView. 
        /// </summary>
        /// <value>It accepts <see cref="String" /> value and default value is null.</value>
        public static readonly BindableProperty HeaderFontFamilyProperty =
            BindableProperty.Create(nameof(HeaderFontFamily), typeof(string), typeof(AssistStyle), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the header text font attributes in the AssistView. 
        /// </summary>
        /// <value>It accepts <see cref="FontAttributes" /> value and default value is <see cref="FontAttributes.None"/>.</value>
        public static readonly BindableProperty HeaderFontAttributesProperty =
            BindableProperty.Create(nameof(HeaderFontAttributes), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.None, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the header text font size in the AssistView. 
        /// </summary>
        /// <value>It accepts <see cref="Double" /> value and default value is 14.</value>
        public static readonly BindableProperty HeaderFontSizeProperty =
             BindableProperty.Create(nameof(HeaderFontSize), typeof(double), typeof(AssistStyle), 14d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the NormalActionViewBackground.
        /// </summary>
        /// <value>It accepts <see cref="Background" /> value and default value is "Transparent". </value>
        public static readonly BindableProperty NormalActionViewBackgroundProperty =
            BindableProperty.Create(nameof(NormalActionViewBackground), typeof(Color), typeof(AssistStyle), Colors.Transparent, BindingMode.TwoWay, propertyChanged: OnNormalActionViewBackgroundChanged);

        /// <summary>
        /// Gets or sets the visual attributes of the HoverActionViewBackground.
        /// </summary>
        /// <value>It accepts <see cref="Background" /> value and default value is "#1449454F". </value>
        public static readonly BindableProperty HoverActionViewBackgroundProperty =
            BindableProperty.Create(nameof(HoverActionViewBackground), typeof(Color), typeof(AssistStyle), Color.FromArgb("#1449454F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the PressedActionViewBackground.
        /// </summary>
        /// <value> It accepts <see cref="Background" /> value and default value is "#1F49454F". </value>
        public static readonly BindableProperty PressedActionViewBackgroundProperty =
            BindableProperty.Create(nameof(PressedActionViewBackground), typeof(Color), typeof(AssistStyle), Color.FromArgb("#1F49454F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the NormalActionViewIconColor.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "#49454F". </value>
        public static readonly BindableProperty NormalActionViewIconColorProperty =
            BindableProperty.Create(nameof(NormalActionViewIconColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the SelectedLikeIconColor.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and default value is "#6750A4". </value>
        public static readonly BindableProperty SelectedLikeIconColorProperty =
            BindableProperty.Create(nameof(SelectedLikeIconColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the SelectedDislikeIconColor.
        /// </summary>
        /// <value> It accepts <see cref="Color" /> value and default value is "#6750A4". </value>
        public static readonly BindableProperty SelectedDislikeIconColorProperty =
            BindableProperty.Create(nameof(SelectedDislikeIconColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the RequestItemEditingBorder.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and default value is "#6750A4". </value>
        public static readonly BindableProperty RequestItemEditingBorderProperty =
            BindableProperty.Create(nameof(RequestItemEditingBorder), typeof(Color), typeof(AssistStyle), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the RequestItemBackground.
        /// </summary>
        /// <value>It accepts <see cref="Background" /> value and default value is "#F7F2FB". </value>
        public static readonly BindableProperty RequestItemBackgroundProperty =
            BindableProperty.Create(nameof(RequestItemBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Color.FromArgb("#F7F2FB")), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the RequestItemTextColor.
        /// </summary>
        /// <value> It accepts <see cref="Color" /> value and default value is "#1C1B1F". </value>

        public static readonly BindableProperty RequestItemTextColorProperty =
            BindableProperty.Create(nameof(RequestItemTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#1C1B1F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the RequestItemFontFamily.
        /// </summary>
        /// <value> It accepts <see cref="String" /> value and default value is null.</value>
        public static readonly BindableProperty RequestItemFontFamilyProperty =
            BindableProperty.Create(nameof(RequestItemFontFamily), typeof(string), typeof(AssistStyle), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the RequestItemFontSize.
        /// </summary>
        /// <value> It accepts <see cref="double" /> value and its default value is 14.</value>
        public static readonly BindableProperty RequestItemFontSizeProperty =
            BindableProperty.Create(nameof(RequestItemFontSize), typeof(double), typeof(AssistStyle), 14d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the RequestItemFontAttributes.
        /// </summary>
        /// <value>It accepts <see cref="FontAttributes" /> value and its default value is <see cref="FontAttributes.None"/>.</value>
        public static readonly BindableProperty RequestItemFontAttributesProperty =
            BindableProperty.Create(nameof(RequestItemFontAttributes), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.None, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the RequestItemAuthorTextColor.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "#6750A4". </value>
        public static readonly BindableProperty RequestItemAuthorTextColorProperty =
            BindableProperty.Create(nameof(RequestItemAuthorTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the RequestItemAuthorFontFamily.
        /// </summary>
        /// <value>It accepts <see cref="String" /> value and default value is null.</value>
        public static readonly BindableProperty RequestItemAuthorFontFamilyProperty =
            BindableProperty.Create(nameof(RequestItemAuthorFontFamily), typeof(string), typeof(AssistStyle), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the RequestItemAuthorFontSize.
        /// </summary>
        /// <value>It accepts <see cref="double" /> value and its default value is 12.</value>
        public static readonly BindableProperty RequestItemAuthorFontSizeProperty =
            BindableProperty.Create(nameof(RequestItemAuthorFontSize), typeof(double), typeof(AssistStyle), 12d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the RequestItemAuthorFontAttributes.
        /// </summary>
        /// <value> It accepts <see cref="FontAttributes" /> value and its default value is <see cref="FontAttributes.None"/>.</value>
        public static readonly BindableProperty RequestItemAuthorFontAttributesProperty =
            BindableProperty.Create(nameof(RequestItemAuthorFontAttributes), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.None, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the ResponseItemBackground.
        /// </summary>
        /// <value> It accepts <see cref="Background" /> value and default value is "Transparent". </value>
        public static readonly BindableProperty ResponseItemBackgroundProperty =
            BindableProperty.Create(nameof(ResponseItemBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Colors.Transparent), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the ResponseItemTextColor.
        /// </summary>
        /// <value> It accepts <see cref="Color" /> value and default value is "#1C1B1F". </value>
        public static readonly BindableProperty ResponseItemTextColorProperty =
            BindableProperty.Create(nameof(ResponseItemTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#1C1B1F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the ResponseItemFontFamily.
        /// </summary>
        /// <value>It accepts <see cref="String" /> value and default value is null.</value>
        public static readonly BindableProperty ResponseItemFontFamilyProperty =
            BindableProperty.Create(nameof(ResponseItemFontFamily), typeof(string), typeof(AssistStyle), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the ResponseItemFontSize.
        /// </summary>
        /// <value>It accepts <see cref="double" /> value and its default value is 14.</value>
        public static readonly BindableProperty ResponseItemFontSizeProperty =
            BindableProperty.Create(nameof(ResponseItemFontSize), typeof(double), typeof(AssistStyle), 14d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the ResponseItemFontAttributes.
        /// </summary>
        /// <value>It accepts <see cref="FontAttributes" /> value and default value is <see cref="FontAttributes.None"/>.</value>
        public static readonly BindableProperty ResponseItemFontAttributesProperty =
            BindableProperty.Create(nameof(ResponseItemFontAttributes), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.None, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the ResponseItemAuthorTextColor.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "#6750A4". </value>
        public static readonly BindableProperty ResponseItemAuthorTextColorProperty =
            BindableProperty.Create(nameof(ResponseItemAuthorTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the ResponseItemAuthorFontFamily.
        /// </summary>
        /// <value>It accepts <see cref="String" /> value and default value is null.</value>
        public static readonly BindableProperty ResponseItemAuthorFontFamilyProperty =
            BindableProperty.Create(nameof(ResponseItemAuthorFontFamily), typeof(string), typeof(AssistStyle), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the ResponseItemAuthorFontSize.
        /// </summary>
        /// <value>It accepts <see cref="double" /> value and its default value is 12.</value>
        public static readonly BindableProperty ResponseItemAuthorFontSizeProperty =
            BindableProperty.Create(nameof(ResponseItemAuthorFontSize), typeof(double), typeof(AssistStyle), 12d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the ResponseItemAuthorFontAttributes.
        /// </summary>
        /// <value>It accepts <see cref="FontAttributes" /> value and its default value is <see cref="FontAttributes.None"/>.</value>
        public static readonly BindableProperty ResponseItemAuthorFontAttributesProperty =
            BindableProperty.Create(nameof(ResponseItemAuthorFontAttributes), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.None, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the InputViewBackground.
        /// </summary>
        /// <value>It accepts <see cref="Background" /> value and default value is "#F7F2FB". </value>
        public static readonly BindableProperty InputViewBackgroundProperty =
            BindableProperty.Create(nameof(InputViewBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Color.FromArgb("#F7F2FB")), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewEditorPlaceholderTextColor.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "#49454F". </value>
        public static readonly BindableProperty AssistViewEditorPlaceholderTextColorProperty =
            BindableProperty.Create(nameof(AssistViewEditorPlaceholderTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewEditorTextColor.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "#1C1B1F". </value>
        public static readonly BindableProperty AssistViewEditorTextColorProperty =
            BindableProperty.Create(nameof(AssistViewEditorTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#1C1B1F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewEditorBackground.
        /// </summary>
        /// <value>It accepts <see cref="Background" /> value and default value is "#F7F2FB". </value>
        public static readonly BindableProperty AssistViewEditorBackgroundProperty =
            BindableProperty.Create(nameof(AssistViewEditorBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Color.FromArgb("#F7F2FB")), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewEditorStroke.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and default value is "#611c1b1f". </value>
        public static readonly BindableProperty AssistViewEditorStrokeProperty =
            BindableProperty.Create(nameof(AssistViewEditorStroke), typeof(Color), typeof(AssistStyle), Color.FromArgb("#611c1b1f"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewFocusedEditorStroke.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and default value is "#6750A4". </value>
        public static readonly BindableProperty AssistViewFocusedEditorStrokeProperty =
            BindableProperty.Create(nameof(AssistViewFocusedEditorStroke), typeof(Color), typeof(AssistStyle), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewEditorFontFamily.
        /// </summary>
        /// <value>It accepts <see cref="String" /> value and default value is null.</value>
        public static readonly BindableProperty AssistViewEditorFontFamilyProperty =
            BindableProperty.Create(nameof(AssistViewEditorFontFamily), typeof(string), typeof(AssistStyle), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewEditorFontSize.
        /// </summary>
        /// <value>It accepts <see cref="Double" /> value and its default value is 14.</value>
        public static readonly BindableProperty AssistViewEditorFontSizeProperty =
            BindableProperty.Create(nameof(AssistViewEditorFontSize), typeof(double), typeof(AssistStyle), 14d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewEditorFontAttributes.
        /// </summary>
        /// <value>It accepts <see cref="FontAttributes" /> value and default value is <see cref="FontAttributes.None"/>.</value>
        public static readonly BindableProperty AssistViewEditorFontAttributesProperty =
             BindableProperty.Create(nameof(AssistViewEditorFontAttributes), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.None, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the SendButtonBackground.
        /// </summary>
        /// <value> It accepts <see cref="Background" /> value and default value is Transparent. </value>
        public static readonly BindableProperty SendButtonBackgroundProperty =
            BindableProperty.Create(nameof(SendButtonBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Colors.Transparent), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the SendButtonIconColor.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "#49454F". </value>
        public static readonly BindableProperty SendButtonIconColorProperty =
             BindableProperty.Create(nameof(SendButtonIconColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#49454F"), BindingMode.TwoWay, propertyChanged: OnSendButtonIconColorChanged);

        /// <summary>
        /// Gets or sets the visual attributes of the DisabledSendButtonBackground.
        /// </summary>
        /// <value> It accepts <see cref="Background" /> value and default value is "#0a000000". </value>
        public static readonly BindableProperty DisabledSendButtonBackgroundProperty =
            BindableProperty.Create(nameof(DisabledSendButtonBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Color.FromArgb("#0a000000")), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the DisabledSendButtonIconColor.
        /// </summary>
        /// <value> It accepts <see cref="Color" /> value and default value is "#611c1b1f". </value>
        public static readonly BindableProperty DisabledSendButtonIconColorProperty =
             BindableProperty.Create(nameof(DisabledSendButtonIconColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#611c1b1f"), BindingMode.TwoWay, propertyChanged: OnDisableSendButtonIconColorChanged);

        /// <summary>
        /// Gets or sets the visual attributes of the ActionButtonBackground.
        /// </summary>
        /// <value>It accepts <see cref="Background" /> value and default value is Transparent. </value>
        public static readonly BindableProperty ActionButtonBackgroundProperty =
            BindableProperty.Create(nameof(ActionButtonBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Colors.Transparent), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the ActionButtonIconColor.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "#49454F". </value>
        public static readonly BindableProperty ActionButtonIconColorProperty =
            BindableProperty.Create(nameof(ActionButtonIconColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the ActionButtonTextColor.
        /// </summary>
        /// <value> It accepts <see cref="Color" /> value and default value is "#1C1B1F". </value>
        public static readonly BindableProperty ActionButtonTextColorProperty =
            BindableProperty.Create(nameof(ActionButtonTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#1C1B1F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the ActionButtonViewBackground.
        /// </summary>
        /// <value> It accepts <see cref="Background" /> value and default value is  "#FFFBFE". </value>
        public static readonly BindableProperty ActionButtonViewBackgroundProperty =
            BindableProperty.Create(nameof(ActionButtonViewBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Color.FromArgb("#FFFBFE")), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the RequestHyperlinkColor.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "#6750A4". </value>
        public static readonly BindableProperty RequestHyperlinkColorProperty =
            BindableProperty.Create(nameof(RequestHyperlinkColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewHyperlinkMetaTitleTextColor.
        /// </summary>
        /// <value> It accepts <see cref="Color" /> value and default value is "#1C1B1F". </value>
        public static readonly BindableProperty AssistViewHyperlinkMetaTitleTextColorProperty =
            BindableProperty.Create(nameof(AssistViewHyperlinkMetaTitleTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#1C1B1F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewHyperlinkDescriptionTextColor.
        /// </summary>
        /// <value> It accepts <see cref="Color" /> value and default value is "#49454F". </value>
        public static readonly BindableProperty AssistViewHyperlinkDescriptionTextColorProperty =
            BindableProperty.Create(nameof(AssistViewHyperlinkDescriptionTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewHyperlinkDescriptionBackground.
        /// </summary>
        /// <value> It accepts <see cref="Background" /> value and default value is "#EEE8F4". </value>
        public static readonly BindableProperty AssistViewHyperlinkDescriptionBackgroundProperty =
            BindableProperty.Create(nameof(AssistViewHyperlinkDescriptionBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Color.FromArgb("#EEE8F4")), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the ResponseHyperlinkColor.
        /// </summary>
        /// <value> It accepts <see cref="Color" /> value and default value is "#6750A4". </value>
        public static readonly BindableProperty ResponseHyperlinkColorProperty =
            BindableProperty.Create(nameof(ResponseHyperlinkColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardBackground.
        /// </summary>
        /// <value> It accepts <see cref="Background" /> value and default value is "#FFFBFE". </value>
        public static readonly BindableProperty AssistViewCardBackgroundProperty =
            BindableProperty.Create(nameof(AssistViewCardBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Color.FromArgb("#FFFBFE")), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardStroke.
        /// </summary>
        /// <value> It accepts <see cref="Color" /> value and default value is "#CAC4D0".</value>
        public static readonly BindableProperty AssistViewCardStrokeProperty =
            BindableProperty.Create(nameof(AssistViewCardStroke), typeof(Color), typeof(AssistStyle), Color.FromArgb("#CAC4D0"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardTitleTextColor.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "#49454F". </value>
        public static readonly BindableProperty AssistViewCardTitleTextColorProperty =
            BindableProperty.Create(nameof(AssistViewCardTitleTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardTitleFontFamily.
        /// </summary>
        /// <value>It accepts <see cref="String" /> value and default value is null. </value>
        public static readonly BindableProperty AssistViewCardTitleFontFamilyProperty =
            BindableProperty.Create(nameof(AssistViewCardTitleFontFamily), typeof(string), typeof(AssistStyle), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardTitleFontSize.
        /// </summary>
        /// <value>It accepts <see cref="Double" /> value and its default value is 14. </value>
        public static readonly BindableProperty AssistViewCardTitleFontSizeProperty =
          BindableProperty.Create(nameof(AssistViewCardTitleFontSize), typeof(double), typeof(AssistStyle), 14d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardTitleFontAttributes.
        /// </summary>
        /// <value>It accepts <see cref="FontAttributes" /> value and default value is <see cref="FontAttributes.None"/>.</value>
        public static readonly BindableProperty AssistViewCardTitleFontAttributesProperty =
            BindableProperty.Create(nameof(AssistViewCardTitleFontAttributes), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.None, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardSubtitleTextColor.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "#1C1B1F". </value>
        public static readonly BindableProperty AssistViewCardSubtitleTextColorProperty =
            BindableProperty.Create(nameof(AssistViewCardSubtitleTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#1C1B1F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardSubtitleFontFamily.
        /// </summary>
        /// <value>It accepts <see cref="String" /> value and default value is null. </value>
        public static readonly BindableProperty AssistViewCardSubtitleFontFamilyProperty =
            BindableProperty.Create(nameof(AssistViewCardSubtitleFontFamily), typeof(string), typeof(AssistStyle), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardSubtitleFontSize.
        /// </summary>
        /// <value>It accepts <see cref="Double" /> value and its default value is 14. </value>
        public static readonly BindableProperty AssistViewCardSubtitleFontSizeProperty =
            BindableProperty.Create(nameof(AssistViewCardSubtitleFontSize), typeof(double), typeof(AssistStyle), 14d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardSubtitleFontAttributes.
        /// </summary>
        /// <value>It accepts <see cref="FontAttributes" /> value and default value is <see cref="FontAttributes.None"/>.</value>
        public static readonly BindableProperty AssistViewCardSubtitleFontAttributesProperty =
            BindableProperty.Create(nameof(AssistViewCardSubtitleFontAttributes), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.None, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardDescriptionTextColor.
        /// </summary>
        /// <value> It accepts <see cref="Color" /> value and default value is "#1C1B1F".</value>
        public static readonly BindableProperty AssistViewCardDescriptionTextColorProperty =
            BindableProperty.Create(nameof(AssistViewCardDescriptionTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#1C1B1F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardDescriptionFontFamily.
        /// </summary>
        /// <value>It accepts <see cref="String" /> value and default value is null. </value>
        public static readonly BindableProperty AssistViewCardDescriptionFontFamilyProperty =
            BindableProperty.Create(nameof(AssistViewCardDescriptionFontFamily), typeof(string), typeof(AssistStyle), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardDescriptionFontSize.
        /// </summary>
        /// <value>It accepts <see cref="Double" /> value and its default value is 14. </value>
        public static readonly BindableProperty AssistViewCardDescriptionFontSizeProperty =
             BindableProperty.Create(nameof(AssistViewCardDescriptionFontSize), typeof(double), typeof(AssistStyle), 14d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardDescriptionFontAttributes.
        /// </summary>
        /// <value>It accepts <see cref="FontAttributes" /> value and default value is <see cref="FontAttributes.None"/>.</value>
        public static readonly BindableProperty AssistViewCardDescriptionFontAttributesProperty =
            BindableProperty.Create(nameof(AssistViewCardDescriptionFontAttributes), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.None, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardButtonBackground.
        /// </summary>
        /// <value>It accepts <see cref="Background" /> value and default value is  "#6750A4". </value>
        public static readonly BindableProperty AssistViewCardButtonBackgroundProperty =
            BindableProperty.Create(nameof(AssistViewCardButtonBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Color.FromArgb("#6750A4")), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardButtonStroke.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "Transparent". </value>
        public static readonly BindableProperty AssistViewCardButtonStrokeProperty =
            BindableProperty.Create(nameof(AssistViewCardButtonStroke), typeof(Color), typeof(AssistStyle), Colors.Transparent, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardButtonTextColor.
        /// </summary>
        /// <value> It accepts <see cref="Color" /> value and default value is "#FFFFFF".</value>
        public static readonly BindableProperty AssistViewCardButtonTextColorProperty =
            BindableProperty.Create(nameof(AssistViewCardButtonTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#FFFFFF"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardButtonFontFamily.
        /// </summary>
        /// <value>It accepts <see cref="String" /> value and default value is null. </value>
        public static readonly BindableProperty AssistViewCardButtonFontFamilyProperty =
            BindableProperty.Create(nameof(AssistViewCardButtonFontFamily), typeof(string), typeof(AssistStyle), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardButtonFontSize.
        /// </summary>
        /// <value>It accepts <see cref="Double" /> value and its default value is 14. </value>
        public static readonly BindableProperty AssistViewCardButtonFontSizeProperty =
             BindableProperty.Create(nameof(AssistViewCardButtonFontSize), typeof(double), typeof(AssistStyle), 14d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewCardButtonFontAttributes.
        /// </summary>
        /// <value>It accepts <see cref="FontAttributes" /> value and default value is <see cref="FontAttributes.None"/>.</value>
        public static readonly BindableProperty AssistViewCardButtonFontAttributesProperty =
            BindableProperty.Create(nameof(AssistViewCardButtonFontAttributes), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.None, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewSuggestionListBackground.
        /// </summary>
        /// <value>It accepts <see cref="Background" /> value and default value is Transparent. </value>
        public static readonly BindableProperty AssistViewSuggestionListBackgroundProperty =
            BindableProperty.Create(nameof(AssistViewSuggestionListBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Colors.Transparent), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewSuggestionListItemTextColor.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "#1C1B1F". </value>
        public static readonly BindableProperty AssistViewSuggestionListItemTextColorProperty =
            BindableProperty.Create(nameof(AssistViewSuggestionListItemTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#1C1B1F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewSuggestionListItemBackground.
        /// </summary>
        /// <value>It accepts <see cref="Background" /> value and default value is "#F7F2FB". </value>
        public static readonly BindableProperty AssistViewSuggestionListItemBackgroundProperty =
            BindableProperty.Create(nameof(AssistViewSuggestionListItemBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Color.FromArgb("#F7F2FB")), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewSuggestionListItemFontFamily.
        /// </summary>
        /// <value> It accepts <see cref="String" /> value and default value is null.</value>
        public static readonly BindableProperty AssistViewSuggestionListItemFontFamilyProperty =
            BindableProperty.Create(nameof(AssistViewSuggestionListItemFontFamily), typeof(string), typeof(AssistStyle), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewSuggestionListItemFontSize.
        /// </summary>
        /// <value> It accepts <see cref="double" /> value and its default value is 14.</value>
        public static readonly BindableProperty AssistViewSuggestionListItemFontSizeProperty =
            BindableProperty.Create(nameof(AssistViewSuggestionListItemFontSize), typeof(double), typeof(AssistStyle), 14d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewSuggestionListItemFontAttributes.
        /// </summary>
        /// <value> It accepts <see cref="FontAttributes" /> value and its default value is <see cref="FontAttributes.None"/>.</value>
        public static readonly BindableProperty AssistViewSuggestionListItemFontAttributesProperty =
             BindableProperty.Create(nameof(AssistViewSuggestionListItemFontAttributes), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.None, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewStopRespondingBackground.
        /// </summary>
        /// <value> It accepts <see cref="Background" /> value and default value is "Transparent". </value>
        public static readonly BindableProperty AssistViewStopRespondingBackgroundProperty =
            BindableProperty.Create(nameof(AssistViewStopRespondingBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Colors.Transparent), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewStopRespondingIconColor.
        /// </summary>
        /// <value> It accepts <see cref="Color" /> value and default value is "#6750A4". </value>
        public static readonly BindableProperty AssistViewStopRespondingIconColorProperty =
            BindableProperty.Create(nameof(AssistViewStopRespondingIconColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewStopRespondingTextColor.
        /// </summary>
        /// <value> It accepts <see cref="Color" /> value and default value is "#6750A4". </value>
        public static readonly BindableProperty AssistViewStopRespondingTextColorProperty =
            BindableProperty.Create(nameof(AssistViewStopRespondingTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewStopRespondingFontFamily.
        /// </summary>
        /// <value>It accepts <see cref="String" /> value and default value is null.</value>
        public static readonly BindableProperty AssistViewStopRespondingFontFamilyProperty =
            BindableProperty.Create(nameof(AssistViewStopRespondingFontFamily), typeof(string), typeof(AssistStyle), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewStopRespondingFontSize.
        /// </summary>
        /// <value>It accepts <see cref="Double" /> value and its default value is 14.</value>
        public static readonly BindableProperty AssistViewStopRespondingFontSizeProperty =
             BindableProperty.Create(nameof(AssistViewStopRespondingFontSize), typeof(double), typeof(AssistStyle), 14d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewStopRespondingFontAttributes.
        /// </summary>
        /// <value>It accepts <see cref="FontAttributes" /> value and default value is <see cref="FontAttributes.None"/>.</value>
        public static readonly BindableProperty AssistViewStopRespondingFontAttributesProperty =
            BindableProperty.Create(nameof(AssistViewStopRespondingFontAttributes), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.None, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewStopRespondingStroke.
        /// </summary>
        /// <value> It accepts <see cref="Brush" /> value and default value is "#79747E". </value>
        public static readonly BindableProperty AssistViewStopRespondingStrokeProperty =
            BindableProperty.Create(nameof(AssistViewStopRespondingStroke), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Color.FromArgb("#79747E")), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewStopRespondingStrokeThickness.
        /// </summary>
        /// <value>It accepts <see cref="double" /> value and its default value is 1.</value>
        public static readonly BindableProperty AssistViewStopRespondingStrokeThicknessProperty =
             BindableProperty.Create(nameof(AssistViewStopRespondingStrokeThickness), typeof(double), typeof(AssistStyle), 1d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the StopRespondingViewHeight.
        /// </summary>
        /// <value>It accepts <see cref="double" /> value and its default value is 64.</value>
        public static readonly BindableProperty StopRespondingViewHeightProperty =
            BindableProperty.Create(nameof(StopRespondingViewHeight), typeof(double), typeof(AssistStyle), 64d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewSelectionTextHighLightColor.
        /// </summary>
        /// <value> It accepts <see cref="Color" /> value and default value is "#6750A4". </value>
        public static readonly BindableProperty AssistViewSelectionTextHighLightColorProperty =
            BindableProperty.Create(nameof(AssistViewSelectionTextHighLightColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewHeaderSuggestionBackground.
        /// </summary>
        /// <value>It accepts <see cref="Background" /> value and default value is Transparent. </value>
        public static readonly BindableProperty AssistViewHeaderSuggestionBackgroundProperty =
            BindableProperty.Create(nameof(AssistViewHeaderSuggestionBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Colors.Transparent), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewHeaderSuggestionItemStroke.
        /// </summary>
        /// <value>It accepts <see cref="Brush" /> value and default value is "#79747E". </value>
        public static readonly BindableProperty AssistViewHeaderSuggestionItemStrokeProperty =
            BindableProperty.Create(nameof(AssistViewHeaderSuggestionItemStroke), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Color.FromArgb("#79747E")), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewHeaderSuggestionItemStrokeThickness.
        /// </summary>
        /// <value>It accepts <see cref="double" /> value and its default value is 1.</value>
        public static readonly BindableProperty AssistViewHeaderSuggestionItemStrokeThicknessProperty =
             BindableProperty.Create(nameof(AssistViewHeaderSuggestionItemStrokeThickness), typeof(double), typeof(AssistStyle), 1d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewHeaderSuggestionItemTextColor.
        /// </summary>
        /// <value> It accepts <see cref="Color" /> value and default value is "#49454F". </value>
        public static readonly BindableProperty AssistViewHeaderSuggestionItemTextColorProperty =
            BindableProperty.Create(nameof(AssistViewHeaderSuggestionItemTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewHeaderSuggestionItemFontSize.
        /// </summary>
        /// <value>It accepts <see cref="double" /> value and its default value is 14.</value>
        public static readonly BindableProperty AssistViewHeaderSuggestionItemFontSizeProperty =
             BindableProperty.Create(nameof(AssistViewHeaderSuggestionItemFontSize), typeof(double), typeof(AssistStyle), 14d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewHeaderSuggestionItemFontFamily.
        /// </summary>
        /// <value>It accepts <see cref="String" /> value and default value is null.</value>
        public static readonly BindableProperty AssistViewHeaderSuggestionItemFontFamilyProperty =
            BindableProperty.Create(nameof(AssistViewHeaderSuggestionItemFontFamily), typeof(string), typeof(AssistStyle), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewHeaderSuggestionItemFontAttribute.
        /// </summary>
        /// <value>It accepts <see cref="FontAttributes" /> value and default value is <see cref="FontAttributes.None"/>.</value>
        public static readonly BindableProperty AssistViewHeaderSuggestionItemFontAttributeProperty =
           BindableProperty.Create(nameof(AssistViewHeaderSuggestionItemFontAttribute), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.None, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewHeaderSuggestionItemBackground.
        /// </summary>
        /// <value> It accepts <see cref="Background" /> value and default value is "#FFFBFE". </value>
        public static readonly BindableProperty AssistViewHeaderSuggestionItemBackgroundProperty =
           BindableProperty.Create(nameof(AssistViewHeaderSuggestionItemBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Color.FromArgb("#FFFBFE")), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the SuggestionHeaderTextColor.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "#1C1B1F". </value>
        public static readonly BindableProperty SuggestionHeaderTextColorProperty =
            BindableProperty.Create(nameof(SuggestionHeaderTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#1C1B1F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the SuggestionHeaderFontSize.
        /// </summary>
        /// <value> It accepts <see cref="double" /> value and its default value is 14.</value>
        public static readonly BindableProperty SuggestionHeaderFontSizeProperty =
            BindableProperty.Create(nameof(SuggestionHeaderFontSize), typeof(double), typeof(AssistStyle), 14d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the SuggestionHeaderFontFamily.
        /// </summary>
        /// <value>It accepts <see cref="String" /> value and default value is null. </value>
        public static readonly BindableProperty SuggestionHeaderFontFamilyProperty =
            BindableProperty.Create(nameof(SuggestionHeaderFontFamily), typeof(string), typeof(AssistStyle), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the SuggestionHeaderFontAttributes.
        /// </summary>
        /// <value> It accepts <see cref="FontAttributes" /> value and default value is <see cref="FontAttributes.Bold"/>.</value>
        public static readonly BindableProperty SuggestionHeaderFontAttributesProperty =
           BindableProperty.Create(nameof(SuggestionHeaderFontAttributes), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.Bold, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the SuggestionHeaderBackground.
        /// </summary>
        /// <value>It accepts <see cref="Background" /> value and default value is Transparent.</value>
        public static readonly BindableProperty SuggestionHeaderBackgroundProperty =
            BindableProperty.Create(nameof(SuggestionHeaderBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Colors.Transparent), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewErrorIcon.
        /// </summary>
        /// <value>It accepts <see cref="String" /> value and its default value is "\ue70e". </value>
        public static readonly BindableProperty AssistViewErrorIconProperty =
           BindableProperty.Create(nameof(AssistViewErrorIcon), typeof(string), typeof(AssistStyle), "\ue70e", BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewErrorIconColor.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "#B3261E".</value>
        public static readonly BindableProperty AssistViewErrorIconColorProperty =
            BindableProperty.Create(nameof(AssistViewErrorIconColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#B3261E"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewErrorIconFontFamily.
        /// </summary>
        /// <value>It accepts <see cref="String" /> value and its default value is "MauiMaterialAssets".</value>
        public static readonly BindableProperty AssistViewErrorIconFontFamilyProperty =
            BindableProperty.Create(nameof(AssistViewErrorIconFontFamily), typeof(string), typeof(AssistStyle), "MauiMaterialAssets".ToString(), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewErrorIconFontSize.
        /// </summary>
        /// <value> It accepts <see cref="double" /> value and its default value is 20.</value>
        public static readonly BindableProperty AssistViewErrorIconFontSizeProperty =
             BindableProperty.Create(nameof(AssistViewErrorIconFontSize), typeof(double), typeof(AssistStyle), 20d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewErrorIconFontAttributes.
        /// </summary>
        /// <value>It accepts <see cref="FontAttributes" /> value and default value is <see cref="FontAttributes.None"/>.</value>
        public static readonly BindableProperty AssistViewErrorIconFontAttributesProperty =
           BindableProperty.Create(nameof(AssistViewErrorIconFontAttributes), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.None, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewErrorMessageTextColor.
        /// </summary>
        ///  <value> It accepts <see cref="Color" /> value and default value is "#B3261E". </value>
        public static readonly BindableProperty AssistViewErrorMessageTextColorProperty =
            BindableProperty.Create(nameof(AssistViewErrorMessageTextColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#B3261E"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewErrorMessageFontFamily.
        /// </summary>
        ///  <value>It accepts <see cref="String" /> value and default value is null. </value>
        public static readonly BindableProperty AssistViewErrorMessageFontFamilyProperty =
             BindableProperty.Create(nameof(AssistViewErrorMessageFontFamily), typeof(string), typeof(AssistStyle), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewErrorMessageFontSize.
        /// </summary>
        /// <value>It accepts <see cref="double" /> value and its default value is 16. </value>
        public static readonly BindableProperty AssistViewErrorMessageFontSizeProperty =
              BindableProperty.Create(nameof(AssistViewErrorMessageFontSize), typeof(double), typeof(AssistStyle), 16d, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewErrorMessageFontAttributes.
        /// </summary>
        /// <value>It accepts <see cref="FontAttributes" /> value and default value is <see cref="FontAttributes.None"/>.</value>
        public static readonly BindableProperty AssistViewErrorMessageFontAttributesProperty =
            BindableProperty.Create(nameof(AssistViewErrorMessageFontAttributes), typeof(FontAttributes), typeof(AssistStyle), FontAttributes.None, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the AssistViewScrollToBottom bottom Background.
        /// </summary>
        /// <value>It accepts <see cref="Background" /> value and default value is  "#F3EDF7". </value>
        public static readonly BindableProperty ScrollToBottomButtonBackgroundProperty =
            BindableProperty.Create(nameof(ScrollToBottomButtonBackground), typeof(Brush), typeof(AssistStyle), new SolidColorBrush(Color.FromArgb("#F3EDF7")), BindingMode.TwoWay, propertyChanged: OnScrollToBottomButtonBackgroundChanged);

        /// <summary>
        /// Gets or sets the visual attributes of the ScrollToBottomButtonIconColor.
        /// </summary>
        /// <value>It accepts <see cref="Color" /> value and its default value is "#49454F". </value>
        public static readonly BindableProperty ScrollToBottomButtonIconColorProperty =
            BindableProperty.Create(nameof(ScrollToBottomButtonIconColor), typeof(Color), typeof(AssistStyle), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the HoveredScrollToBottomButtonBackground.
        /// </summary>
        /// <value> It accepts <see cref="Background" /> value and default value is "#F7F2FB". </value>
        public static readonly BindableProperty HoveredScrollToBottomButtonBackgroundProperty =
            BindableProperty.Create(nameof(HoveredScrollToBottomButtonBackground), typeof(Color), typeof(AssistStyle), Color.FromArgb("#F7F2FB"), BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the visual attributes of the PressedScrollToBottomButtonBackground.
        /// </summary>
        /// <value>It accepts <see cref="Background" /> value and default value is "#F3EDF7". </value>
        public static readonly BindableProperty PressedScrollToBottomButtonBackgroundProperty =
            BindableProperty.Create(nameof(PressedScrollToBottomButtonBackground), typeof(Color), typeof(AssistStyle), Color.FromArgb("#F3EDF7"), BindingMode.TwoWay);

        #region Properties

        /// <summary>
        /// This wrapper reads and writes through AIAssistViewBackgroundProperty, so theme bindings
        /// and direct sets share one value. The default is a SolidColorBrush created once in the
        /// Create call.
        /// </summary>
        public Brush AIAssistViewBackground
        {
            get { return (Brush)GetValue(AIAssistViewBackgroundProperty); }
            set { SetValue(AIAssistViewBackgroundProperty, value); }
        }

        /// <summary>
        /// The input view background is a Brush. The default brush instance is created once in the
        /// Create call.
        /// </summary>
        public Brush InputViewBackground
        {
            get { return (Brush)GetValue(InputViewBackgroundProperty); }
            set { SetValue(InputViewBackgroundProperty, value); }
        }

        /// <summary>
        /// Header text color. A value set here holds until the next SetStyle call rebinds the
        /// property to its theme key.
        /// </summary>
        public Color HeaderTextColor
        {
            get { return (Color)GetValue(HeaderTextColorProperty); }
            set { SetValue(HeaderTextColorProperty, value); }
        }

        /// <summary>
        /// The default is null, so callers receive null until a theme or caller supplies a family,
        /// even though the declared type is non-nullable string.
        /// </summary>
        public string HeaderFontFamily
        {
            get { return (string)GetValue(HeaderFontFamilyProperty); }
            set { SetValue(HeaderFontFamilyProperty, value); }
        }

        public FontAttributes HeaderFontAttributes
        {
            get { return (FontAttributes)GetValue(HeaderFontAttributesProperty); }
            set { SetValue(HeaderFontAttributesProperty, value); }
        }

        /// <summary>
        /// Header font size, 14 by default. No range is enforced here, so zero or negative sizes
        /// pass through unchanged.
        /// </summary>
        public double HeaderFontSize
        {
            get { return (double)GetValue(HeaderFontSizeProperty); }
            set { SetValue(HeaderFontSizeProperty, value); }
        }

        /// <summary>
        /// The setter runs OnNormalActionViewBackgroundChanged when the value differs.
        /// </summary>
        public Color NormalActionViewBackground
        {
            get { return (Color)GetValue(NormalActionViewBackgroundProperty); }
            set { SetValue(NormalActionViewBackgroundProperty, value); }
        }

        public Color HoverActionViewBackground
        {
            get { return (Color)GetValue(HoverActionViewBackgroundProperty); }
            set { SetValue(HoverActionViewBackgroundProperty, value); }
        }

        public Color PressedActionViewBackground
        {
            get { return (Color)GetValue(PressedActionViewBackgroundProperty); }
            set { SetValue(PressedActionViewBackgroundProperty, value); }
        }

        public Color NormalActionViewIconColor
        {
            get { return (Color)GetValue(NormalActionViewIconColorProperty); }
            set { SetValue(NormalActionViewIconColorProperty, value); }
        }

        public Color SelectedLikeIconColor
        {
            get { return (Color)GetValue(SelectedLikeIconColorProperty); }
            set { SetValue(SelectedLikeIconColorProperty, value); }
        }

        public Color SelectedDislikeIconColor
        {
            get { return (Color)GetValue(SelectedDislikeIconColorProperty); }
            set { SetValue(SelectedDislikeIconColorProperty, value); }
        }

        /// <summary>
        /// A Color used for the request item border while editing. It has no change callback.
        /// </summary>
        public Color RequestItemEditingBorder
        {
            get { return (Color)GetValue(RequestItemEditingBorderProperty); }
            set { SetValue(RequestItemEditingBorderProperty, value); }
        }

        public Brush RequestItemBackground
        {
            get { return (Brush)GetValue(RequestItemBackgroundProperty); }
            set { SetValue(RequestItemBackgroundProperty, value); }
        }

        public Color RequestItemTextColor
        {
            get { return (Color)GetValue(RequestItemTextColorProperty); }
            set { SetValue(RequestItemTextColorProperty, value); }
        }

        /// <summary>
        /// The default is null, so callers must handle a missing family.
        /// </summary>
        public string RequestItemFontFamily
        {
            get { return (string)GetValue(RequestItemFontFamilyProperty); }
            set { SetValue(RequestItemFontFamilyProperty, value); }
        }

        public double RequestItemFontSize
        {
            get { return (double)GetValue(RequestItemFontSizeProperty); }
            set { SetValue(RequestItemFontSizeProperty, value); }
        }

        public FontAttributes RequestItemFontAttributes
        {
            get { return (FontAttributes)GetValue(RequestItemFontAttributesProperty); }
            set { SetValue(RequestItemFontAttributesProperty, value); }
        }

        public Color RequestItemAuthorTextColor
        {
            get { return (Color)GetValue(RequestItemAuthorTextColorProperty); }
            set { SetValue(RequestItemAuthorTextColorProperty, value); }
        }

        public string RequestItemAuthorFontFamily
        {
            get { return (string)GetValue(RequestItemAuthorFontFamilyProperty); }
            set { SetValue(RequestItemAuthorFontFamilyProperty, value); }
        }

        public double RequestItemAuthorFontSize
        {
            get { return (double)GetValue(RequestItemAuthorFontSizeProperty); }
            set { SetValue(RequestItemAuthorFontSizeProperty, value); }
        }

        public FontAttributes RequestItemAuthorFontAttributes
        {
            get { return (FontAttributes)GetValue(RequestItemAuthorFontAttributesProperty); }
            set { SetValue(RequestItemAuthorFontAttributesProperty, value); }
        }

        public Brush ResponseItemBackground
        {
            get { return (Brush)GetValue(ResponseItemBackgroundProperty); }
            set { SetValue(ResponseItemBackgroundProperty, value); }
        }

        public Color ResponseItemTextColor
        {
            get { return (Color)GetValue(ResponseItemTextColorProperty); }
            set { SetValue(ResponseItemTextColorProperty, value); }
        }

        public string ResponseItemFontFamily
        {
            get { return (string)GetValue(ResponseItemFontFamilyProperty); }
            set { SetValue(ResponseItemFontFamilyProperty, value); }
        }

        public double ResponseItemFontSize
        {
            get { return (double)GetValue(ResponseItemFontSizeProperty); }
            set { SetValue(ResponseItemFontSizeProperty, value); }
        }

        public FontAttributes ResponseItemFontAttributes
        {
            get { return (FontAttributes)GetValue(ResponseItemFontAttributesProperty); }
            set { SetValue(ResponseItemFontAttributesProperty, value); }
        }

        public Color ResponseItemAuthorTextColor
        {
            get { return (Color)GetValue(ResponseItemAuthorTextColorProperty); }
            set { SetValue(ResponseItemAuthorTextColorProperty, value); }
        }

        public string ResponseItemAuthorFontFamily
        {
            get { return (string)GetValue(ResponseItemAuthorFontFamilyProperty); }
            set { SetValue(ResponseItemAuthorFontFamilyProperty, value); }
        }

        public double ResponseItemAuthorFontSize
        {
            get { return (double)GetValue(ResponseItemAuthorFontSizeProperty); }
            set { SetValue(ResponseItemAuthorFontSizeProperty, value); }
        }

        public FontAttributes ResponseItemAuthorFontAttributes
        {
            get { return (FontAttributes)GetValue(ResponseItemAuthorFontAttributesProperty); }
            set { SetValue(ResponseItemAuthorFontAttributesProperty, value); }
        }

        public Color AssistViewEditorPlaceholderTextColor
        {
            get { return (Color)GetValue(AssistViewEditorPlaceholderTextColorProperty); }
            set { SetValue(AssistViewEditorPlaceholderTextColorProperty, value); }
        }

        public Color AssistViewEditorTextColor
        {
            get { return (Color)GetValue(AssistViewEditorTextColorProperty); }
            set { SetValue(AssistViewEditorTextColorProperty, value); }
        }

        public Brush AssistViewEditorBackground
        {
            get { return (Brush)GetValue(AssistViewEditorBackgroundProperty); }
            set { SetValue(AssistViewEditorBackgroundProperty, value); }
        }

        public Color AssistViewEditorStroke
        {
            get { return (Color)GetValue(AssistViewEditorStrokeProperty); }
            set { SetValue(AssistViewEditorStrokeProperty, value); }
        }

        public Color AssistViewFocusedEditorStroke
        {
            get { return (Color)GetValue(AssistViewFocusedEditorStrokeProperty); }
            set { SetValue(AssistViewFocusedEditorStrokeProperty, value); }
        }

        public string AssistViewEditorFontFamily
        {
            get { return (string)GetValue(AssistViewEditorFontFamilyProperty); }
            set { SetValue(AssistViewEditorFontFamilyProperty, value); }
        }

        public double AssistViewEditorFontSize
        {
            get { return (double)GetValue(AssistViewEditorFontSizeProperty); }
            set { SetValue(AssistViewEditorFontSizeProperty, value); }
        }

        public FontAttributes AssistViewEditorFontAttributes
        {
            get { return (FontAttributes)GetValue(AssistViewEditorFontAttributesProperty); }
            set { SetValue(AssistViewEditorFontAttributesProperty, value); }
        }

        public Brush SendButtonBackground
        {
            get { return (Brush)GetValue(SendButtonBackgroundProperty); }
            set { SetValue(SendButtonBackgroundProperty, value); }
        }

        /// <summary>
        /// Setting a different value recolors the send button through its change callback, once the
        /// input view exists.
        /// </summary>
        public Color SendButtonIconColor
        {
            get { return (Color)GetValue(SendButtonIconColorProperty); }
            set { SetValue(SendButtonIconColorProperty, value); }
        }

        public Brush DisabledSendButtonBackground
        {
            get { return (Brush)GetValue(DisabledSendButtonBackgroundProperty); }
            set { SetValue(DisabledSendButtonBackgroundProperty, value); }
        }

        /// <summary>
        /// Setting a different value runs the same recolor path as SendButtonIconColor.
        /// </summary>
        public Color DisabledSendButtonIconColor
        {
            get { return (Color)GetValue(DisabledSendButtonIconColorProperty); }
            set { SetValue(DisabledSendButtonIconColorProperty, value); }
        }

        public Brush ActionButtonBackground
        {
            get { return (Brush)GetValue(ActionButtonBackgroundProperty); }
            set { SetValue(ActionButtonBackgroundProperty, value); }
        }

        public Color ActionButtonIconColor
        {
            get { return (Color)GetValue(ActionButtonIconColorProperty); }
            set { SetValue(ActionButtonIconColorProperty, value); }
        }

        public Color ActionButtonTextColor
        {
            get { return (Color)GetValue(ActionButtonTextColorProperty); }
            set { SetValue(ActionButtonTextColorProperty, value); }
        }

        public Brush ActionButtonViewBackground
        {
            get { return (Brush)GetValue(ActionButtonViewBackgroundProperty); }
            set { SetValue(ActionButtonViewBackgroundProperty, value); }
        }

        public Color RequestHyperlinkColor
        {
            get { return (Color)GetValue(RequestHyperlinkColorProperty); }
            set { SetValue(RequestHyperlinkColorProperty, value); }
        }

        public Color AssistViewHyperlinkMetaTitleTextColor
        {
            get { return (Color)GetValue(AssistViewHyperlinkMetaTitleTextColorProperty); }
            set { SetValue(AssistViewHyperlinkMetaTitleTextColorProperty, value); }
        }

        public Color AssistViewHyperlinkDescriptionTextColor
        {
            get { return (Color)GetValue(AssistViewHyperlinkDescriptionTextColorProperty); }
            set { SetValue(AssistViewHyperlinkDescriptionTextColorProperty, value); }
        }

        public Brush AssistViewHyperlinkDescriptionBackground
        {
            get { return (Brush)GetValue(AssistViewHyperlinkDescriptionBackgroundProperty); }
            set { SetValue(AssistViewHyperlinkDescriptionBackgroundProperty, value); }
        }

        public Color ResponseHyperlinkColor
        {
            get { return (Color)GetValue(ResponseHyperlinkColorProperty); }
            set { SetValue(ResponseHyperlinkColorProperty, value); }
        }

        public Brush AssistViewCardBackground
        {
            get { return (Brush)GetValue(AssistViewCardBackgroundProperty); }
            set { SetValue(AssistViewCardBackgroundProperty, value); }
        }

        public Color AssistViewCardStroke
        {
            get { return (Color)GetValue(AssistViewCardStrokeProperty); }
            set { SetValue(AssistViewCardStrokeProperty, value); }
        }

        public Color AssistViewCardTitleTextColor
        {
            get { return (Color)GetValue(AssistViewCardTitleTextColorProperty); }
            set { SetValue(AssistViewCardTitleTextColorProperty, value); }
        }

        public string AssistViewCardTitleFontFamily
        {
            get { return (string)GetValue(AssistViewCardTitleFontFamilyProperty); }
            set { SetValue(AssistViewCardTitleFontFamilyProperty, value); }
        }

        public double AssistViewCardTitleFontSize
        {
            get { return (double)GetValue(AssistViewCardTitleFontSizeProperty); }
            set { SetValue(AssistViewCardTitleFontSizeProperty, value); }
        }

        public FontAttributes AssistViewCardTitleFontAttributes
        {
            get { return (FontAttributes)GetValue(AssistViewCardTitleFontAttributesProperty); }
            set { SetValue(AssistViewCardTitleFontAttributesProperty, value); }
        }

        public Color AssistViewCardSubtitleTextColor
        {
            get { return (Color)GetValue(AssistViewCardSubtitleTextColorProperty); }
            set { SetValue(AssistViewCardSubtitleTextColorProperty, value); }
        }

        public string AssistViewCardSubtitleFontFamily
        {
            get { return (string)GetValue(AssistViewCardSubtitleFontFamilyProperty); }
            set { SetValue(AssistViewCardSubtitleFontFamilyProperty, value); }
        }

        public double AssistViewCardSubtitleFontSize
        {
            get { return (double)GetValue(AssistViewCardSubtitleFontSizeProperty); }
            set { SetValue(AssistViewCardSubtitleFontSizeProperty, value); }
        }

        public FontAttributes AssistViewCardSubtitleFontAttributes
        {
            get { return (FontAttributes)GetValue(AssistViewCardSubtitleFontAttributesProperty); }
            set { SetValue(AssistViewCardSubtitleFontAttributesProperty, value); }
        }

        public Color AssistViewCardDescriptionTextColor
        {
            get { return (Color)GetValue(AssistViewCardDescriptionTextColorProperty); }
            set { SetValue(AssistViewCardDescriptionTextColorProperty, value); }
        }

        public string AssistViewCardDescriptionFontFamily
        {
            get { return (string)GetValue(AssistViewCardDescriptionFontFamilyProperty); }
            set { SetValue(AssistViewCardDescriptionFontFamilyProperty, value); }
        }

        public double AssistViewCardDescriptionFontSize
        {
            get { return (double)GetValue(AssistViewCardDescriptionFontSizeProperty); }
            set { SetValue(AssistViewCardDescriptionFontSizeProperty, value); }
        }

        public FontAttributes AssistViewCardDescriptionFontAttributes
        {
            get { return (FontAttributes)GetValue(AssistViewCardDescriptionFontAttributesProperty); }
            set { SetValue(AssistViewCardDescriptionFontAttributesProperty, value); }
        }

        public Brush AssistViewCardButtonBackground
        {
            get { return (Brush)GetValue(AssistViewCardButtonBackgroundProperty); }
            set { SetValue(AssistViewCardButtonBackgroundProperty, value); }
        }

        public Color AssistViewCardButtonStroke
        {
            get { return (Color)GetValue(AssistViewCardButtonStrokeProperty); }
            set { SetValue(AssistViewCardButtonStrokeProperty, value); }
        }

        public Color AssistViewCardButtonTextColor
        {
            get { return (Color)GetValue(AssistViewCardButtonTextColorProperty); }
            set { SetValue(AssistViewCardButtonTextColorProperty, value); }
        }

        public string AssistViewCardButtonFontFamily
        {
            get { return (string)GetValue(AssistViewCardButtonFontFamilyProperty); }
            set { SetValue(AssistViewCardButtonFontFamilyProperty, value); }
        }

        public double AssistViewCardButtonFontSize
        {
            get { return (double)GetValue(AssistViewCardButtonFontSizeProperty); }
            set { SetValue(AssistViewCardButtonFontSizeProperty, value); }
        }

        public FontAttributes AssistViewCardButtonFontAttributes
        {
            get { return (FontAttributes)GetValue(AssistViewCardButtonFontAttributesProperty); }
            set { SetValue(AssistViewCardButtonFontAttributesProperty, value); }
        }

        public Brush AssistViewSuggestionListBackground
        {
            get { return (Brush)GetValue(AssistViewSuggestionListBackgroundProperty); }
            set { SetValue(AssistViewSuggestionListBackgroundProperty, value); }
        }

        public Color AssistViewSuggestionListItemTextColor
        {
            get { return (Color)GetValue(AssistViewSuggestionListItemTextColorProperty); }
            set { SetValue(AssistViewSuggestionListItemTextColorProperty, value); }
        }

        public Brush AssistViewSuggestionListItemBackground
        {
            get { return (Brush)GetValue(AssistViewSuggestionListItemBackgroundProperty); }
            set { SetValue(AssistViewSuggestionListItemBackgroundProperty, value); }
        }

        public string AssistViewSuggestionListItemFontFamily
        {
            get { return (string)GetValue(AssistViewSuggestionListItemFontFamilyProperty); }
            set { SetValue(AssistViewSuggestionListItemFontFamilyProperty, value); }
        }

        public double AssistViewSuggestionListItemFontSize
        {
            get { return (double)GetValue(AssistViewSuggestionListItemFontSizeProperty); }
            set { SetValue(AssistViewSuggestionListItemFontSizeProperty, value); }
        }

        public FontAttributes AssistViewSuggestionListItemFontAttributes
        {
            get { return (FontAttributes)GetValue(AssistViewSuggestionListItemFontAttributesProperty); }
            set { SetValue(AssistViewSuggestionListItemFontAttributesProperty, value); }
        }

        public Brush AssistViewStopRespondingBackground
        {
            get { return (Brush)GetValue(AssistViewStopRespondingBackgroundProperty); }
            set { SetValue(AssistViewStopRespondingBackgroundProperty, value); }
        }

        public Color AssistViewStopRespondingIconColor
        {
            get { return (Color)GetValue(AssistViewStopRespondingIconColorProperty); }
            set { SetValue(AssistViewStopRespondingIconColorProperty, value); }
        }

        public Color AssistViewStopRespondingTextColor
        {
            get { return (Color)GetValue(AssistViewStopRespondingTextColorProperty); }
            set { SetValue(AssistViewStopRespondingTextColorProperty, value); }
        }

        public string AssistViewStopRespondingFontFamily
        {
            get { return (string)GetValue(AssistViewStopRespondingFontFamilyProperty); }
            set { SetValue(AssistViewStopRespondingFontFamilyProperty, value); }
        }

        public double AssistViewStopRespondingFontSize
        {
            get { return (double)GetValue(AssistViewStopRespondingFontSizeProperty); }
            set { SetValue(AssistViewStopRespondingFontSizeProperty, value); }
        }

        public FontAttributes AssistViewStopRespondingFontAttributes
        {
            get { return (FontAttributes)GetValue(AssistViewStopRespondingFontAttributesProperty); }
            set { SetValue(AssistViewStopRespondingFontAttributesProperty, value); }
        }

        public Brush AssistViewStopRespondingStroke
        {
            get { return (Brush)GetValue(AssistViewStopRespondingStrokeProperty); }
            set { SetValue(AssistViewStopRespondingStrokeProperty, value); }
        }

        /// <summary>
        /// Stroke thickness, 1 by default. It is not clamped, so zero removes the stroke and
        /// negative values pass through.
        /// </summary>
        public double AssistViewStopRespondingStrokeThickness
        {
            get { return (double)GetValue(AssistViewStopRespondingStrokeThicknessProperty); }
            set { SetValue(AssistViewStopRespondingStrokeThicknessProperty, value); }
        }

        /// <summary>
        /// Height of the stop-responding view, 64 by default. It is not clamped or checked.
        /// </summary>
        public double StopRespondingViewHeight
        {
            get { return (double)GetValue(StopRespondingViewHeightProperty); }
            set { SetValue(StopRespondingViewHeightProperty, value); }
        }

        public Brush AssistViewHeaderSuggestionBackground
        {
            get { return (Brush)GetValue(AssistViewHeaderSuggestionBackgroundProperty); }
            set { SetValue(AssistViewHeaderSuggestionBackgroundProperty, value); }
        }

        public Brush AssistViewHeaderSuggestionItemStroke
        {
            get { return (Brush)GetValue(AssistViewHeaderSuggestionItemStrokeProperty); }
            set { SetValue(AssistViewHeaderSuggestionItemStrokeProperty, value); }
        }

        public double AssistViewHeaderSuggestionItemStrokeThickness
        {
            get { return (double)GetValue(AssistViewHeaderSuggestionItemStrokeThicknessProperty); }
            set { SetValue(AssistViewHeaderSuggestionItemStrokeThicknessProperty, value); }
        }

        public Color AssistViewHeaderSuggestionItemTextColor
        {
            get { return (Color)GetValue(AssistViewHeaderSuggestionItemTextColorProperty); }
            set { SetValue(AssistViewHeaderSuggestionItemTextColorProperty, value); }
        }

        public double AssistViewHeaderSuggestionItemFontSize
        {
            get { return (double)GetValue(AssistViewHeaderSuggestionItemFontSizeProperty); }
            set { SetValue(AssistViewHeaderSuggestionItemFontSizeProperty, value); }
        }

        public string AssistViewHeaderSuggestionItemFontFamily
        {
            get { return (string)GetValue(AssistViewHeaderSuggestionItemFontFamilyProperty); }
            set { SetValue(AssistViewHeaderSuggestionItemFontFamilyProperty, value); }
        }

        /// <summary>
        /// The singular "FontAttribute" matches both its bindable property and its theme key.
        /// Renaming one alone breaks the binding.
        /// </summary>
        public FontAttributes AssistViewHeaderSuggestionItemFontAttribute
        {
            get { return (FontAttributes)GetValue(AssistViewHeaderSuggestionItemFontAttributeProperty); }
            set { SetValue(AssistViewHeaderSuggestionItemFontAttributeProperty, value); }
        }

        public Brush AssistViewHeaderSuggestionItemBackground
        {
            get { return (Brush)GetValue(AssistViewHeaderSuggestionItemBackgroundProperty); }
            set { SetValue(AssistViewHeaderSuggestionItemBackgroundProperty, value); }
        }

        public Color SuggestionHeaderTextColor
        {
            get { return (Color)GetValue(SuggestionHeaderTextColorProperty); }
            set { SetValue(SuggestionHeaderTextColorProperty, value); }
        }

        public double SuggestionHeaderFontSize
        {
            get { return (double)GetValue(SuggestionHeaderFontSizeProperty); }
            set { SetValue(SuggestionHeaderFontSizeProperty, value); }
        }

        public string SuggestionHeaderFontFamily
        {
            get { return (string)GetValue(SuggestionHeaderFontFamilyProperty); }
            set { SetValue(SuggestionHeaderFontFamilyProperty, value); }
        }

        public FontAttributes SuggestionHeaderFontAttributes
        {
            get { return (FontAttributes)GetValue(SuggestionHeaderFontAttributesProperty); }
            set { SetValue(SuggestionHeaderFontAttributesProperty, value); }
        }

        public Brush SuggestionHeaderBackground
        {
            get { return (Brush)GetValue(SuggestionHeaderBackgroundProperty); }
            set { SetValue(SuggestionHeaderBackgroundProperty, value); }
        }

        public Color AssistViewSelectionTextHighLightColor
        {
            get { return (Color)GetValue(AssistViewSelectionTextHighLightColorProperty); }
            set { SetValue(AssistViewSelectionTextHighLightColorProperty, value); }
        }

        /// <summary>
        /// Glyph string for the error icon. It must exist in AssistViewErrorIconFontFamily for the
        /// icon to render as intended.
        /// </summary>
        public string AssistViewErrorIcon
        {
            get { return (string)GetValue(AssistViewErrorIconProperty); }
            set { SetValue(AssistViewErrorIconProperty, value); }
        }

        public Color AssistViewErrorIconColor
        {
            get { return (Color)GetValue(AssistViewErrorIconColorProperty); }
            set { SetValue(AssistViewErrorIconColorProperty, value); }
        }

        /// <summary>
        /// The default, "MauiMaterialAssets", is a non-null string, unlike the other font family
        /// properties here, which default to null.
        /// </summary>
        public string AssistViewErrorIconFontFamily
        {
            get { return (string)GetValue(AssistViewErrorIconFontFamilyProperty); }
            set { SetValue(AssistViewErrorIconFontFamilyProperty, value); }
        }

        /// <summary>
        /// Error icon size, 20 by default.
        /// </summary>
        public double AssistViewErrorIconFontSize
        {
            get { return (double)GetValue(AssistViewErrorIconFontSizeProperty); }
            set { SetValue(AssistViewErrorIconFontSizeProperty, value); }
        }

        public FontAttributes AssistViewErrorIconFontAttributes
        {
            get { return (FontAttributes)GetValue(AssistViewErrorIconFontAttributesProperty); }
            set { SetValue(AssistViewErrorIconFontAttributesProperty, value); }
        }

        public Color AssistViewErrorMessageTextColor
        {
            get { return (Color)GetValue(AssistViewErrorMessageTextColorProperty); }
            set { SetValue(AssistViewErrorMessageTextColorProperty, value); }
        }

        public string AssistViewErrorMessageFontFamily
        {
            get { return (string)GetValue(AssistViewErrorMessageFontFamilyProperty); }
            set { SetValue(AssistViewErrorMessageFontFamilyProperty, value); }
        }

        /// <summary>
        /// Error message size, 16 by default. It is larger than the 14 used for most text in this
        /// style.
        /// </summary>
        public double AssistViewErrorMessageFontSize
        {
            get { return (double)GetValue(AssistViewErrorMessageFontSizeProperty); }
            set { SetValue(AssistViewErrorMessageFontSizeProperty, value); }
        }

        public FontAttributes AssistViewErrorMessageFontAttributes
        {
            get { return (FontAttributes)GetValue(AssistViewErrorMessageFontAttributesProperty); }
            set { SetValue(AssistViewErrorMessageFontAttributesProperty, value); }
        }

        /// <summary>
        /// Setting a different value reapplies the background through
        /// OnScrollToBottomButtonBackgroundChanged, once the chat view exists.
        /// </summary>
        public Brush ScrollToBottomButtonBackground
        {
            get { return (Brush)GetValue(ScrollToBottomButtonBackgroundProperty); }
            set { SetValue(ScrollToBottomButtonBackgroundProperty, value); }
        }

        public Color ScrollToBottomButtonIconColor
        {
            get { return (Color)GetValue(ScrollToBottomButtonIconColorProperty); }
            set { SetValue(ScrollToBottomButtonIconColorProperty, value); }
        }

        /// <summary>
        /// A Color rather than a Brush, unlike the normal-state background, so hovered and pressed
        /// states cannot use gradients.
        /// </summary>
        public Color HoveredScrollToBottomButtonBackground
        {
            get { return (Color)GetValue(HoveredScrollToBottomButtonBackgroundProperty); }
            set { SetValue(HoveredScrollToBottomButtonBackgroundProperty, value); }
        }

        public Color PressedScrollToBottomButtonBackground
        {
            get { return (Color)GetValue(PressedScrollToBottomButtonBackgroundProperty); }
            set { SetValue(PressedScrollToBottomButtonBackgroundProperty, value); }
        }

        #endregion

        /// <summary>
        /// Runs whenever ScrollToBottomButtonBackground changes, whether from a direct set, a
        /// binding or a dynamic resource. It does nothing until the owner and its chat view exist.
        /// After that, the view has to pick up this value the next time it builds the button.
        /// </summary>
        private static void OnScrollToBottomButtonBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is AssistStyle style && style.assistView?.AssistViewChat is { } assistViewChat)
            {
                // The two false arguments are passed through unchanged. Whatever states they
                // select, this refresh only reapplies the background after a style change.
                assistViewChat.SetScrollToBottomButtonBackground(false, false);
            }
        }

        /// <summary>
        /// Runs when NormalActionViewBackground changes, and it refreshes the send button on the
        /// input view. Both the chat view and the input view must exist, otherwise the change is
        /// only stored.
        /// </summary>
        private static void OnNormalActionViewBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is AssistStyle style && style.assistView?.AssistViewChat is { } assistViewChat && assistViewChat.InputView is { } inputView)
            {
                // The same two false arguments as the scroll-to-bottom refresh are passed here.
                inputView.SetAssistSendButtonBackground(false, false);
            }
        }

        /// <summary>
        /// Runs when the disabled send icon color changes. It makes the same call as the enabled
        /// color handler, so both colors are reapplied together.
        /// </summary>
        private static void OnDisableSendButtonIconColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is AssistStyle style && style.assistView?.AssistViewChat is { } assistViewChat && assistViewChat.InputView is { } inputView)
            {
                inputView.SetSendButtonColor();
            }
        }

        /// <summary>
        /// Runs when the send icon color changes. The input view must exist for the new color to
        /// show at once. Otherwise the color is only stored for later reads.
        /// </summary>
        private static void OnSendButtonIconColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is AssistStyle style && style.assistView?.AssistViewChat is { } assistViewChat && assistViewChat.InputView is { } inputView)
            {
                // SetSendButtonColor takes no argument. It reads the current style values itself.
                inputView.SetSendButtonColor();
            }
        }

        /// <summary>
        /// Rebinds every style property to its theme resource key. A dynamic resource tracks the
        /// key from then on, so a later change to that resource updates the property without
        /// another call. The key strings are not always the property name with an SfAIAssistView
        /// prefix. For example, SelectedDislikeIconColor uses
        /// "SfAIAssistViewSelectedDisLikeIconColor" and ActionButtonViewBackground uses
        /// "SfAIAssistViewActionButtonsPopupBackground". Each key must match the theme dictionary
        /// exactly, capitals included.
        /// </summary>
        private void SetStyle()
        {
            // While the key is unresolved, the property keeps the value it already holds: the
            // Create default on first use, or the earlier theme's value on a later call.
            this.SetDynamicResource(AIAssistViewBackgroundProperty, "SfAIAssistViewBackground");
            this.SetDynamicResource(HeaderTextColorProperty, "SfAIAssistViewHeaderTextColor");
            this.SetDynamicResource(HeaderFontFamilyProperty, "SfAIAssistViewHeaderFontFamily");
            this.SetDynamicResource(HeaderFontAttributesProperty, "SfAIAssistViewHeaderFontAttributes");
            this.SetDynamicResource(HeaderFontSizeProperty, "SfAIAssistViewHeaderFontSize");
            this.SetDynamicResource(RequestItemBackgroundProperty, "SfAIAssistViewRequestItemBackground");
            this.SetDynamicResource(RequestItemTextColorProperty, "SfAIAssistViewRequestItemTextColor");
            this.SetDynamicResource(RequestItemFontFamilyProperty, "SfAIAssistViewRequestItemFontFamily");
            this.SetDynamicResource(RequestItemFontSizeProperty, "SfAIAssistViewRequestItemFontSize");
            this.SetDynamicResource(RequestItemFontAttributesProperty, "SfAIAssistViewRequestItemFontAttributes");
            this.SetDynamicResource(RequestItemAuthorTextColorProperty, "SfAIAssistViewRequestItemAuthorTextColor");
            this.SetDynamicResource(RequestItemAuthorFontFamilyProperty, "SfAIAssistViewRequestItemAuthorFontFamily");
            this.SetDynamicResource(RequestItemAuthorFontSizeProperty, "SfAIAssistViewRequestItemAuthorFontSize");
            this.SetDynamicResource(RequestItemAuthorFontAttributesProperty, "SfAIAssistViewRequestItemAuthorFontAttributes");
            // The editing border is typed Color, not Brush. The theme resource behind this key
            // must supply a Color, or the cast in the getter fails.
            this.SetDynamicResource(RequestItemEditingBorderProperty, "SfAIAssistViewRequestItemEditingBorder");
            this.SetDynamicResource(ResponseItemBackgroundProperty, "SfAIAssistViewResponseItemBackground");
            this.SetDynamicResource(ResponseItemTextColorProperty, "SfAIAssistViewResponseItemTextColor");
            this.SetDynamicResource(ResponseItemFontFamilyProperty, "SfAIAssistViewResponseItemFontFamily");
            this.SetDynamicResource(ResponseItemFontSizeProperty, "SfAIAssistViewResponseItemFontSize");
            this.SetDynamicResource(ResponseItemFontAttributesProperty, "SfAIAssistViewResponseItemFontAttributes");
            this.SetDynamicResource(ResponseItemAuthorTextColorProperty, "SfAIAssistViewResponseItemAuthorTextColor");
            this.SetDynamicResource(ResponseItemAuthorFontFamilyProperty, "SfAIAssistViewResponseItemAuthorFontFamily");
            this.SetDynamicResource(ResponseItemAuthorFontSizeProperty, "SfAIAssistViewResponseItemAuthorFontSize");
            this.SetDynamicResource(ResponseItemAuthorFontAttributesProperty, "SfAIAssistViewResponseItemAuthorFontAttributes");
            // The key says "Color" while the property says "Background". The value is a Color, and
            // setting it runs OnNormalActionViewBackgroundChanged, which refreshes the send button
            // background on the input view.
            this.SetDynamicResource(NormalActionViewBackgroundProperty, "SfAIAssistViewNormalActionViewColor");
            // Hover and pressed action view backgrounds are plain Colors. Unlike the normal state,
            // they have no change callback, so a change shows only when the view next reads them.
            this.SetDynamicResource(HoverActionViewBackgroundProperty, "SfAIAssistViewHoverActionViewColor");
            this.SetDynamicResource(PressedActionViewBackgroundProperty, "SfAIAssistViewPressedActionViewColor");
            this.SetDynamicResource(NormalActionViewIconColorProperty, "SfAIAssistViewNormalActionViewIconColor");
            this.SetDynamicResource(SelectedLikeIconColorProperty, "SfAIAssistViewSelectedLikeIconColor");
            // The key spells "DisLike" with a capital L, unlike the property name.
            this.SetDynamicResource(SelectedDislikeIconColorProperty, "SfAIAssistViewSelectedDisLikeIconColor");
            this.SetDynamicResource(InputViewBackgroundProperty, "SfAIAssistViewInputViewBackground");
            this.SetDynamicResource(AssistViewEditorPlaceholderTextColorProperty, "SfAIAssistViewEditorPlaceholderTextColor");
            this.SetDynamicResource(AssistViewEditorTextColorProperty, "SfAIAssistViewEditorTextColor");
            this.SetDynamicResource(AssistViewEditorBackgroundProperty, "SfAIAssistViewEditorBackground");
            this.SetDynamicResource(AssistViewEditorStrokeProperty, "SfAIAssistViewEditorStroke");
            this.SetDynamicResource(AssistViewFocusedEditorStrokeProperty, "SfAIAssistViewFocusedEditorStroke");
            this.SetDynamicResource(AssistViewEditorFontFamilyProperty, "SfAIAssistViewEditorFontFamily");
            this.SetDynamicResource(AssistViewEditorFontSizeProperty, "SfAIAssistViewEditorFontSize");
            this.SetDynamicResource(AssistViewEditorFontAttributesProperty, "SfAIAssistViewEditorFontAttributes");
            // SendButtonBackground has no change callback of its own. The send button background
            // is refreshed from OnNormalActionViewBackgroundChanged instead.
            this.SetDynamicResource(SendButtonBackgroundProperty, "SfAIAssistViewSendButtonBackground");
            // This property has a change callback. When the theme resolves to a different color,
            // OnSendButtonIconColorChanged makes the input view recolor the send button.
            this.SetDynamicResource(SendButtonIconColorProperty, "SfAIAssistViewSendButtonIconColor");
            this.SetDynamicResource(DisabledSendButtonBackgroundProperty, "SfAIAssistViewDisabledSendButtonBackground");
            // This also runs a change callback, which makes the same SetSendButtonColor call as
            // the enabled icon color. Either change recolors the button for its current state.
            this.SetDynamicResource(DisabledSendButtonIconColorProperty, "SfAIAssistViewDisabledSendButtonIconColor");
            this.SetDynamicResource(ActionButtonBackgroundProperty, "SfAIAssistViewActionButtonBackground");
            this.SetDynamicResource(ActionButtonIconColorProperty, "SfAIAssistViewActionButtonIconColor");
            // The key uses "ActionButtonViewTextColor", not "ActionButtonTextColor".
            this.SetDynamicResource(ActionButtonTextColorProperty, "SfAIAssistViewActionButtonViewTextColor");
            // This property is bound to the popup background key, "ActionButtonsPopupBackground".
            this.SetDynamicResource(ActionButtonViewBackgroundProperty, "SfAIAssistViewActionButtonsPopupBackground");
            this.SetDynamicResource(RequestHyperlinkColorProperty, "SfAIAssistViewRequestHyperlinkColor");
            this.SetDynamicResource(AssistViewHyperlinkMetaTitleTextColorProperty, "SfAIAssistViewHyperlinkMetaTitleTextColor");
            this.SetDynamicResource(AssistViewHyperlinkDescriptionTextColorProperty, "SfAIAssistViewHyperlinkDescriptionTextColor");
            this.SetDynamicResource(AssistViewHyperlinkDescriptionBackgroundProperty, "SfAIAssistViewHyperlinkDescriptionBackground");
            this.SetDynamicResource(ResponseHyperlinkColorProperty, "SfAIAssistViewResponseHyperlinkColor");
            this.SetDynamicResource(AssistViewCardBackgroundProperty, "SfAIAssistViewCardBackground");
            this.SetDynamicResource(AssistViewCardStrokeProperty, "SfAIAssistViewCardStroke");
            this.SetDynamicResource(AssistViewCardTitleTextColorProperty, "SfAIAssistViewCardTitleTextColor");
            this.SetDynamicResource(AssistViewCardTitleFontFamilyProperty, "SfAIAssistViewCardTitleFontFamily");
            this.SetDynamicResource(AssistViewCardTitleFontSizeProperty, "SfAIAssistViewCardTitleFontSize");
            this.SetDynamicResource(AssistViewCardTitleFontAttributesProperty, "SfAIAssistViewCardTitleFontAttributes");
            this.SetDynamicResource(AssistViewCardSubtitleTextColorProperty, "SfAIAssistViewCardSubtitleTextColor");
            this.SetDynamicResource(AssistViewCardSubtitleFontFamilyProperty, "SfAIAssistViewCardSubtitleFontFamily");
            this.SetDynamicResource(AssistViewCardSubtitleFontSizeProperty, "SfAIAssistViewCardSubtitleFontSize");
            this.SetDynamicResource(AssistViewCardSubtitleFontAttributesProperty, "SfAIAssistViewCardSubtitleFontAttributes");
            this.SetDynamicResource(AssistViewCardDescriptionTextColorProperty, "SfAIAssistViewCardDescriptionTextColor");
            this.SetDynamicResource(AssistViewCardDescriptionFontFamilyProperty, "SfAIAssistViewCardDescriptionFontFamily");
            this.SetDynamicResource(AssistViewCardDescriptionFontSizeProperty, "SfAIAssistViewCardDescriptionFontSize");
            this.SetDynamicResource(AssistViewCardDescriptionFontAttributesProperty, "SfAIAssistViewCardDescriptionFontAttributes");
            this.SetDynamicResource(AssistViewCardButtonBackgroundProperty, "SfAIAssistViewCardButtonBackground");
            this.SetDynamicResource(AssistViewCardButtonStrokeProperty, "SfAIAssistViewCardButtonStroke");
            this.SetDynamicResource(AssistViewCardButtonTextColorProperty, "SfAIAssistViewCardButtonTextColor");
            this.SetDynamicResource(AssistViewCardButtonFontFamilyProperty, "SfAIAssistViewCardButtonFontFamily");
            this.SetDynamicResource(AssistViewCardButtonFontSizeProperty, "SfAIAssistViewCardButtonFontSize");
            this.SetDynamicResource(AssistViewCardButtonFontAttributesProperty, "SfAIAssistViewCardButtonFontAttributes");
            // Suggestion list keys drop the "List" part of the property names. For example,
            // SuggestionListItemTextColor reads "SfAIAssistViewSuggestionItemTextColor".
            this.SetDynamicResource(AssistViewSuggestionListBackgroundProperty, "SfAIAssistViewSuggestionBackground");
            this.SetDynamicResource(AssistViewSuggestionListItemTextColorProperty, "SfAIAssistViewSuggestionItemTextColor");
            this.SetDynamicResource(AssistViewSuggestionListItemBackgroundProperty, "SfAIAssistViewSuggestionItemBackground");
            this.SetDynamicResource(AssistViewSuggestionListItemFontFamilyProperty, "SfAIAssistViewSuggestionItemFontFamily");
            this.SetDynamicResource(AssistViewSuggestionListItemFontSizeProperty, "SfAIAssistViewSuggestionItemFontSize");
            this.SetDynamicResource(AssistViewSuggestionListItemFontAttributesProperty, "SfAIAssistViewSuggestionItemFontAttributes");
            this.SetDynamicResource(AssistViewStopRespondingBackgroundProperty, "SfAIAssistViewStopRespondingBackground");
            this.SetDynamicResource(AssistViewStopRespondingIconColorProperty, "SfAIAssistViewStopRespondingIconColor");
            this.SetDynamicResource(AssistViewStopRespondingTextColorProperty, "SfAIAssistViewStopRespondingTextColor");
            this.SetDynamicResource(AssistViewStopRespondingFontFamilyProperty, "SfAIAssistViewStopRespondingFontFamily");
            this.SetDynamicResource(AssistViewStopRespondingFontSizeProperty, "SfAIAssistViewStopRespondingFontSize");
            this.SetDynamicResource(AssistViewStopRespondingFontAttributesProperty, "SfAIAssistViewStopRespondingFontAttributes");
            this.SetDynamicResource(AssistViewStopRespondingStrokeProperty, "SfAIAssistViewStopRespondingStroke");
            this.SetDynamicResource(AssistViewStopRespondingStrokeThicknessProperty, "SfAIAssistViewStopRespondingStrokeThickness");
            this.SetDynamicResource(AssistViewSelectionTextHighLightColorProperty, "SfAIAssistViewSelectionTextHighLightColor");
            this.SetDynamicResource(AssistViewHeaderSuggestionBackgroundProperty, "SfAIAssistViewHeaderSuggestionBackground");
            this.SetDynamicResource(AssistViewHeaderSuggestionItemStrokeProperty, "SfAIAssistViewHeaderSuggestionItemStroke");
            this.SetDynamicResource(AssistViewHeaderSuggestionItemStrokeThicknessProperty, "SfAIAssistViewHeaderSuggestionItemStrokeThickness");
            this.SetDynamicResource(AssistViewHeaderSuggestionItemTextColorProperty, "SfAIAssistViewHeaderSuggestionItemTextColor");
            this.SetDynamicResource(AssistViewHeaderSuggestionItemFontSizeProperty, "SfAIAssistViewHeaderSuggestionItemFontSize");
            this.SetDynamicResource(AssistViewHeaderSuggestionItemFontFamilyProperty, "SfAIAssistViewHeaderSuggestionItemFontFamily");
            this.SetDynamicResource(AssistViewHeaderSuggestionItemFontAttributeProperty, "SfAIAssistViewHeaderSuggestionItemFontAttribute");
            this.SetDynamicResource(AssistViewHeaderSuggestionItemBackgroundProperty, "SfAIAssistViewHeaderSuggestionItemBackground");
            // The error icon is a glyph string. It only renders as intended with the icon font
            // family bound two lines below, so a theme that changes one must supply a matching
            // other.
            this.SetDynamicResource(AssistViewErrorIconProperty, "SfAIAssistViewErrorIcon");
            this.SetDynamicResource(AssistViewErrorIconColorProperty, "SfAIAssistViewErrorIconColor");
            this.SetDynamicResource(AssistViewErrorIconFontSizeProperty, "SfAIAssistViewErrorIconFontSize");
            // The built-in default is "MauiMaterialAssets". If the theme defines this key, that
            // value replaces the default.
            this.SetDynamicResource(AssistViewErrorIconFontFamilyProperty, "SfAIAssistViewErrorIconFontFamily");
            this.SetDynamicResource(AssistViewErrorIconFontAttributesProperty, "SfAIAssistViewErrorIconFontAttributes");
            this.SetDynamicResource(AssistViewErrorMessageTextColorProperty, "SfAIAssistViewErrorMessageTextColor");
            this.SetDynamicResource(AssistViewErrorMessageFontSizeProperty, "SfAIAssistViewErrorMessageFontSize");
            this.SetDynamicResource(AssistViewErrorMessageFontFamilyProperty, "SfAIAssistViewErrorMessageFontFamily");
            this.SetDynamicResource(AssistViewErrorMessageFontAttributesProperty, "SfAIAssistViewErrorMessageFontAttributes");
            this.SetDynamicResource(SuggestionHeaderTextColorProperty, "SfAIAssistViewSuggestionHeaderTextColor");
            this.SetDynamicResource(SuggestionHeaderFontSizeProperty, "SfAIAssistViewSuggestionHeaderFontSize");
            this.SetDynamicResource(SuggestionHeaderFontFamilyProperty, "SfAIAssistViewSuggestionHeaderFontFamily");
            this.SetDynamicResource(SuggestionHeaderFontAttributesProperty, "SfAIAssistViewSuggestionHeaderFontAttributes");
            this.SetDynamicResource(SuggestionHeaderBackgroundProperty, "SfAIAssistViewSuggestionHeaderBackground");
            // The icon color is bound before the background. Only the background binding runs a
            // refresh on the chat view.
            this.SetDynamicResource(ScrollToBottomButtonIconColorProperty, "SfAIAssistViewScrollToBottomButtonIconColor");
            // The scroll-to-bottom background has a change callback. A differing theme value makes
            // the chat view reapply the button background.
            this.SetDynamicResource(ScrollToBottomButtonBackgroundProperty, "SfAIAssistViewScrollToBottomButtonBackground");
            // Hovered and pressed scroll button backgrounds are Colors, while the normal one is a
            // Brush. The theme must supply matching types for each key.
            this.SetDynamicResource(HoveredScrollToBottomButtonBackgroundProperty, "SfAIAssistViewHoveredScrollToBottomButtonBackground");
            this.SetDynamicResource(PressedScrollToBottomButtonBackgroundProperty, "SfAIAssistViewPressedScrollToBottomButtonBackground");
        }
    }
}
