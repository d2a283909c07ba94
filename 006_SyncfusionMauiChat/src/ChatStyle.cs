using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Runtime.CompilerServices;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represents the style settings for Chat UI elements, including fonts and colors.
    /// </summary>
    internal class ChatStyle : Element, IThemeElement
    {
        #region Dependency Property

        /// <summary>
        /// Identifies the <see cref="ChatBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty ChatBackgroundProperty =
            BindableProperty.Create(
                nameof(ChatBackground),
                typeof(Brush),
                typeof(ChatStyle),
                new SolidColorBrush(Color.FromArgb("#FFFBFE")),
                BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="IncomingMessageTextColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingMessageTextColorProperty = BindableProperty.Create(
            nameof(IncomingMessageTextColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#1C1B1F"));

        /// <summary>
        /// Identifies the <see cref="IncomingMessageAuthorTextColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingMessageAuthorTextColorProperty = BindableProperty.Create(
            nameof(IncomingMessageAuthorTextColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#6750A4"));

        /// <summary>
        /// Identifies the <see cref="IncomingMessageTimestampTextColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingMessageTimestampTextColorProperty = BindableProperty.Create(
            nameof(IncomingMessageTimestampTextColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#49454F"));

        /// <summary>
        /// Identifies the <see cref="IncomingMessageBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingMessageBackgroundProperty = BindableProperty.Create(
            nameof(IncomingMessageBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Color.FromArgb("#F7F2FB")),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="IncomingMessageFontFamily"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingMessageFontFamilyProperty = BindableProperty.Create(
            nameof(IncomingMessageFontFamily),
            typeof(string),
            typeof(ChatStyle),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="IncomingMessageFontAttributes"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingMessageFontAttributesProperty = BindableProperty.Create(
            nameof(IncomingMessageFontAttributes),
            typeof(FontAttributes),
            typeof(ChatStyle),
            FontAttributes.None);

        /// <summary>
        /// Identifies the <see cref="IncomingMessageFontSize"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingMessageFontSizeProperty = BindableProperty.Create(
            nameof(IncomingMessageFontSize),
            typeof(double),
            typeof(ChatStyle),
            14d);

        /// <summary>
        /// Identifies the <see cref="IncomingMessageAuthorFontFamily"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingMessageAuthorFontFamilyProperty = BindableProperty.Create(
            nameof(IncomingMessageAuthorFontFamily),
            typeof(string),
            typeof(ChatStyle),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="IncomingMessageAuthorFontAttributes"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingMessageAuthorFontAttributesProperty = BindableProperty.Create(
            nameof(IncomingMessageAuthorFontAttributes),
            typeof(FontAttributes),
            typeof(ChatStyle),
            FontAttributes.Bold);

        /// <summary>
        /// Identifies the <see cref="IncomingMessageAuthorFontSize"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingMessageAuthorFontSizeProperty = BindableProperty.Create(
            nameof(IncomingMessageAuthorFontSize),
            typeof(double),
            typeof(ChatStyle),
            12d);

        /// <summary>
        /// Identifies the <see cref="IncomingMessageTimestampFontFamily"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingMessageTimestampFontFamilyProperty = BindableProperty.Create(
            nameof(IncomingMessageTimestampFontFamily),
            typeof(string),
            typeof(ChatStyle),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="IncomingMessageTimestampFontAttributes"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingMessageTimestampFontAttributesProperty = BindableProperty.Create(
            nameof(IncomingMessageTimestampFontAttributes),
            typeof(FontAttributes),
            typeof(ChatStyle),
            FontAttributes.None);

        /// <summary>
        /// Identifies the <see cref="IncomingMessageTimestampFontSize"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingMessageTimestampFontSizeProperty = BindableProperty.Create(
            nameof(IncomingMessageTimestampFontSize),
            typeof(double),
            typeof(ChatStyle),
            11d);


        /// <summary>
        /// Identifies the <see cref="IncomingImageStroke"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingImageStrokeProperty = BindableProperty.Create(
            nameof(IncomingImageStroke),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#79747E"));

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageTextColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageTextColorProperty = BindableProperty.Create(
            nameof(OutgoingMessageTextColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#1C1B1F"));

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageTimestampTextColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageTimestampTextColorProperty = BindableProperty.Create(
            nameof(OutgoingMessageTimestampTextColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#49454F"));

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageBackgroundProperty = BindableProperty.Create(
            nameof(OutgoingMessageBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Color.FromArgb("#F6EDFF")),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageFontFamily"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageFontFamilyProperty = BindableProperty.Create(
            nameof(OutgoingMessageFontFamily),
            typeof(string),
            typeof(ChatStyle),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageFontAttributes"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageFontAttributesProperty = BindableProperty.Create(
            nameof(OutgoingMessageFontAttributes),
            typeof(FontAttributes),
            typeof(ChatStyle),
            FontAttributes.None);

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageFontSize"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageFontSizeProperty = BindableProperty.Create(
            nameof(OutgoingMessageFontSize),
            typeof(double),
            typeof(ChatStyle),
            14d);

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageAuthorTextColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageAuthorTextColorProperty = BindableProperty.Create(
            nameof(OutgoingMessageAuthorTextColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#6750A4"));

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageAuthorFontFamily"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageAuthorFontFamilyProperty = BindableProperty.Create(
            nameof(OutgoingMessageAuthorFontFamily),
            typeof(string),
            typeof(ChatStyle),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageAuthorFontAttributes"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageAuthorFontAttributesProperty = BindableProperty.Create(
            nameof(OutgoingMessageAuthorFontAttributes),
            typeof(FontAttributes),
            typeof(ChatStyle),
            FontAttributes.Bold);

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageAuthorFontSize"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageAuthorFontSizeProperty = BindableProperty.Create(
            nameof(OutgoingMessageAuthorFontSize),
            typeof(double),
            typeof(ChatStyle),
            12d);

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageTimestampFontFamily"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageTimestampFontFamilyProperty = BindableProperty.Create(
            nameof(OutgoingMessageTimestampFontFamily),
            typeof(string),
            typeof(ChatStyle),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageTimestampFontAttributes"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageTimestampFontAttributesProperty = BindableProperty.Create(
            nameof(OutgoingMessageTimestampFontAttributes),
            typeof(FontAttributes),
            typeof(ChatStyle),
            FontAttributes.None);

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageTimestampFontSize"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageTimestampFontSizeProperty = BindableProperty.Create(
            nameof(OutgoingMessageTimestampFontSize),
            typeof(double),
            typeof(ChatStyle),
            11d);

        /// <summary>
        /// Identifies the <see cref="OutgoingImageStroke"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingImageStrokeProperty = BindableProperty.Create(
            nameof(OutgoingImageStroke),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#79747E"));

        /// <summary>
        /// Identifies the <see cref="EditorTextColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty EditorTextColorProperty = BindableProperty.Create(
            nameof(EditorTextColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#1C1B1F"));

        /// <summary>
        /// Identifies the <see cref="EditorBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty EditorBackgroundProperty = BindableProperty.Create(
            nameof(EditorBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Color.FromArgb("#FFFBFE")),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="EditorFontFamily"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty EditorFontFamilyProperty = BindableProperty.Create(
            nameof(EditorFontFamily),
            typeof(string),
            typeof(ChatStyle),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="EditorFontAttributes"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty EditorFontAttributesProperty = BindableProperty.Create(
            nameof(EditorFontAttributes),
            typeof(FontAttributes),
            typeof(ChatStyle),
            FontAttributes.None);

        /// <summary>
        /// Identifies the <see cref="EditorFontSize"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty EditorFontSizeProperty = BindableProperty.Create(
            nameof(EditorFontSize),
            typeof(double),
            typeof(ChatStyle),
            14d);

        /// <summary>
        /// Identifies the <see cref="SendButtonColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty SendButtonColorProperty = BindableProperty.Create(
            nameof(SendButtonColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#FFFFFF"),
            propertyChanged: OnSendButtonColorChanged);

        /// <summary>
        /// Identifies the <see cref="SendButtonBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty SendButtonBackgroundProperty = BindableProperty.Create(
            nameof(SendButtonBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Color.FromArgb("#6750A4")),
            BindingMode.OneWay,
            propertyChanged: OnSendButtonBackgroundChanged);

        /// <summary>
        /// Identifies the <see cref="DisabledSendButtonBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty DisabledSendButtonBackgroundProperty = BindableProperty.Create(
            nameof(DisabledSendButtonBackground),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#1F1C1B1F"),
            BindingMode.OneWay,
            propertyChanged: OnDisabledSendButtonBackgroundChanged);

        /// <summary>
        /// Identifies the <see cref="HoveredSendButtonBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty HoveredSendButtonBackgroundProperty = BindableProperty.Create(
            nameof(HoveredSendButtonBackground),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#735EAB"));

        /// <summary>
        /// Identifies the <see cref="PressedSendButtonBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty PressedSendButtonBackgroundProperty = BindableProperty.Create(
            nameof(PressedSendButtonBackground),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#7965AF"));

        /// <summary>
        /// Identifies the <see cref="ScrollToBottomButtonBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty ScrollToBottomButtonBackgroundProperty = BindableProperty.Create(
          nameof(ScrollToBottomButtonBackground),
          typeof(Brush),
          typeof(ChatStyle),
          new SolidColorBrush(Color.FromArgb("#FFFBFE")),
          BindingMode.OneWay,
          propertyChanged: OnScrollToBottomButtonBackgroundChanged);

        /// <summary>
        /// Identifies the <see cref="ScrollToBottomButtonIconColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty ScrollToBottomButtonIconColorProperty = BindableProperty.Create(
         nameof(ScrollToBottomButtonIconColor),
         typeof(Color),
         typeof(ChatStyle),
         Color.FromArgb("#49454F"));

        /// <summary>
        /// Identifies the <see cref="HoveredScrollToBottomButtonBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty HoveredScrollToBottomButtonBackgroundProperty = BindableProperty.Create(
            nameof(HoveredScrollToBottomButtonBackground),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#F7F2FB"));

        /// <summary>
        /// Identifies the <see cref="PressedScrollToBottomButtonBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty PressedScrollToBottomButtonBackgroundProperty = BindableProperty.Create(
            nameof(PressedScrollToBottomButtonBackground),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#F3EDF7"));

        /// <summary>
        /// Identifies the <see cref="DisabledSendButtonColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty DisabledSendButtonColorProperty = BindableProperty.Create(
            nameof(DisabledSendButtonColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#611C1B1F"),
            propertyChanged: OnDisabledSendButtonColorChanged);

        /// <summary>
        /// Identifies the <see cref="TypingIndicatorTextColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty TypingIndicatorTextColorProperty = BindableProperty.Create(
            nameof(TypingIndicatorTextColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#49454F"));

        /// <summary>
        /// Identifies the <see cref="TypingIndicatorBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty TypingIndicatorBackgroundProperty = BindableProperty.Create(
            nameof(TypingIndicatorBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Colors.Transparent),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="TypingIndicatorFontFamily"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty TypingIndicatorFontFamilyProperty = BindableProperty.Create(
            nameof(TypingIndicatorFontFamily),
            typeof(string),
            typeof(ChatStyle),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="TypingIndicatorFontAttributes"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty TypingIndicatorFontAttributesProperty = BindableProperty.Create(
            nameof(TypingIndicatorFontAttributes),
            typeof(FontAttributes),
            typeof(ChatStyle),
            FontAttributes.None);

        /// <summary>
        /// Identifies the <see cref="TypingIndicatorFontSize"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty TypingIndicatorFontSizeProperty = BindableProperty.Create(
            nameof(TypingIndicatorFontSize),
            typeof(double),
            typeof(ChatStyle),
            12d);

        /// <summary>
        /// Identifies the <see cref="TimeBreakViewTextColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty TimeBreakViewTextColorProperty = BindableProperty.Create(
            nameof(TimeBreakViewTextColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#49454F"));

        /// <summary>
        /// Identifies the <see cref="TimeBreakViewBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty TimeBreakViewBackgroundProperty = BindableProperty.Create(
            nameof(TimeBreakViewBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Color.FromArgb("#FFFBFE")),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="TimeBreakViewFontFamily"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty TimeBreakViewFontFamilyProperty = BindableProperty.Create(
            nameof(TimeBreakViewFontFamily),
            typeof(string),
            typeof(ChatStyle),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="TimeBreakViewFontAttributes"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty TimeBreakViewFontAttributesProperty = BindableProperty.Create(
            nameof(TimeBreakViewFontAttributes),
            typeof(FontAttributes),
            typeof(ChatStyle),
            FontAttributes.Bold);

          /// <summary>
        /// Identifies the <see cref="TimeBreakViewFontSize"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty TimeBreakViewFontSizeProperty = BindableProperty.Create(
            nameof(TimeBreakViewFontSize),
            typeof(double),
            typeof(ChatStyle),
            11d);

        /// <summary>
        /// Identifies the <see cref="SuggestionListItemTextColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty SuggestionListItemTextColorProperty = BindableProperty.Create(
            nameof(SuggestionListItemTextColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#1D192B"));

        /// <summary>
        /// Identifies the <see cref="SuggestionListItemBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty SuggestionListItemBackgroundProperty = BindableProperty.Create(
            nameof(SuggestionListItemBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Colors.Transparent),
            BindingMode.OneWay);

              /// <summary>
        /// Identifies the <see cref="SuggestionListBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty SuggestionListBackgroundProperty = BindableProperty.Create(
            nameof(SuggestionListBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Colors.Transparent),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="SuggestionListItemFontFamily"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty SuggestionListItemFontFamilyProperty = BindableProperty.Create(
            nameof(SuggestionListItemFontFamily),
            typeof(string),
            typeof(ChatStyle),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="SuggestionListItemFontAttributes"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty SuggestionListItemFontAttributesProperty = BindableProperty.Create(
            nameof(SuggestionListItemFontAttributes),
            typeof(FontAttributes),
            typeof(ChatStyle),
            FontAttributes.Bold);

           /// <summary>
        /// Identifies the <see cref="SuggestionListItemFontSize"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty SuggestionListItemFontSizeProperty = BindableProperty.Create(
            nameof(SuggestionListItemFontSize),
            typeof(double),
            typeof(ChatStyle),
            14d);

        /// <summary>
        /// Identifies the <see cref="SuggestionListItemStroke"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty SuggestionListItemStrokeProperty = BindableProperty.Create(
            nameof(SuggestionListItemStroke),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#79747E"));

        /// <summary>
        /// Identifies the <see cref="DatePickerIconColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty DatePickerIconColorProperty = BindableProperty.Create(
            nameof(DatePickerIconColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#6750A4"));

        /// <summary>
        /// Identifies the <see cref="TimePickerIconColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty TimePickerIconColorProperty = BindableProperty.Create(
            nameof(TimePickerIconColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#6750A4"));

        /// <summary>
        /// Identifies the <see cref="DatePickerTextColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty DatePickerTextColorProperty = BindableProperty.Create(
            nameof(DatePickerTextColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#6750A4"));

        /// <summary>
        /// Identifies the <see cref="TimePickerTextColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty TimePickerTextColorProperty = BindableProperty.Create(
            nameof(TimePickerTextColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#6750A4"));

        /// <summary>
        /// Identifies the <see cref="DatePickerBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty DatePickerBackgroundProperty = BindableProperty.Create(
            nameof(DatePickerBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Colors.Transparent),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="TimePickerBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty TimePickerBackgroundProperty = BindableProperty.Create(
            nameof(TimePickerBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Colors.Transparent),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="DatePickerStroke"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty DatePickerStrokeProperty = BindableProperty.Create(
            nameof(DatePickerStroke),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#6750A4"));

        /// <summary>
        /// Identifies the <see cref="TimePickerStroke"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty TimePickerStrokeProperty = BindableProperty.Create(
            nameof(TimePickerStroke),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#6750A4"));

        /// <summary>
        /// Identifies the <see cref="EditorPlaceholderTextColor"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty EditorPlaceholderTextColorProperty = BindableProperty.Create(
            nameof(EditorPlaceholderTextColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#49454F"));

        /// <summary>
        /// Identifies the <see cref="EditorStroke"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty EditorStrokeProperty = BindableProperty.Create(
            nameof(EditorStroke),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#49454F"),
            propertyChanged: OnEditorStrokeChanged);

        /// <summary>
        /// Identifies the <see cref="FocusedEditorStroke"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty FocusedEditorStrokeProperty = BindableProperty.Create(
            nameof(FocusedEditorStroke),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#6750A4"),
            propertyChanged: OnFocusedEditorStrokeChanged);

        /// <summary>
        /// Identifies the <see cref="MessageInputViewBackground"/> bindable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty MessageInputViewBackgroundProperty = BindableProperty.Create(
            nameof(MessageInputViewBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Colors.Transparent),
            BindingMode.OneWay);

    /// <summary>
    /// Identifies the <see cref="TimeBreakViewStroke"/> bindable property for the <see cref="SfChat"/> control.
    /// </summary>
    public static readonly BindableProperty TimeBreakViewStrokeProperty = BindableProperty.Create(
        nameof(TimeBreakViewStroke),
        typeof(Color),
        typeof(ChatStyle),
        Color.FromArgb("#CAC4D0"));

#endregion

#region Hyperlink Dependency Property

/// <summary>
/// Identifies the <see cref="IncomingHyperlinkColor"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty IncomingHyperlinkColorProperty = BindableProperty.Create(
    nameof(IncomingHyperlinkColor),
    typeof(Color),
    typeof(ChatStyle),
    Color.FromArgb("#6750A4"));

/// <summary>
/// Identifies the <see cref="OutgoingHyperlinkColor"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty OutgoingHyperlinkColorProperty = BindableProperty.Create(
    nameof(OutgoingHyperlinkColor),
    typeof(Color),
    typeof(ChatStyle),
    Color.FromArgb("#6750A4"));

/// <summary>
/// Identifies the <see cref="HyperlinkDescriptionTextColor"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty HyperlinkDescriptionTextColorProperty = BindableProperty.Create(
    nameof(HyperlinkDescriptionTextColor),
    typeof(Color),
    typeof(ChatStyle),
    Color.FromArgb("#49454F"));

/// <summary>
/// Identifies the <see cref="HyperlinkDescriptionBackground"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty HyperlinkDescriptionBackgroundProperty = BindableProperty.Create(
    nameof(HyperlinkDescriptionBackground),
    typeof(Brush),
    typeof(ChatStyle),
    new SolidColorBrush(Color.FromArgb("#EEE8F4")));

/// <summary>
/// Identifies the <see cref="HyperlinkMetaTitleTextColor"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty HyperlinkMetaTitleTextColorProperty = BindableProperty.Create(
    nameof(HyperlinkMetaTitleTextColor),
    typeof(Color),
    typeof(ChatStyle),
    Color.FromArgb("#49454F"));

#endregion

#region Adaptive card Dependency Property

/// <summary>
/// Identifies the <see cref="CalendarBackground"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CalendarBackgroundProperty = BindableProperty.Create(
    nameof(CalendarBackground),
    typeof(Brush),
    typeof(ChatStyle),
    new SolidColorBrush(Color.FromArgb("#F7F2FB")),
    BindingMode.OneWay);

