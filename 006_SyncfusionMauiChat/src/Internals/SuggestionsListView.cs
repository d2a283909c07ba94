/*
 * Shows suggestions as a horizontal row of rounded, tappable chips. DefineTemplateAndSetStyle must
 * run first. It stores the chat and binds the items, either to the chat's own suggestions
 * (Default) or to Suggestions.Items of this view's binding context (Inline). It also builds the
 * chip template, with bindings to the chat's style. A tapped chip hands its item to the chat, and
 * the chat's answer decides whether the suggestions are hidden.
 */
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat.Internals
{
    /// <summary>
    /// Lists suggestion items as tappable chips: the bound message's suggestions (Inline) or the chat's own (Default).
    /// Tapping one sends its text through the chat.
    /// </summary>
    internal class SuggestionsListView : ScrollView
    {
        private readonly StackLayout itemsLayout = new() { Spacing = 8 };
        /// <summary>
        /// Null until DefineTemplateAndSetStyle runs with a chat; while it is null, taps do
        /// nothing.
        /// </summary>
        private SfChat? chat;

        public SuggestionsListView()
        {
            Orientation = ScrollOrientation.Horizontal;
            Content = itemsLayout;
        }

        /// <summary>
        /// Gets or sets where the listed suggestions come from.
        /// </summary>
        internal SuggestionType SuggestionType { get; set; } = SuggestionType.Inline;

        /// <summary>
        /// Binds the items and builds their template with the chat's style.
        /// </summary>
        internal void DefineTemplateAndSetStyle(SfChat? chat)
        {
            this.chat = chat;
            if (chat == null)
                return;

            // Default takes the chat itself as the binding source, so the list follows the chat
            // whatever this view's binding context is. Inline resolves the path against the
            // binding context, such as the message the list belongs to.
            if (SuggestionType == SuggestionType.Default)
                itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, BindingHelper.CreateBinding(nameof(SfChat.Suggestions), static (SfChat c) => c.Suggestions?.Items, source: chat));
            else
                itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Suggestions.Items"));

            SetBinding(BackgroundProperty, BindingHelper.CreateBinding(nameof(ChatStyle.SuggestionListBackground), static (ChatStyle s) => s.SuggestionListBackground, source: chat.ChatStyle));
            // BindableLayout gives each chip its item as binding context, so Text binds to
            // ISuggestion.Text. The styling binds to the chat's ChatStyle as it is when the
            // template is built.
            BindableLayout.SetItemTemplate(itemsLayout, new DataTemplate(() =>
            {
                var label = new SfLabel { Padding = new Thickness(12, 6), VerticalTextAlignment = TextAlignment.Center };
                label.SetBinding(Label.TextProperty, new Binding(nameof(ISuggestion.Text)));
                label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(ChatStyle.SuggestionListItemTextColor), static (ChatStyle s) => s.SuggestionListItemTextColor, source: chat.ChatStyle));
                label.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding(nameof(ChatStyle.SuggestionListItemFontSize), static (ChatStyle s) => s.SuggestionListItemFontSize, source: chat.ChatStyle));
                label.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding(nameof(ChatStyle.SuggestionListItemFontFamily), static (ChatStyle s) => s.SuggestionListItemFontFamily, source: chat.ChatStyle));
                label.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding(nameof(ChatStyle.SuggestionListItemFontAttributes), static (ChatStyle s) => s.SuggestionListItemFontAttributes, source: chat.ChatStyle));
                var border = new SfBorder { StrokeThickness = 1, StrokeShape = new RoundRectangle { CornerRadius = 16 }, Content = label };
                border.SetBinding(BackgroundProperty, BindingHelper.CreateBinding(nameof(ChatStyle.SuggestionListItemBackground), static (ChatStyle s) => s.SuggestionListItemBackground, source: chat.ChatStyle));
                border.SetBinding(Border.StrokeProperty, BindingHelper.CreateBinding(nameof(ChatStyle.SuggestionListItemStroke), static (ChatStyle s) => s.SuggestionListItemStroke, source: chat.ChatStyle));
                // Reads the border's binding context when the tap happens, so the item sent is the
                // one the chip shows at that moment.
                border.Tapped += (s, e) => OnItemTapped(border.BindingContext);
                return border;
            }));
        }

        /// <summary>
        /// Sends the tapped suggestion and hides the list when the chat says so.
        /// </summary>
        private void OnItemTapped(object? item)
        {
            if (chat == null || item == null)
                return;

            // The message is passed only when this view's binding context is a MessageBase, and
            // null otherwise. The returned value says whether to hide the suggestions.
            bool hide = chat.RaiseSuggestionItemSelected(SuggestionType, item, BindingContext as MessageBase);
            // Inline hides the parent view that holds this list. Default asks the chat's footer to
            // hide its strip, which in MessageInputView sets the suggestion list invisible.
            if (hide && SuggestionType == SuggestionType.Inline && Parent is View container)
                container.IsVisible = false;
            else if (hide && SuggestionType == SuggestionType.Default)
                chat.FooterView?.ChangeSuggestionListVisibility(false);
        }
    }
}
