/*
 * Builds the chat's footer and keeps its look in step with the chat. The constructor lays out the
 * suggestion strip above a three-column input row and ends by calling SetStyle. SetStyle binds the
 * editor and the view background to the chat's ChatStyle, then sets the stroke, colours and
 * backgrounds that depend on state. OnEditorTextChanged works out again whether the send button is
 * enabled and then repaints it, so the colour and background methods read the freshly set state.
 * The attachment button, the input row and the suggestion strip are each shown or hidden on their
 * own.
 */
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat.Internals
{
    /// <summary>
    /// The chat's default input view: the chat's suggestions above a row with the attachment button, the editor and the
    /// send button. The send button is enabled only while the editor holds text that is not blank.
    /// </summary>
    internal class MessageInputView : ChatFooterView
    {
        #region Fields

        /// <summary>
        /// Glyph of the send icon in the MauiMaterialAssets icon font.
        /// </summary>
        private const string SendIcon = "\uE7A1", AttachmentIcon = "\uE7A0";

        /// <summary>
        /// Held so SetMessageInputViewVisibility can hide the input row while the suggestion strip
        /// above it stays as it is.
        /// </summary>
        private readonly SfGrid inputRow;
        private readonly SfBorder editorBorder;
        private readonly AttachmentIconView attachmentView;
        /// <summary>
        /// Kept apart from SendMessageView so SetSendButtonColor can recolour the glyph without
        /// touching the button's background.
        /// </summary>
        private readonly SfLabel sendIcon;
        private readonly SuggestionsListView suggestionsView;

        #endregion

        #region Constructor

        public MessageInputView(SfChat chat) : base(chat)
        {
            TypingArea = new ChatEditorView { Placeholder = SfChatResources.GetLocalizedString("Type a message..."), VerticalOptions = LayoutOptions.Center };
            editorBorder = new SfBorder { StrokeThickness = 1, StrokeShape = new RoundRectangle { CornerRadius = 20 }, Padding = new Thickness(12, 0), Content = TypingArea };
            attachmentView = new AttachmentIconView { WidthRequest = 40, HeightRequest = 40, IsVisible = chat.ShowAttachmentButton, VerticalOptions = LayoutOptions.End };
            attachmentView.Content = new SfLabel { Text = AttachmentIcon, FontFamily = "MauiMaterialAssets", FontSize = 20, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            sendIcon = new SfLabel { Text = SendIcon, FontFamily = "MauiMaterialAssets", FontSize = 20, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            SendMessageView = new SendMessageView { WidthRequest = 40, HeightRequest = 40, IsEnabled = false, VerticalOptions = LayoutOptions.End, Content = sendIcon };
            // Starts visible only when the chat has suggestion items. When Suggestions is null,
            // the lifted comparison null > 0 is false, so the strip starts hidden. SuggestionType
            // must be Default before SetStyle runs, because DefineTemplateAndSetStyle chooses its
            // binding from it.
            suggestionsView = new SuggestionsListView { SuggestionType = SuggestionType.Default, IsVisible = chat.Suggestions?.Items.Count > 0, Padding = new Thickness(16, 8) };

            // Auto, Star, Auto: the attachment and send buttons take their 40-unit width and the
            // editor border fills whatever width is left.
            inputRow = new SfGrid { ColumnSpacing = 8, Padding = new Thickness(16, 8), ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) } };
            inputRow.Add(attachmentView, 0);
            inputRow.Add(editorBorder, 1);
            inputRow.Add(SendMessageView, 2);
            var root = new SfGrid { RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) } };
            root.Add(suggestionsView, 0, 0);
            root.Add(inputRow, 0, 1);
            Content = root;
            // Runs last because SetStyle reads every field assigned above.
            SetStyle();
        }

        #endregion

        #region Overrides

        internal override void SetStyle()
        {
            TypingArea!.SetProperty(Chat);
            attachmentView.SetProperties(Chat);
            SendMessageView!.SetProperties(Chat);
            suggestionsView.DefineTemplateAndSetStyle(Chat);
            var style = Chat.ChatStyle;
            // These bindings use the ChatStyle instance read above as their source. They follow
            // changes to that object's properties, but not its replacement by a new ChatStyle,
            // which needs SetStyle to run again.
            SetBinding(BackgroundProperty, BindingHelper.CreateBinding(nameof(ChatStyle.MessageInputViewBackground), static (ChatStyle s) => s.MessageInputViewBackground, source: style));
            TypingArea.SetBinding(Editor.TextColorProperty, BindingHelper.CreateBinding(nameof(ChatStyle.EditorTextColor), static (ChatStyle s) => s.EditorTextColor, source: style));
            TypingArea.SetBinding(Editor.PlaceholderColorProperty, BindingHelper.CreateBinding(nameof(ChatStyle.EditorPlaceholderTextColor), static (ChatStyle s) => s.EditorPlaceholderTextColor, source: style));
            TypingArea.SetBinding(Editor.FontSizeProperty, BindingHelper.CreateBinding(nameof(ChatStyle.EditorFontSize), static (ChatStyle s) => s.EditorFontSize, source: style));
            TypingArea.SetBinding(Editor.FontFamilyProperty, BindingHelper.CreateBinding(nameof(ChatStyle.EditorFontFamily), static (ChatStyle s) => s.EditorFontFamily, source: style));
            TypingArea.SetBinding(Editor.FontAttributesProperty, BindingHelper.CreateBinding(nameof(ChatStyle.EditorFontAttributes), static (ChatStyle s) => s.EditorFontAttributes, source: style));
            // The calls from here on assign values once instead of binding. They capture the state
            // at this moment, and the handlers below repeat them when the state changes.
            SetEditorBackground();
            SetEditorStroke();
            SetSendButtonColor();
            SetSendButtonBackground();
            SetAttachmentIconColor();
        }

        internal override void SetAutomationID()
        {
            TypingArea!.AutomationId = "MessageEditor";
            SendMessageView!.AutomationId = "SendButton";
            attachmentView.AutomationId = "AttachmentButton";
        }

        internal override void OnEditorTextChanged()
        {
            // Blank text counts as empty: "   " leaves the button disabled, while " hi " enables
            // it. The two repaints must follow this line because both read IsEnabled.
            SendMessageView!.IsEnabled = !string.IsNullOrWhiteSpace(TypingArea!.Text);
            SetSendButtonColor();
            SetSendButtonBackground();
        }

        internal override void SetSendButtonColor()
        {
            sendIcon.TextColor = SendMessageView!.IsEnabled ? Chat.ChatStyle.SendButtonColor : Chat.ChatStyle.DisabledSendButtonColor;
        }

        internal override void SetSendButtonBackground(bool isHovered = false, bool isPressed = false)
        {
            var style = Chat.ChatStyle;
            // Disabled wins over everything, then pressed over hovered. For example, an enabled
            // button with isHovered and isPressed both true gets PressedSendButtonBackground.
            SendMessageView!.Background = !SendMessageView.IsEnabled ? style.DisabledSendButtonBackground
                : isPressed ? style.PressedSendButtonBackground : isHovered ? style.HoveredSendButtonBackground : style.SendButtonBackground;
        }

        internal override void SetAttachmentIconColor(bool isHovered = false, bool isPressed = false)
        {
            var style = Chat.ChatStyle;
            // The icon colour is set only while the content is a Label, so after
            // LoadAttachmentTemplate puts in another view only the background changes. Pressing
            // changes the background but not the icon colour.
            if (attachmentView.Content is Label icon)
                icon.TextColor = isHovered ? style.HoveredAttachmentButtonColor : style.AttachmentButtonColor;
            attachmentView.Background = isPressed ? style.PressedAttachmentBackground : isHovered ? style.HoveredAttachmentBackground : style.AttachmentBackground;
        }

        internal override void SetEditorStroke()
        {
            // Reads focus at call time, so it must be called again whenever the editor gains or
            // loses focus.
            editorBorder.Stroke = TypingArea!.IsFocused ? Chat.ChatStyle.FocusedEditorStroke : Chat.ChatStyle.EditorStroke;
        }

        internal override void SetEditorBackground()
        {
            editorBorder.Background = Chat.EnableLiquidGlassEffect ? Chat.ChatStyle.LiquidGlassEditorBackground : Chat.ChatStyle.EditorBackground;
        }

        internal override void ChangeAttachmentButtonVisibility(bool isVisible)
        {
            attachmentView.IsVisible = isVisible;
        }

        internal override void LoadAttachmentTemplate(View? view)
        {
            // Replaces the default icon label; passing null leaves the button empty.
            attachmentView.Content = view;
        }

        internal override void SetMessageInputViewVisibility(bool isVisible)
        {
            inputRow.IsVisible = isVisible;
        }

        internal override void ChangeSuggestionListVisibility(bool isVisible)
        {
            suggestionsView.IsVisible = isVisible;
        }

        #endregion
    }
}