/// <summary>
/// Identifies the <see cref="CalendarStroke"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CalendarStrokeProperty = BindableProperty.Create(
    nameof(CalendarStroke),
    typeof(Color),
    typeof(ChatStyle),
    Color.FromArgb("#CAC4D0"));

/// <summary>
/// Identifies the <see cref="CardButtonBackground"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardButtonBackgroundProperty = BindableProperty.Create(
    nameof(CardButtonBackground),
    typeof(Brush),
    typeof(ChatStyle),
    new SolidColorBrush((Color.FromArgb("#6750A4"))),
    BindingMode.OneWay);

/// <summary>
/// Identifies the <see cref="CardBackground"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardBackgroundProperty = BindableProperty.Create(
    nameof(CardBackground),
    typeof(Brush),
    typeof(ChatStyle),
    new SolidColorBrush(Color.FromArgb("#F7F2FB")),
    BindingMode.OneWay);

/// <summary>
/// Identifies the <see cref="CardTitleTextColor"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardTitleTextColorProperty = BindableProperty.Create(
    nameof(CardTitleTextColor),
    typeof(Color),
    typeof(ChatStyle),
    Color.FromArgb("#49454F"));

/// <summary>
/// Identifies the <see cref="CardSubtitleTextColor"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardSubtitleTextColorProperty = BindableProperty.Create(
    nameof(CardSubtitleTextColor),
    typeof(Color),
    typeof(ChatStyle),
    Color.FromArgb("#49454F"));

