/*
 * Two small views built in code, each keeping the SfChat that owns it. One turns a tap into a
 * scroll to the last item. The other shows the typing indicator's author names and text. The
 * typing view binds its text to the chat's TypingIndicator and all its fonts, colours and
 * background to ChatStyle, so changes there reach it through bindings. Its visibility is pushed in
 * instead: once from ShowTypingIndicator at construction, then through
 * ChangeTypingIndicatorViewVisibility.
 */
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Holds the scroll-to-bottom button; tapping it brings the last message into view.
    /// </summary>
    internal class ScrollToBottomView : ContentView
    {
        private readonly SfChat chat;

        public ScrollToBottomView(SfChat chat)
        {
            this.chat = chat;
            // The command takes no parameter and calls back into the chat given to the
            // constructor.
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => this.chat.ScrollToLastIndex()) });
        }
    }

    /// <summary>
    /// Shows who is typing (the typing indicator's authors and text) below the last message.
    /// </summary>
    internal class TypingIndicatorView : ContentView
    {
        private readonly SfChat chat;

        public TypingIndicatorView(SfChat chat)
        {
            this.chat = chat;
            var authors = new SfLabel();
            // The path is the whole TypingIndicator, and the converter turns that object into one
            // string. For example, authors named A and B give "A, B".
            authors.SetBinding(Label.TextProperty, BindingHelper.CreateBinding(nameof(SfChat.TypingIndicator), static (SfChat c) => c.TypingIndicator, source: chat, converter: new AuthorNamesConverter()));
            var text = new SfLabel { Margin = new Thickness(8, 0, 0, 0) };
            // Shows nothing while the chat has no typing indicator, because the path yields null.
            text.SetBinding(Label.TextProperty, BindingHelper.CreateBinding(nameof(SfChat.TypingIndicator), static (SfChat c) => c.TypingIndicator?.Text, source: chat));
            // Both labels get the same four style bindings, so names and text always share one
            // font and colour.
            foreach (var label in new[] { authors, text })
            {
                label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(ChatStyle.TypingIndicatorTextColor), static (ChatStyle s) => s.TypingIndicatorTextColor, source: chat.ChatStyle));
                label.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding(nameof(ChatStyle.TypingIndicatorFontSize), static (ChatStyle s) => s.TypingIndicatorFontSize, source: chat.ChatStyle));
                label.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding(nameof(ChatStyle.TypingIndicatorFontFamily), static (ChatStyle s) => s.TypingIndicatorFontFamily, source: chat.ChatStyle));
                label.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding(nameof(ChatStyle.TypingIndicatorFontAttributes), static (ChatStyle s) => s.TypingIndicatorFontAttributes, source: chat.ChatStyle));
            }

            // The text label's left margin of 8 keeps it apart from the names.
            Content = new HorizontalStackLayout { Padding = new Thickness(16, 4), Children = { authors, text } };
            SetBinding(BackgroundProperty, BindingHelper.CreateBinding(nameof(ChatStyle.TypingIndicatorBackground), static (ChatStyle s) => s.TypingIndicatorBackground, source: chat.ChatStyle));
            // Copied once, not bound. Later changes must come through
            // ChangeTypingIndicatorViewVisibility.
            IsVisible = chat.ShowTypingIndicator;
        }

        /// <summary>
        /// Shows or hides the indicator.
        /// </summary>
        internal void ChangeTypingIndicatorViewVisibility(bool isVisible)
        {
            IsVisible = isVisible;
        }

        /// <summary>
        /// Writes the names of the indicator's authors, joined by commas.
        /// </summary>
        private sealed class AuthorNamesConverter : IValueConverter
        {
            public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
            {
                // A missing indicator or a null Authors list gives an empty string. An author with
                // a null Name adds an empty entry between commas.
                return value is ChatTypingIndicator indicator && indicator.Authors != null ? string.Join(", ", indicator.Authors.Select(a => a.Name)) : string.Empty;
            }

            /// <summary>
            /// The conversion is one way only, so these bindings must not be two-way.
            /// </summary>
            public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
        }
    }
}