/// <summary>
/// Identifies the <see cref="CardDescriptionTextColor"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardDescriptionTextColorProperty = BindableProperty.Create(
    nameof(CardDescriptionTextColor),
    typeof(Color),
    typeof(ChatStyle),
    Color.FromArgb("#1C1B1F"));

/// <summary>
/// Identifies the <see cref="CardButtonTextColor"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardButtonTextColorProperty = BindableProperty.Create(
    nameof(CardButtonTextColor),
    typeof(Color),
    typeof(ChatStyle),
    Color.FromArgb("#FFFFFF"));

/// <summary>
/// Identifies the <see cref="CardStroke"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardStrokeProperty = BindableProperty.Create(
    nameof(CardStroke),
    typeof(Color),
    typeof(ChatStyle),
    Color.FromArgb("#CAC4D0"));

/// <summary>
/// Identifies the <see cref="CardButtonStroke"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardButtonStrokeProperty = BindableProperty.Create(
    nameof(CardButtonStroke),
    typeof(Color),
    typeof(ChatStyle),
    Colors.Transparent);

/// <summary>
/// Identifies the <see cref="CardTitleFontFamily"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardTitleFontFamilyProperty = BindableProperty.Create(
    nameof(CardTitleFontFamily),
    typeof(string),
    typeof(ChatStyle),
    null,
    BindingMode.OneWay);

/// <summary>
/// Identifies the <see cref="CardSubtitleFontFamily"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardSubtitleFontFamilyProperty = BindableProperty.Create(
    nameof(CardSubtitleFontFamily),
    typeof(string),
    typeof(ChatStyle),
    null,
    BindingMode.OneWay);

/// <summary>
/// Identifies the <see cref="CardDescriptionFontFamily"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardDescriptionFontFamilyProperty = BindableProperty.Create(
    nameof(CardDescriptionFontFamily),
    typeof(string),
    typeof(ChatStyle),
    null,
    BindingMode.OneWay);

/// <summary>
/// Identifies the <see cref="CardButtonFontFamily"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardButtonFontFamilyProperty = BindableProperty.Create(
    nameof(CardButtonFontFamily),
    typeof(string),
    typeof(ChatStyle),
    null,
    BindingMode.OneWay);

/// <summary>
/// Identifies the <see cref="CardTitleFontSize"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardTitleFontSizeProperty = BindableProperty.Create(
    nameof(CardTitleFontSize),
    typeof(double),
    typeof(ChatStyle),
    14d);

/// <summary>
/// Identifies the <see cref="CardSubtitleFontSize"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardSubtitleFontSizeProperty = BindableProperty.Create(
    nameof(CardSubtitleFontSize),
    typeof(double),
    typeof(ChatStyle),
    14d);

/// <summary>
/// Identifies the <see cref="CardDescriptionFontSize"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardDescriptionFontSizeProperty = BindableProperty.Create(
    nameof(CardDescriptionFontSize),
    typeof(double),
    typeof(ChatStyle),
    14d);

/// <summary>
/// Identifies the <see cref="CardButtonFontSize"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardButtonFontSizeProperty = BindableProperty.Create(
    nameof(CardButtonFontSize),
    typeof(double),
    typeof(ChatStyle),
    14d);

/// <summary>
/// Identifies the <see cref="CardTitleFontAttributes"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardTitleFontAttributesProperty = BindableProperty.Create(
    nameof(CardTitleFontAttributes),
    typeof(FontAttributes),
    typeof(ChatStyle),
    FontAttributes.Bold);

/// <summary>
/// Identifies the <see cref="CardSubtitleFontAttributes"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardSubtitleFontAttributesProperty = BindableProperty.Create(
    nameof(CardSubtitleFontAttributes),
    typeof(FontAttributes),
    typeof(ChatStyle),
    FontAttributes.Bold);

/// <summary>
/// Identifies the <see cref="CardDescriptionFontAttributes"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardDescriptionFontAttributesProperty = BindableProperty.Create(
    nameof(CardDescriptionFontAttributes),
    typeof(FontAttributes),
    typeof(ChatStyle),
    FontAttributes.None);

/// <summary>
/// Identifies the <see cref="CardButtonFontAttributes"/> boundable property for the <see cref="SfChat"/> control.
/// </summary>
public static readonly BindableProperty CardButtonFontAttributesProperty = BindableProperty.Create(
    nameof(CardButtonFontAttributes),
    typeof(FontAttributes),
    typeof(ChatStyle),
    FontAttributes.Bold);

        #endregion

#region FooterView Dependency Property

        /// <summary>
        /// Identifies the <see cref="HoveredAttachmentButtonColor"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty HoveredAttachmentButtonColorProperty = BindableProperty.Create(
            nameof(HoveredAttachmentButtonColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#1C1B1F"));

        /// <summary>
        /// Identifies the <see cref="AttachmentButtonColor"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty AttachmentButtonColorProperty = BindableProperty.Create(
            nameof(AttachmentButtonColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#49454F"),
            propertyChanged: OnAttachmentButtonColorChanged);

        /// <summary>
        /// Identifies the <see cref="AttachmentBackground"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty AttachmentBackgroundProperty = BindableProperty.Create(
            nameof(AttachmentBackground),
            typeof(Color),
            typeof(ChatStyle),
            Colors.Transparent,
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="HoveredAttachmentBackground"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty HoveredAttachmentBackgroundProperty = BindableProperty.Create(
            nameof(HoveredAttachmentBackground),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#1449454F"));

        /// <summary>
        /// Identifies the <see cref="PressedAttachmentBackground"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty PressedAttachmentBackgroundProperty = BindableProperty.Create(
            nameof(PressedAttachmentBackground),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#1F49454F"));

        /// <summary>
        /// Identifies the <see cref="LoadMoreTextColor"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty LoadMoreTextColorProperty = BindableProperty.Create(
            nameof(LoadMoreTextColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#6750A4"));

        /// <summary>
        /// Identifies the <see cref="LoadMoreBackground"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty LoadMoreBackgroundProperty = BindableProperty.Create(
            nameof(LoadMoreBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Color.FromArgb("#FFFBFE")),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="LoadMoreStroke"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty LoadMoreStrokeProperty = BindableProperty.Create(
            nameof(LoadMoreStroke),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#6750A4"));

        /// <summary>
        /// Identifies the <see cref="LoadMoreIndicatorColor"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty LoadMoreIndicatorColorProperty = BindableProperty.Create(
            nameof(LoadMoreIndicatorColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#6750A4"));

        #endregion

        #region Date and Time Dependency Property

        /// <summary>
        /// Identifies the <see cref="DateTimeInputMessageIconColor"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty DateTimeInputMessageIconColorProperty = BindableProperty.Create(
            nameof(DateTimeInputMessageIconColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#49454F"));

        /// <summary>
        /// Identifies the <see cref="DateTimeInputMessageIconBackground"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty DateTimeInputMessageIconBackgroundProperty = BindableProperty.Create(
            nameof(DateTimeInputMessageIconBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Color.FromArgb("#EEE8F4")));

        #endregion

        #region DeliveryState Dependency Property

        /// <summary>
        /// Identifies the <see cref="MessageFailedIconColor"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty MessageFailedIconColorProperty = BindableProperty.Create(
            nameof(MessageFailedIconColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#b3261e"));

        /// <summary>
        /// Identifies the <see cref="MessageSentIconColor"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty MessageSentIconColorProperty = BindableProperty.Create(
            nameof(MessageSentIconColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#49454f"));

        /// <summary>
        /// Identifies the <see cref="MessageDeliveredIconColor"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty MessageDeliveredIconColorProperty = BindableProperty.Create(
            nameof(MessageDeliveredIconColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#49454f"));

        /// <summary>
        /// Identifies the <see cref="MessageReadIconColor"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty MessageReadIconColorProperty = BindableProperty.Create(
            nameof(MessageReadIconColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#6750A4"));
        #endregion

        #region AvatarView Dependency Property

        /// <summary>
        /// Identifies the <see cref="IncomingMessageAvatarInitialsColor"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingMessageAvatarInitialsColorProperty = BindableProperty.Create(
            nameof(IncomingMessageAvatarInitialsColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#1C1B1F"));

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageAvatarInitialsColor"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageAvatarInitialsColorProperty = BindableProperty.Create(
            nameof(OutgoingMessageAvatarInitialsColor),
            typeof(Color),
            typeof(ChatStyle),
            Color.FromArgb("#1C1B1F"));

        /// <summary>
        /// Identifies the <see cref="OutgoingMessageAvatarBackground"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty OutgoingMessageAvatarBackgroundProperty = BindableProperty.Create(
            nameof(OutgoingMessageAvatarBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Color.FromArgb("#EEE8F4")),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="IncomingMessageAvatarBackground"/> boundable property for the <see cref="SfChat"/> control.
        /// </summary>
        public static readonly BindableProperty IncomingMessageAvatarBackgroundProperty = BindableProperty.Create(
            nameof(IncomingMessageAvatarBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Color.FromArgb("#EEE8F4")),
            BindingMode.OneWay);

    #endregion

    #region LiquidGlass bindable property

    /// <summary>
    /// No property-changed callback is attached here, so a new value is only stored. Whoever reads
    /// it must pick it up on their own. The default is a transparent brush, so this background adds
    /// no fill until the theme resource supplies one.
    /// </summary>
    public static readonly BindableProperty LiquidGlassEditorBackgroundProperty = BindableProperty.Create(
            nameof(LiquidGlassEditorBackground),
            typeof(Brush),
            typeof(ChatStyle),
            new SolidColorBrush(Colors.Transparent));

#endregion LiquidGlass bindable property

#region Fields & Constructors

        /// <summary>
        /// This points back to the owning control. The static property-changed callbacks use it to
        /// repaint the footer and the scroll-to-bottom button.
        /// </summary>
        private SfChat chat;

#endregion Fields & Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the background of the chat.
        /// </summary>
        public Brush ChatBackground
        {
            // A null brush passes through this cast, but an object of another type would throw
            // here. The default declared for this property is a solid brush.
            get { return (Brush)GetValue(ChatBackgroundProperty); }
            set { SetValue(ChatBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color of incoming messages.
        /// </summary>
        public Color IncomingMessageTextColor
        {
            get { return (Color)GetValue(IncomingMessageTextColorProperty); }
            set { SetValue(IncomingMessageTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of incoming messages.
        /// </summary>
        public Brush IncomingMessageBackground
        {
            get { return (Brush)GetValue(IncomingMessageBackgroundProperty); }
            set { SetValue(IncomingMessageBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font family of incoming messages.
        /// </summary>
        public string IncomingMessageFontFamily
        {
            // The default is null, which leaves the font family unset so the platform default font
            // is used. A theme resource can replace it.
            get { return (string)GetValue(IncomingMessageFontFamilyProperty); }
            set { SetValue(IncomingMessageFontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font size of incoming messages.
        /// </summary>
        public double IncomingMessageFontSize
        {
            // This unboxes a double. The default of 14 applies until the theme supplies another
            // size.
            get { return (double)GetValue(IncomingMessageFontSizeProperty); }
            set { SetValue(IncomingMessageFontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font attributes of incoming messages.
        /// </summary>
        public FontAttributes IncomingMessageFontAttributes
        {
            // This unboxes the FontAttributes enum. The default is None, while the author and time
            // break fonts default to Bold.
            get { return (FontAttributes)GetValue(IncomingMessageFontAttributesProperty); }
            set { SetValue(IncomingMessageFontAttributesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color of outgoing messages.
        /// </summary>
        public Color OutgoingMessageTextColor
        {
            get { return (Color)GetValue(OutgoingMessageTextColorProperty); }
            set { SetValue(OutgoingMessageTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of outgoing messages.
        /// </summary>
        public Brush OutgoingMessageBackground
        {
            get { return (Brush)GetValue(OutgoingMessageBackgroundProperty); }
            set { SetValue(OutgoingMessageBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font family of outgoing messages.
        /// </summary>
        public string OutgoingMessageFontFamily
        {
            get { return (string)GetValue(OutgoingMessageFontFamilyProperty); }
            set { SetValue(OutgoingMessageFontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font size of outgoing messages.
        /// </summary>
        public double OutgoingMessageFontSize
        {
            get { return (double)GetValue(OutgoingMessageFontSizeProperty); }
            set { SetValue(OutgoingMessageFontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font attributes of outgoing messages.
        /// </summary>
        public FontAttributes OutgoingMessageFontAttributes
        {
            get { return (FontAttributes)GetValue(OutgoingMessageFontAttributesProperty); }
            set { SetValue(OutgoingMessageFontAttributesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color of the editor.
        /// </summary>
        public Color EditorTextColor
        {
            get { return (Color)GetValue(EditorTextColorProperty); }
            set { SetValue(EditorTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the editor.
        /// </summary>
        public Brush EditorBackground
        {
            get { return (Brush)GetValue(EditorBackgroundProperty); }
            set { SetValue(EditorBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font family of the editor.
        /// </summary>
        public string EditorFontFamily
        {
            get { return (string)GetValue(EditorFontFamilyProperty); }
            set { SetValue(EditorFontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font size of the editor.
        /// </summary>
        public double EditorFontSize
        {
            get { return (double)GetValue(EditorFontSizeProperty); }
            set { SetValue(EditorFontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font attributes of the editor.
        /// </summary>
        public FontAttributes EditorFontAttributes
        {
            get { return (FontAttributes)GetValue(EditorFontAttributesProperty); }
            set { SetValue(EditorFontAttributesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the send button.
        /// </summary>
        public Color SendButtonColor
        {
            // Setting this repaints the send icon through OnSendButtonColorChanged, as long as the
            // footer exists.
            get { return (Color)GetValue(SendButtonColorProperty); }
            set { SetValue(SendButtonColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the send button.
        /// </summary>
        public Brush SendButtonBackground
        {
            // Setting this triggers a footer repaint of the send button background.
            get { return (Brush)GetValue(SendButtonBackgroundProperty); }
            set { SetValue(SendButtonBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the disabled send button.
        /// </summary>
        public Color DisabledSendButtonBackground
        {
            // Unlike the enabled background, this is a single Color and not a Brush.
            get { return (Color)GetValue(DisabledSendButtonBackgroundProperty); }
            set { SetValue(DisabledSendButtonBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the hovered send button.
        /// </summary>
        public Color HoveredSendButtonBackground
        {
            // No callback is attached, so the hovered color takes effect the next time the hover
            // state is drawn.
            get { return (Color)GetValue(HoveredSendButtonBackgroundProperty); }
            set { SetValue(HoveredSendButtonBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the pressed send button.
        /// </summary>
        public Color PressedSendButtonBackground
        {
            get { return (Color)GetValue(PressedSendButtonBackgroundProperty); }
            set { SetValue(PressedSendButtonBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the scroll to bottom button.
        /// </summary>
        public Brush ScrollToBottomButtonBackground
        {
            // Setting this repaints the scroll-to-bottom button, as long as the control has
            // created it.
            get { return (Brush)GetValue(ScrollToBottomButtonBackgroundProperty); }
            set { SetValue(ScrollToBottomButtonBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the icon color of the scroll to bottom button.
        /// </summary>
        public Color ScrollToBottomButtonIconColor
        {
            get { return (Color)GetValue(ScrollToBottomButtonIconColorProperty); }
            set { SetValue(ScrollToBottomButtonIconColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the hovered scroll to bottom button.
        /// </summary>
        public Color HoveredScrollToBottomButtonBackground
        {
            get { return (Color)GetValue(HoveredScrollToBottomButtonBackgroundProperty); }
            set { SetValue(HoveredScrollToBottomButtonBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the pressed scroll to bottom button.
        /// </summary>
        public Color PressedScrollToBottomButtonBackground
        {
            get { return (Color)GetValue(PressedScrollToBottomButtonBackgroundProperty); }
            set { SetValue(PressedScrollToBottomButtonBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color of the typing indicator.
        /// </summary>
        public Color TypingIndicatorTextColor
        {
            get { return (Color)GetValue(TypingIndicatorTextColorProperty); }
            set { SetValue(TypingIndicatorTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the typing indicator.
        /// </summary>
        public Brush TypingIndicatorBackground
        {
            get { return (Brush)GetValue(TypingIndicatorBackgroundProperty); }
            set { SetValue(TypingIndicatorBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font family of the typing indicator.
        /// </summary>
        public string TypingIndicatorFontFamily
        {
            get { return (string)GetValue(TypingIndicatorFontFamilyProperty); }
            set { SetValue(TypingIndicatorFontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font size of the typing indicator.
        /// </summary>
        public double TypingIndicatorFontSize
        {
            get { return (double)GetValue(TypingIndicatorFontSizeProperty); }
            set { SetValue(TypingIndicatorFontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font attributes of the typing indicator.
        /// </summary>
        public FontAttributes TypingIndicatorFontAttributes
        {
            get { return (FontAttributes)GetValue(TypingIndicatorFontAttributesProperty); }
            set { SetValue(TypingIndicatorFontAttributesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color of the time break view.
        /// </summary>
        public Color TimeBreakViewTextColor
        {
            get { return (Color)GetValue(TimeBreakViewTextColorProperty); }
            set { SetValue(TimeBreakViewTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the time break view.
        /// </summary>
        public Brush TimeBreakViewBackground
        {
            get { return (Brush)GetValue(TimeBreakViewBackgroundProperty); }
            set { SetValue(TimeBreakViewBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font family of the time break view.
        /// </summary>
        public string TimeBreakViewFontFamily
        {
            get { return (string)GetValue(TimeBreakViewFontFamilyProperty); }
            set { SetValue(TimeBreakViewFontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font size of the time break view.
        /// </summary>
        public double TimeBreakViewFontSize
        {
            get { return (double)GetValue(TimeBreakViewFontSizeProperty); }
            set { SetValue(TimeBreakViewFontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font attributes of the time break view.
        /// </summary>
        public FontAttributes TimeBreakViewFontAttributes
        {
            get { return (FontAttributes)GetValue(TimeBreakViewFontAttributesProperty); }
            set { SetValue(TimeBreakViewFontAttributesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the author text color of incoming messages.
        /// </summary>
        public Color IncomingMessageAuthorTextColor
        {
            get { return (Color)GetValue(IncomingMessageAuthorTextColorProperty); }
            set { SetValue(IncomingMessageAuthorTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the author font family of incoming messages.
        /// </summary>
        public string IncomingMessageAuthorFontFamily
        {
            get { return (string)GetValue(IncomingMessageAuthorFontFamilyProperty); }
            set { SetValue(IncomingMessageAuthorFontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the author font size of incoming messages.
        /// </summary>
        public double IncomingMessageAuthorFontSize
        {
            get { return (double)GetValue(IncomingMessageAuthorFontSizeProperty); }
            set { SetValue(IncomingMessageAuthorFontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the author font attributes of incoming messages.
        /// </summary>
        public FontAttributes IncomingMessageAuthorFontAttributes
        {
            get { return (FontAttributes)GetValue(IncomingMessageAuthorFontAttributesProperty); }
            set { SetValue(IncomingMessageAuthorFontAttributesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the timestamp text color of incoming messages.
        /// </summary>
        public Color IncomingMessageTimestampTextColor
        {
            get { return (Color)GetValue(IncomingMessageTimestampTextColorProperty); }
            set { SetValue(IncomingMessageTimestampTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the stroke of incoming images.
        /// </summary>
        public Color IncomingImageStroke
        {
            get { return (Color)GetValue(IncomingImageStrokeProperty); }
            set { SetValue(IncomingImageStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the timestamp font family of incoming messages.
        /// </summary>
        public string IncomingMessageTimestampFontFamily
        {
            get { return (string)GetValue(IncomingMessageTimestampFontFamilyProperty); }
            set { SetValue(IncomingMessageTimestampFontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the timestamp font size of incoming messages.
        /// </summary>
        public double IncomingMessageTimestampFontSize
        {
            get { return (double)GetValue(IncomingMessageTimestampFontSizeProperty); }
            set { SetValue(IncomingMessageTimestampFontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the timestamp font attributes of incoming messages.
        /// </summary>
        public FontAttributes IncomingMessageTimestampFontAttributes
        {
            get { return (FontAttributes)GetValue(IncomingMessageTimestampFontAttributesProperty); }
            set { SetValue(IncomingMessageTimestampFontAttributesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the timestamp text color of outgoing messages.
        /// </summary>
        public Color OutgoingMessageTimestampTextColor
        {
            get { return (Color)GetValue(OutgoingMessageTimestampTextColorProperty); }
            set { SetValue(OutgoingMessageTimestampTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the stroke of outgoing images.
        /// </summary>
        public Color OutgoingImageStroke
        {
            get { return (Color)GetValue(OutgoingImageStrokeProperty); }
            set { SetValue(OutgoingImageStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the timestamp font family of outgoing messages.
        /// </summary>
        public string OutgoingMessageTimestampFontFamily
        {
            get { return (string)GetValue(OutgoingMessageTimestampFontFamilyProperty); }
            set { SetValue(OutgoingMessageTimestampFontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the timestamp font size of outgoing messages.
        /// </summary>
        public double OutgoingMessageTimestampFontSize
        {
            get { return (double)GetValue(OutgoingMessageTimestampFontSizeProperty); }
            set { SetValue(OutgoingMessageTimestampFontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the timestamp font attributes of outgoing messages.
        /// </summary>
        public FontAttributes OutgoingMessageTimestampFontAttributes
        {
            get { return (FontAttributes)GetValue(OutgoingMessageTimestampFontAttributesProperty); }
            set { SetValue(OutgoingMessageTimestampFontAttributesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the disabled send button.
        /// </summary>
        public Color DisabledSendButtonColor
        {
            // Setting this goes through the same send-icon repaint as SendButtonColor.
            get { return (Color)GetValue(DisabledSendButtonColorProperty); }
            set { SetValue(DisabledSendButtonColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color of suggestion list items.
        /// </summary>
        public Color SuggestionListItemTextColor
        {
            get { return (Color)GetValue(SuggestionListItemTextColorProperty); }
            set { SetValue(SuggestionListItemTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of suggestion list items.
        /// </summary>
        public Brush SuggestionListItemBackground
        {
            get { return (Brush)GetValue(SuggestionListItemBackgroundProperty); }
            set { SetValue(SuggestionListItemBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font family of suggestion list items.
        /// </summary>
        public string SuggestionListItemFontFamily
        {
            get { return (string)GetValue(SuggestionListItemFontFamilyProperty); }
            set { SetValue(SuggestionListItemFontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font size of suggestion list items.
        /// </summary>
        public double SuggestionListItemFontSize
        {
            get { return (double)GetValue(SuggestionListItemFontSizeProperty); }
            set { SetValue(SuggestionListItemFontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font attributes of suggestion list items.
        /// </summary>
        public FontAttributes SuggestionListItemFontAttributes
        {
            get { return (FontAttributes)GetValue(SuggestionListItemFontAttributesProperty); }
            set { SetValue(SuggestionListItemFontAttributesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the suggestion list.
        /// </summary>
        public Brush SuggestionListBackground
        {
            get { return (Brush)GetValue(SuggestionListBackgroundProperty); }
            set { SetValue(SuggestionListBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the icon color of the date picker.
        /// </summary>
        public Color DatePickerIconColor
        {
            get { return (Color)GetValue(DatePickerIconColorProperty); }
            set { SetValue(DatePickerIconColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the icon color of the time picker.
        /// </summary>
        public Color TimePickerIconColor
        {
            get { return (Color)GetValue(TimePickerIconColorProperty); }
            set { SetValue(TimePickerIconColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color of the date picker.
        /// </summary>
        public Color DatePickerTextColor
        {
            get { return (Color)GetValue(DatePickerTextColorProperty); }
            set { SetValue(DatePickerTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color of the time picker.
        /// </summary>
        public Color TimePickerTextColor
        {
            get { return (Color)GetValue(TimePickerTextColorProperty); }
            set { SetValue(TimePickerTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the stroke of the date picker.
        /// </summary>
        public Color DatePickerStroke
        {
            get { return (Color)GetValue(DatePickerStrokeProperty); }
            set { SetValue(DatePickerStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the stroke of the time picker.
        /// </summary>
        public Color TimePickerStroke
        {
            get { return (Color)GetValue(TimePickerStrokeProperty); }
            set { SetValue(TimePickerStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the date picker.
        /// </summary>
        public Brush DatePickerBackground
        {
            get { return (Brush)GetValue(DatePickerBackgroundProperty); }
            set { SetValue(DatePickerBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the time picker.
        /// </summary>
        public Brush TimePickerBackground
        {
            get { return (Brush)GetValue(TimePickerBackgroundProperty); }
            set { SetValue(TimePickerBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the placeholder text color of the editor.
        /// </summary>
        public Color EditorPlaceholderTextColor
        {
            get { return (Color)GetValue(EditorPlaceholderTextColorProperty); }
            set { SetValue(EditorPlaceholderTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the stroke of the editor.
        /// </summary>
        public Color EditorStroke
        {
            // Setting this repaints the editor border through the footer.
            get { return (Color)GetValue(EditorStrokeProperty); }
            set { SetValue(EditorStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the stroke of the focused editor.
        /// </summary>
        public Color FocusedEditorStroke
        {
            // This shares the editor border repaint with EditorStroke.
            get { return (Color)GetValue(FocusedEditorStrokeProperty); }
            set { SetValue(FocusedEditorStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the stroke of suggestion list items.
        /// </summary>
        public Color SuggestionListItemStroke
        {
            get { return (Color)GetValue(SuggestionListItemStrokeProperty); }
            set { SetValue(SuggestionListItemStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the message input view.
        /// </summary>
        public Brush MessageInputViewBackground
        {
            get { return (Brush)GetValue(MessageInputViewBackgroundProperty); }
            set { SetValue(MessageInputViewBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the stroke of the time break view.
        /// </summary>
        public Color TimeBreakViewStroke
        {
            get { return (Color)GetValue(TimeBreakViewStrokeProperty); }
            set { SetValue(TimeBreakViewStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the hyperlink color of incoming messages.
        /// </summary>
        public Color IncomingHyperlinkColor
        {
            get { return (Color)GetValue(IncomingHyperlinkColorProperty); }
            set { SetValue(IncomingHyperlinkColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the hyperlink color of outgoing messages.
        /// </summary>
        public Color OutgoingHyperlinkColor
        {
            get { return (Color)GetValue(OutgoingHyperlinkColorProperty); }
            set { SetValue(OutgoingHyperlinkColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color of the hyperlink description.
        /// </summary>
        public Color HyperlinkDescriptionTextColor
        {
            get { return (Color)GetValue(HyperlinkDescriptionTextColorProperty); }
            set { SetValue(HyperlinkDescriptionTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the hyperlink description.
        /// </summary>
        public Brush HyperlinkDescriptionBackground
        {
            get { return (Brush)GetValue(HyperlinkDescriptionBackgroundProperty); }
            set { SetValue(HyperlinkDescriptionBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color of the hyperlink meta title.
        /// </summary>
        public Color HyperlinkMetaTitleTextColor
        {
            get { return (Color)GetValue(HyperlinkMetaTitleTextColorProperty); }
            set { SetValue(HyperlinkMetaTitleTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the calendar.
        /// </summary>
        public Brush CalendarBackground
        {
            get { return (Brush)GetValue(CalendarBackgroundProperty); }
            set { SetValue(CalendarBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the stroke of the calendar.
        /// </summary>
        public Color CalendarStroke
        {
            get { return (Color)GetValue(CalendarStrokeProperty); }
            set { SetValue(CalendarStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color of card titles.
        /// </summary>
        public Color CardTitleTextColor
        {
            get { return (Color)GetValue(CardTitleTextColorProperty); }
            set { SetValue(CardTitleTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color of card subtitles.
        /// </summary>
        public Color CardSubtitleTextColor
        {
            get { return (Color)GetValue(CardSubtitleTextColorProperty); }
            set { SetValue(CardSubtitleTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color of card descriptions.
        /// </summary>
        public Color CardDescriptionTextColor
        {
            get { return (Color)GetValue(CardDescriptionTextColorProperty); }
            set { SetValue(CardDescriptionTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color of card buttons.
        /// </summary>
        public Color CardButtonTextColor
        {
            get { return (Color)GetValue(CardButtonTextColorProperty); }
            set { SetValue(CardButtonTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the stroke of cards.
        /// </summary>
        public Color CardStroke
        {
            get { return (Color)GetValue(CardStrokeProperty); }
            set { SetValue(CardStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the stroke of card buttons.
        /// </summary>
        public Color CardButtonStroke
        {
            get { return (Color)GetValue(CardButtonStrokeProperty); }
            set { SetValue(CardButtonStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of card buttons.
        /// </summary>
        public Brush CardButtonBackground
        {
            get { return (Brush)GetValue(CardButtonBackgroundProperty); }
            set { SetValue(CardButtonBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of cards.
        /// </summary>
        public Brush CardBackground
        {
            get { return (Brush)GetValue(CardBackgroundProperty); }
            set { SetValue(CardBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font family of card titles.
        /// </summary>
        public string CardTitleFontFamily
        {
            get { return (string)GetValue(CardTitleFontFamilyProperty); }
            set { SetValue(CardTitleFontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font family of card subtitles.
        /// </summary>
        public string CardSubtitleFontFamily
        {
            get { return (string)GetValue(CardSubtitleFontFamilyProperty); }
            set { SetValue(CardSubtitleFontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font family of card descriptions.
        /// </summary>
        public string CardDescriptionFontFamily
        {
            get { return (string)GetValue(CardDescriptionFontFamilyProperty); }
            set { SetValue(CardDescriptionFontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font family of card buttons.
        /// </summary>
        public string CardButtonFontFamily
        {
            get { return (string)GetValue(CardButtonFontFamilyProperty); }
            set { SetValue(CardButtonFontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font size of card titles.
        /// </summary>
        public double CardTitleFontSize
        {
            get { return (double)GetValue(CardTitleFontSizeProperty); }
            set { SetValue(CardTitleFontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font size of card subtitles.
        /// </summary>
        public double CardSubtitleFontSize
        {
            get { return (double)GetValue(CardSubtitleFontSizeProperty); }
            set { SetValue(CardSubtitleFontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font size of card descriptions.
        /// </summary>
        public double CardDescriptionFontSize
        {
            get { return (double)GetValue(CardDescriptionFontSizeProperty); }
            set { SetValue(CardDescriptionFontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font size of card buttons.
        /// </summary>
        public double CardButtonFontSize
        {
            get { return (double)GetValue(CardButtonFontSizeProperty); }
            set { SetValue(CardButtonFontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font attributes of card titles.
        /// </summary>
        public FontAttributes CardTitleFontAttributes
        {
            get { return (FontAttributes)GetValue(CardTitleFontAttributesProperty); }
            set { SetValue(CardTitleFontAttributesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font attributes of card subtitles.
        /// </summary>
        public FontAttributes CardSubtitleFontAttributes
        {
            get { return (FontAttributes)GetValue(CardSubtitleFontAttributesProperty); }
            set { SetValue(CardSubtitleFontAttributesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font attributes of card descriptions.
        /// </summary>
        public FontAttributes CardDescriptionFontAttributes
        {
            get { return (FontAttributes)GetValue(CardDescriptionFontAttributesProperty); }
            set { SetValue(CardDescriptionFontAttributesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font attributes of card buttons.
        /// </summary>
        public FontAttributes CardButtonFontAttributes
        {
            get { return (FontAttributes)GetValue(CardButtonFontAttributesProperty); }
            set { SetValue(CardButtonFontAttributesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the hovered attachment button.
        /// </summary>
        public Color HoveredAttachmentButtonColor
        {
            get { return (Color)GetValue(HoveredAttachmentButtonColorProperty); }
            set { SetValue(HoveredAttachmentButtonColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the attachment button.
        /// </summary>
        public Color AttachmentButtonColor
        {
            // This is the only attachment button value that repaints immediately.
            get { return (Color)GetValue(AttachmentButtonColorProperty); }
            set { SetValue(AttachmentButtonColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the attachment button.
        /// </summary>
        public Color AttachmentBackground
        {
            // This is a Color with a transparent default, unlike the Brush backgrounds used
            // elsewhere.
            get { return (Color)GetValue(AttachmentBackgroundProperty); }
            set { SetValue(AttachmentBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the hovered attachment button.
        /// </summary>
        public Color HoveredAttachmentBackground
        {
            get { return (Color)GetValue(HoveredAttachmentBackgroundProperty); }
            set { SetValue(HoveredAttachmentBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the pressed attachment button.
        /// </summary>
        public Color PressedAttachmentBackground
        {
            get { return (Color)GetValue(PressedAttachmentBackgroundProperty); }
            set { SetValue(PressedAttachmentBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color of the load more view.
        /// </summary>
        public Color LoadMoreTextColor
        {
            get { return (Color)GetValue(LoadMoreTextColorProperty); }
            set { SetValue(LoadMoreTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the stroke of the load more view.
        /// </summary>
        public Color LoadMoreStroke
        {
            get { return (Color)GetValue(LoadMoreStrokeProperty); }
            set { SetValue(LoadMoreStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the indicator color of the load more view.
        /// </summary>
        public Color LoadMoreIndicatorColor
        {
            get { return (Color)GetValue(LoadMoreIndicatorColorProperty); }
            set { SetValue(LoadMoreIndicatorColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the load more view.
        /// </summary>
        public Brush LoadMoreBackground
        {
            get { return (Brush)GetValue(LoadMoreBackgroundProperty); }
            set { SetValue(LoadMoreBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the author text color of outgoing messages.
        /// </summary>
        public Color OutgoingMessageAuthorTextColor
        {
            get { return (Color)GetValue(OutgoingMessageAuthorTextColorProperty); }
            set { SetValue(OutgoingMessageAuthorTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the author font family of outgoing messages.
        /// </summary>
        public string OutgoingMessageAuthorFontFamily
        {
            get { return (string)GetValue(OutgoingMessageAuthorFontFamilyProperty); }
            set { SetValue(OutgoingMessageAuthorFontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the author font size of outgoing messages.
        /// </summary>
        public double OutgoingMessageAuthorFontSize
        {
            get { return (double)GetValue(OutgoingMessageAuthorFontSizeProperty); }
            set { SetValue(OutgoingMessageAuthorFontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the author font attributes of outgoing messages.
        /// </summary>
        public FontAttributes OutgoingMessageAuthorFontAttributes
        {
            get { return (FontAttributes)GetValue(OutgoingMessageAuthorFontAttributesProperty); }
            set { SetValue(OutgoingMessageAuthorFontAttributesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the icon color of date and time input messages.
        /// </summary>
        public Color DateTimeInputMessageIconColor
        {
            get { return (Color)GetValue(DateTimeInputMessageIconColorProperty); }
            set { SetValue(DateTimeInputMessageIconColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the icon background of date and time input messages.
        /// </summary>
        public Brush DateTimeInputMessageIconBackground
        {
            get { return (Brush)GetValue(DateTimeInputMessageIconBackgroundProperty); }
            set { SetValue(DateTimeInputMessageIconBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the icon color of failed messages.
        /// </summary>
        public Color MessageFailedIconColor
        {
            get { return (Color)GetValue(MessageFailedIconColorProperty); }
            set { SetValue(MessageFailedIconColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the icon color of sent messages.
        /// </summary>
        public Color MessageSentIconColor
        {
            get { return (Color)GetValue(MessageSentIconColorProperty); }
            set { SetValue(MessageSentIconColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the icon color of delivered messages.
        /// </summary>
        public Color MessageDeliveredIconColor
        {
            get { return (Color)GetValue(MessageDeliveredIconColorProperty); }
            set { SetValue(MessageDeliveredIconColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the icon color of read messages.
        /// </summary>
        public Color MessageReadIconColor
        {
            get { return (Color)GetValue(MessageReadIconColorProperty); }
            set { SetValue(MessageReadIconColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the avatar initials color of incoming messages.
        /// </summary>
        public Color IncomingMessageAvatarInitialsColor
        {
            get { return (Color)GetValue(IncomingMessageAvatarInitialsColorProperty); }
            set { SetValue(IncomingMessageAvatarInitialsColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the avatar initials color of outgoing messages.
        /// </summary>
        public Color OutgoingMessageAvatarInitialsColor
        {
            get { return (Color)GetValue(OutgoingMessageAvatarInitialsColorProperty); }
            set { SetValue(OutgoingMessageAvatarInitialsColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the avatar background of incoming messages.
        /// </summary>
        public Brush IncomingMessageAvatarBackground
        {
            get { return (Brush)GetValue(IncomingMessageAvatarBackgroundProperty); }
            set { SetValue(IncomingMessageAvatarBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the avatar background of outgoing messages.
        /// </summary>
        public Brush OutgoingMessageAvatarBackground
        {
            get { return (Brush)GetValue(OutgoingMessageAvatarBackgroundProperty); }
            set { SetValue(OutgoingMessageAvatarBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the editor in the liquid glass appearance.
        /// </summary>
        public Brush LiquidGlassEditorBackground
        {
            // No repaint is triggered when this value changes.
            get { return (Brush)GetValue(LiquidGlassEditorBackgroundProperty); }
            set { SetValue(LiquidGlassEditorBackgroundProperty, value); }
        }

        #endregion

#region Method

/// <summary>
/// Initializes a new instance of the <see cref="ChatStyle"/> class and applies the current chat theme resources.
/// </summary>
public ChatStyle(SfChat sfChat)
{
    // This is the only assignment of the control reference. Every callback below reads it and does
    // nothing when it is null.
    chat = sfChat;
            // The control is stored before theme resources are registered, so any property-changed
            // callback that runs while the theme is applied can already reach the control.
            this.InitializeThemeResources("SfChatTheme");
}


/// <summary>
/// Occurs when the common theme changes, applying appropriate styles.
/// </summary>
/// <param name="oldTheme">The previous theme name.</param>
/// <param name="newTheme">The new theme name.</param>
        void IThemeElement.OnCommonThemeChanged(string oldTheme, string newTheme)
{
            // The old and new theme names are ignored. Any common-theme switch rebinds every
            // property to its resource key, and the new dictionary then supplies the values.
            SetStyle();
}

        /// <summary>
        /// Occurs when a control's theme changes to apply updated style settings.
        /// </summary>
        /// <param name="oldTheme">The previous theme name.</param>
        /// <param name="newTheme">The new theme name.</param>
        void IThemeElement.OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // This does the same full rebind as the common-theme handler. A theme switch at
            // control level and one at common level therefore leave the style in the same state.
            SetStyle();
        }
        
/// <summary>
/// This repaints the scroll-to-bottom button when its background brush changes. The repaint is
/// skipped while the control or its ScrollToBottomView does not exist yet, which can happen during
/// construction. The new value stays stored either way.
/// </summary>
private static void OnScrollToBottomButtonBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var chatStyle = bindable as ChatStyle;
        // Both the control and its ScrollToBottomView must exist before the button can be
        // repainted.
        if(chatStyle?.chat != null && chatStyle?.chat.ScrollToBottomView != null)
            {
            chatStyle.chat.SetScrollToBottomButtonBackground(false, false);
        }
    }
        
        /// <summary>
        /// This repaints the send button background after the enabled brush changes. The disabled
        /// background below uses the same call, so both states always go through one repaint path.
        /// </summary>
        private static void OnSendButtonBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var chatStyle = bindable as ChatStyle;
            // The footer may not be created yet when the theme is first applied. In that case the
            // value is kept and no repaint happens.
            if(chatStyle?.chat != null && chatStyle?.chat.FooterView != null)
    {
                chatStyle.chat.FooterView.SetSendButtonBackground(false, false);
    }
        }

        
        /// <summary>
        /// DisabledSendButtonBackground is a Color, while SendButtonBackground is a Brush. Both
        /// still end in the same footer repaint.
        /// </summary>
        private static void OnDisabledSendButtonBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var chatStyle = bindable as ChatStyle;
            if (chatStyle?.chat != null && chatStyle.chat.FooterView != null)
            {
                chatStyle.chat.FooterView.SetSendButtonBackground(false, false);
            }
        }


        /// <summary>
        /// This updates the send icon color for the enabled state. The disabled color below calls
        /// the same method, so the footer picks the color that matches the current state.
        /// </summary>
        private static void OnSendButtonColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var chatStyle = bindable as ChatStyle;
        if(chatStyle?.chat != null && chatStyle?.chat.FooterView != null)
            {
            chatStyle.chat.FooterView.SetSendButtonColor();
        }
    }
    
        /// <summary>
        /// This uses the same guard and the same footer call as the enabled send button color.
        /// </summary>
        private static void OnDisabledSendButtonColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var chatStyle = bindable as ChatStyle;
            if (chatStyle?.chat != null && chatStyle.chat.FooterView != null)
            {
                chatStyle.chat.FooterView.SetSendButtonColor();
            }
        }

        /// <summary>
        /// This repaints the attachment icon in its normal look. The hovered color of the icon has
        /// no callback of its own.
        /// </summary>
        private static void OnAttachmentButtonColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var chatStyle = (bindable as ChatStyle);
            if (chatStyle?.chat != null && chatStyle?.chat.FooterView != null)
            {
                chatStyle.chat.FooterView.SetAttachmentIconColor(false, false);
            }
        }
        /// <summary>
        /// A change to the unfocused editor stroke repaints the editor border, whether or not the
        /// editor has focus.
        /// </summary>
        private static void OnEditorStrokeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var chatStyle = (bindable as ChatStyle);
            if (chatStyle?.chat != null && chatStyle?.chat.FooterView != null)
            {
                chatStyle.chat.FooterView.SetEditorStroke();
            }
        }
/// <summary>
/// A change to the focused stroke uses the same repaint as the unfocused one. The footer method
/// decides which of the two colors applies.
/// </summary>
private static void OnFocusedEditorStrokeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var chatStyle = (bindable as ChatStyle);
            // When the footer is missing, the stroke change is only stored.
            if (chatStyle?.chat != null && chatStyle?.chat.FooterView != null)
            {
                chatStyle.chat.FooterView.SetEditorStroke();
            }
        }

        /// <summary>
        /// Binds each style property to its theme resource.
        /// </summary>
        private void SetStyle()
        {
            // Each key must match an entry in the chat theme dictionary. If no entry exists for a
            // key, the property keeps the default from its BindableProperty declaration. This
            // method is called again on every theme change.
            SetDynamicResource(ChatBackgroundProperty, "SfChatBackground");
            SetDynamicResource(IncomingMessageBackgroundProperty, "SfChatIncomingMessageBackground");
            SetDynamicResource(IncomingMessageTextColorProperty, "SfChatIncomingMessageTextColor");
            SetDynamicResource(IncomingMessageFontFamilyProperty, "SfChatIncomingMessageFontFamily");
            SetDynamicResource(IncomingMessageFontSizeProperty, "SfChatIncomingMessageFontSize");
            SetDynamicResource(IncomingMessageFontAttributesProperty, "SfChatIncomingMessageFontAttributes");
            SetDynamicResource(IncomingMessageAuthorTextColorProperty, "SfChatIncomingMessageAuthorTextColor");
            SetDynamicResource(IncomingMessageAuthorFontFamilyProperty, "SfChatIncomingMessageAuthorFontFamily");
            SetDynamicResource(IncomingMessageAuthorFontSizeProperty, "SfChatIncomingMessageAuthorFontSize");
            SetDynamicResource(IncomingMessageAuthorFontAttributesProperty, "SfChatIncomingMessageAuthorFontAttributes");
            SetDynamicResource(IncomingMessageTimestampTextColorProperty, "SfChatIncomingMessageTimestampTextColor");
            SetDynamicResource(IncomingMessageTimestampFontFamilyProperty, "SfChatIncomingMessageTimestampFontFamily");
            SetDynamicResource(IncomingMessageTimestampFontSizeProperty, "SfChatIncomingMessageTimestampFontSize");
            SetDynamicResource(IncomingMessageTimestampFontAttributesProperty, "SfChatIncomingMessageTimestampFontAttributes");
            SetDynamicResource(IncomingMessageAvatarInitialsColorProperty, "SfChatIncomingMessageAvatarInitialsColor");
            SetDynamicResource(IncomingMessageAvatarBackgroundProperty, "SfChatIncomingMessageAvatarBackground");
            SetDynamicResource(OutgoingMessageBackgroundProperty, "SfChatOutgoingMessageBackground");
            SetDynamicResource(OutgoingMessageTextColorProperty, "SfChatOutgoingMessageTextColor");
            SetDynamicResource(OutgoingMessageFontFamilyProperty, "SfChatOutgoingMessageFontFamily");
            SetDynamicResource(OutgoingMessageFontSizeProperty, "SfChatOutgoingMessageFontSize");
            SetDynamicResource(OutgoingMessageFontAttributesProperty, "SfChatOutgoingMessageFontAttributes");
            SetDynamicResource(OutgoingMessageAuthorTextColorProperty, "SfChatOutgoingMessageAuthorTextColor");
            SetDynamicResource(OutgoingMessageAuthorFontFamilyProperty, "SfChatOutgoingMessageAuthorFontFamily");
            SetDynamicResource(OutgoingMessageAuthorFontSizeProperty, "SfChatOutgoingMessageAuthorFontSize");
            SetDynamicResource(OutgoingMessageAuthorFontAttributesProperty, "SfChatOutgoingMessageAuthorFontAttributes");
            SetDynamicResource(OutgoingMessageTimestampTextColorProperty, "SfChatOutgoingMessageTimestampTextColor");
            SetDynamicResource(OutgoingMessageTimestampFontFamilyProperty, "SfChatOutgoingMessageTimestampFontFamily");
            SetDynamicResource(OutgoingMessageTimestampFontSizeProperty, "SfChatOutgoingMessageTimestampFontSize");
            SetDynamicResource(OutgoingMessageTimestampFontAttributesProperty, "SfChatOutgoingMessageTimestampFontAttributes");
            SetDynamicResource(OutgoingMessageAvatarInitialsColorProperty, "SfChatOutgoingMessageAvatarInitialsColor");
            SetDynamicResource(OutgoingMessageAvatarBackgroundProperty, "SfChatOutgoingMessageAvatarBackground");
            SetDynamicResource(DatePickerIconColorProperty, "SfChatDatePickerIconColor");
            SetDynamicResource(DatePickerTextColorProperty, "SfChatDatePickerTextColor");
            SetDynamicResource(DatePickerStrokeProperty, "SfChatDatePickerStroke");
            SetDynamicResource(DatePickerBackgroundProperty, "SfChatDatePickerBackground");
            SetDynamicResource(TimePickerIconColorProperty, "SfChatTimePickerIconColor");
            SetDynamicResource(TimePickerTextColorProperty, "SfChatTimePickerTextColor");
            SetDynamicResource(TimePickerStrokeProperty, "SfChatTimePickerStroke");
            SetDynamicResource(TimePickerBackgroundProperty, "SfChatTimePickerBackground");
            SetDynamicResource(IncomingHyperlinkColorProperty, "SfChatIncomingHyperlinkColor");
            SetDynamicResource(HyperlinkMetaTitleTextColorProperty, "SfChatHyperlinkMetaTitleTextColor");
            SetDynamicResource(HyperlinkDescriptionTextColorProperty, "SfChatHyperlinkDescriptionTextColor");
            SetDynamicResource(HyperlinkDescriptionBackgroundProperty, "SfChatHyperlinkDescriptionBackground");
            SetDynamicResource(OutgoingHyperlinkColorProperty, "SfChatOutgoingHyperlinkColor");
            SetDynamicResource(IncomingImageStrokeProperty, "SfChatIncomingImageStroke");
            SetDynamicResource(OutgoingImageStrokeProperty, "SfChatOutgoingImageStroke");
            SetDynamicResource(CalendarBackgroundProperty, "SfChatCalendarBackground");
            SetDynamicResource(CalendarStrokeProperty, "SfChatCalendarStroke");
            SetDynamicResource(CardBackgroundProperty, "SfChatCardBackground");
            SetDynamicResource(CardStrokeProperty, "SfChatCardStroke");
            SetDynamicResource(CardTitleTextColorProperty, "SfChatCardTitleTextColor");
            SetDynamicResource(CardTitleFontFamilyProperty, "SfChatCardTitleFontFamily");
            SetDynamicResource(CardTitleFontSizeProperty, "SfChatCardTitleFontSize");
            SetDynamicResource(CardTitleFontAttributesProperty, "SfChatCardTitleFontAttributes");
            SetDynamicResource(CardSubtitleTextColorProperty, "SfChatCardSubtitleTextColor");
            SetDynamicResource(CardSubtitleFontFamilyProperty, "SfChatCardSubtitleFontFamily");
            SetDynamicResource(CardSubtitleFontSizeProperty, "SfChatCardSubtitleFontSize");
            SetDynamicResource(CardSubtitleFontAttributesProperty, "SfChatCardSubtitleFontAttributes");
            SetDynamicResource(CardDescriptionTextColorProperty, "SfChatCardDescriptionTextColor");
            SetDynamicResource(CardDescriptionFontFamilyProperty, "SfChatCardDescriptionFontFamily");
            SetDynamicResource(CardDescriptionFontSizeProperty, "SfChatCardDescriptionFontSize");
            SetDynamicResource(CardDescriptionFontAttributesProperty, "SfChatCardDescriptionFontAttributes");
            SetDynamicResource(CardButtonBackgroundProperty, "SfChatCardButtonBackground");
            SetDynamicResource(CardButtonStrokeProperty, "SfChatCardButtonStroke");
            SetDynamicResource(CardButtonTextColorProperty, "SfChatCardButtonTextColor");
            SetDynamicResource(CardButtonFontFamilyProperty, "SfChatCardButtonFontFamily");
            SetDynamicResource(CardButtonFontSizeProperty, "SfChatCardButtonFontSize");
            SetDynamicResource(CardButtonFontAttributesProperty, "SfChatCardButtonFontAttributes");
            SetDynamicResource(MessageInputViewBackgroundProperty, "SfChatMessageInputViewBackground");
            SetDynamicResource(EditorPlaceholderTextColorProperty, "SfChatEditorPlaceholderTextColor");
            SetDynamicResource(EditorTextColorProperty, "SfChatEditorTextColor");
            SetDynamicResource(EditorBackgroundProperty, "SfChatEditorBackground");
            // The focused and unfocused editor strokes both go through the same footer repaint.
            // Swapping these two lines does not change the result in the shown code. It does mean
            // a theme switch repaints the editor border twice.
            SetDynamicResource(FocusedEditorStrokeProperty, "SfChatFocusedEditorStroke");
            SetDynamicResource(EditorStrokeProperty, "SfChatEditorStroke");
            SetDynamicResource(EditorFontFamilyProperty, "SfChatEditorFontFamily");
            SetDynamicResource(EditorFontSizeProperty, "SfChatEditorFontSize");
            SetDynamicResource(EditorFontAttributesProperty, "SfChatEditorFontAttributes");
            // The key drops the "LiquidGlass" prefix and uses "SfChatGlassEditorBackground".
            // Renaming the property without keeping this key unlinks it from the theme.
            SetDynamicResource(LiquidGlassEditorBackgroundProperty, "SfChatGlassEditorBackground");
            // The send button color and its disabled color both trigger the same footer call.
            // During a theme switch that call can run once for each of them.
            SetDynamicResource(SendButtonColorProperty, "SfChatSendButtonColor");
            // The key order is "SendButtonDisabledColor", not the property's
            // "DisabledSendButtonColor". The theme dictionary must use this exact spelling.
            SetDynamicResource(DisabledSendButtonColorProperty, "SfChatSendButtonDisabledColor");
            // The enabled and disabled send button backgrounds both lead to the same footer
            // repaint. Whichever state the button is in gets redrawn after either value changes.
            SetDynamicResource(SendButtonBackgroundProperty, "SfChatSendButtonBackground");
            SetDynamicResource(DisabledSendButtonBackgroundProperty, "SfChatDisabledSendButtonBackground");
            SetDynamicResource(HoveredSendButtonBackgroundProperty, "SfChatHoveredSendButtonBackground");
            SetDynamicResource(PressedSendButtonBackgroundProperty, "SfChatPressedSendButtonBackground");
            // Only the attachment button color has a change callback. Hovered, pressed and
            // background values for the attachment button are stored without an immediate repaint.
            SetDynamicResource(AttachmentButtonColorProperty, "SfChatAttachmentButtonColor");
            SetDynamicResource(HoveredAttachmentButtonColorProperty, "SfChatHoveredAttachmentButtonColor");
            SetDynamicResource(AttachmentBackgroundProperty, "SfChatAttachmentBackground");
            SetDynamicResource(HoveredAttachmentBackgroundProperty, "SfChatHoveredAttachmentBackground");
            SetDynamicResource(PressedAttachmentBackgroundProperty, "SfChatPressedAttachmentBackground");
            SetDynamicResource(TimeBreakViewTextColorProperty, "SfChatTimeBreakViewTextColor");
            SetDynamicResource(TimeBreakViewBackgroundProperty, "SfChatTimeBreakViewBackground");
            SetDynamicResource(TimeBreakViewStrokeProperty, "SfChatTimeBreakViewStroke");
            SetDynamicResource(TimeBreakViewFontFamilyProperty, "SfChatTimeBreakViewFontFamily");
            SetDynamicResource(TimeBreakViewFontSizeProperty, "SfChatTimeBreakViewFontSize");
            SetDynamicResource(TimeBreakViewFontAttributesProperty, "SfChatTimeBreakViewFontAttributes");
            SetDynamicResource(TypingIndicatorTextColorProperty, "SfChatTypingIndicatorTextColor");
            SetDynamicResource(TypingIndicatorBackgroundProperty, "SfChatTypingIndicatorBackground");
            SetDynamicResource(TypingIndicatorFontFamilyProperty, "SfChatTypingIndicatorFontFamily");
            SetDynamicResource(TypingIndicatorFontSizeProperty, "SfChatTypingIndicatorFontSize");
            SetDynamicResource(TypingIndicatorFontAttributesProperty, "SfChatTypingIndicatorFontAttributes");
            SetDynamicResource(SuggestionListItemTextColorProperty, "SfChatSuggestionListItemTextColor");
            SetDynamicResource(SuggestionListItemBackgroundProperty, "SfChatSuggestionListItemBackground");
            SetDynamicResource(SuggestionListItemStrokeProperty, "SfChatSuggestionListItemStroke");
            SetDynamicResource(SuggestionListItemFontFamilyProperty, "SfChatSuggestionListItemFontFamily");
            SetDynamicResource(SuggestionListItemFontSizeProperty, "SfChatSuggestionListItemFontSize");
            SetDynamicResource(SuggestionListItemFontAttributesProperty, "SfChatSuggestionListItemFontAttributes");
            SetDynamicResource(SuggestionListBackgroundProperty, "SfChatSuggestionListBackground");
            SetDynamicResource(LoadMoreIndicatorColorProperty, "SfChatLoadMoreIndicatorColor");
            SetDynamicResource(LoadMoreTextColorProperty, "SfChatLoadMoreTextColor");
            SetDynamicResource(LoadMoreBackgroundProperty, "SfChatLoadMoreBackground");
            SetDynamicResource(LoadMoreStrokeProperty, "SfChatLoadMoreStroke");
            SetDynamicResource(DateTimeInputMessageIconColorProperty, "SfChatDateTimeInputMessageIconColor");
            SetDynamicResource(DateTimeInputMessageIconBackgroundProperty, "SfChatDateTimeInputMessageIconBackground");
            // The delivery-state keys use the "DeliveryState" prefix instead of the property
            // names' "Message" prefix, for example "SfChatDeliveryStateFailedIconColor" for
            // MessageFailedIconColor.
            SetDynamicResource(MessageFailedIconColorProperty, "SfChatDeliveryStateFailedIconColor");
            SetDynamicResource(MessageSentIconColorProperty, "SfChatDeliveryStateSentIconColor");
            SetDynamicResource(MessageDeliveredIconColorProperty, "SfChatDeliveryStateDeliveredIconColor");
            SetDynamicResource(MessageReadIconColorProperty, "SfChatDeliveryStateReadIconColor");
            SetDynamicResource(ScrollToBottomButtonIconColorProperty, "SfChatScrollToBottomButtonIconColor");
            // Only this scroll-to-bottom value has a change callback. Its icon, hovered and
            // pressed colors are stored without repainting the button.
            SetDynamicResource(ScrollToBottomButtonBackgroundProperty, "SfChatScrollToBottomButtonBackground");
            SetDynamicResource(HoveredScrollToBottomButtonBackgroundProperty, "SfChatHoveredScrollToBottomButtonBackground");
            SetDynamicResource(PressedScrollToBottomButtonBackgroundProperty, "SfChatPressedScrollToBottomButtonBackground");
        }
        #endregion
    }
}
