using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.AIAssistView.Helpers;
using Syncfusion.Maui.Chat;
using Syncfusion.Maui.Chat.Internals;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Popup;

namespace Syncfusion.Maui.AIAssistView.Internals
{
    /// <summary>
    /// Represents the input view for the AI Assist View, typically used for user text input.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssistInputView : ChatFooterView
    {
        #region Fields

        /// <summary>
        /// Indicates whether the request button icon is shown in its enabled color.
        /// </summary>
        internal bool EnableRequestButtonIcon = true;

        /// <summary>
        /// Represents the style settings for the AI Assist View.
        /// </summary>
        internal AssistStyle AssistStyle;

        /// <summary>
        /// Represents the context of the AI Assist View.
        /// </summary>
        internal AssistViewChat? AssistChat;

        /// <summary>
        /// Represents the prompt request image source view.
        /// </summary>
        internal SfImage? RequestIconImage;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AssistInputView"/> class.
        /// </summary>
        /// <param name="chat">The chat view instance used to initialize the AI Assist View.</param>
        public AssistInputView(SfChat chat) : base(chat)
        {
            // InitializeComponent must run first because every named field used below is null
            // until the XAML is loaded.
            InitializeComponent();
            AssistChat = chat as AssistViewChat;
            // The default icon is created before sendView is handed to the base as
            // SendMessageView, so the send button already has content when it is registered.
            // AssistChat is null when the chat is not an AssistViewChat, and the methods below
            // then skip their chat-dependent styling.
            CreateDefaultSendView();
            SendMessageView = sendView;
            TypingArea = chatEditorView;
            // Bindings in this view resolve against the chat unless a binding names its own
            // source, as the AssistStyle bindings in SetStyle do.
            BindingContext = Chat;
            chatEditorView.Placeholder = SfAIAssistViewResources.GetLocalizedString("PlaceHolderText");
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Sets the style and configures all components with appropriate styling and effects.
        /// </summary>
        internal override void SetStyle()
        {
            TypingArea.SetProperty(Chat);
            // Each style binding uses AssistStyle as an explicit source, so theme changes flow
            // through without relying on BindingContext. These bindings take the AssistStyle
            // instance present at this call, so a later replacement needs SetStyle to run again.
            typingAreaGrid.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding(nameof(AssistStyle.InputViewBackground), (AssistStyle style) => style.InputViewBackground, null, BindingMode.Default, null, null, AssistStyle));
            chatEditorViewContainer.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewEditorBackground), (AssistStyle style) => style.AssistViewEditorBackground, null, BindingMode.Default, null, null, AssistStyle));
            TypingArea.SetBinding(Editor.TextColorProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewEditorTextColor), (AssistStyle style) => style.AssistViewEditorTextColor, null, BindingMode.Default, null, null, AssistStyle));
            TypingArea.SetBinding(Editor.PlaceholderColorProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewEditorPlaceholderTextColor), (AssistStyle style) => style.AssistViewEditorPlaceholderTextColor, null, BindingMode.Default, null, null, AssistStyle));
            TypingArea.SetBinding(Editor.FontAttributesProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewEditorFontAttributes), (AssistStyle style) => style.AssistViewEditorFontAttributes, null, BindingMode.Default, null, null, AssistStyle));
            TypingArea.SetBinding(Editor.FontSizeProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewEditorFontSize), (AssistStyle style) => style.AssistViewEditorFontSize, null, BindingMode.Default, null, null, AssistStyle));
            TypingArea.SetBinding(Editor.FontFamilyProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewEditorFontFamily), (AssistStyle style) => style.AssistViewEditorFontFamily, null, BindingMode.Default, null, null, AssistStyle));
            cancelIcon.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(AssistStyle.NormalActionViewIconColor), (AssistStyle style) => style.NormalActionViewIconColor, null, BindingMode.Default, null, null, AssistStyle));
            cancelIcon.Text = "\uE70B";
            cancelIcon.FontFamily = "MauiMaterialAssets.ttf#MauiMaterialAssets";
            cancelIcon.FontSize = 20;
            // The focus underline is applied here so its initial height and colour match the
            // current focus state before any focus event fires.
            SetEditorStroke();
            if (AssistChat != null)
            {
                cancelView.SetProperties(AssistChat);
            }
            // The request icon source is bound to the assist view's RequestButtonIcon only when
            // the view and image exist; without that, the icon keeps whatever source it already
            // had.
            if (AssistChat != null && AssistChat.AssistView != null && RequestIconImage != null)
            {
                RequestIconImage.SetBinding(Image.SourceProperty, BindingHelper.CreateBinding(nameof(AssistChat.AssistView.RequestButtonIcon), (SfAIAssistView view) => view.RequestButtonIcon, null, BindingMode.Default, null, null, AssistChat.AssistView));
            }
            // SendViewStyle runs after the icon source binding so that SetSendButtonColor sees the
            // bound FontImageSource when it recolours.
            SendViewStyle();
            ActionButtonViewStyle();
        }

        /// <summary>
        /// Sets the styles for send view.
        /// </summary>
        internal void SendViewStyle()
        {
            if (RequestIconImage != null)
            {
                SetSendButtonColor();
                if (AssistChat != null)
                {
                    sendView.SetProperties(AssistChat);
                }
            }
        }

        /// <summary>
        /// Sets the styles for action button view.
        /// </summary>
        internal void ActionButtonViewStyle()
        {
            if (AssistChat != null && AssistStyle != null)
            {
                // Each call builds a new label and replaces actionButtonIconView.Content, so
                // calling it again swaps the icon and does not stack them.
                SfLabel label = new SfLabel()
                {
                    Text = "\uE748",
                    FontFamily = "MauiMaterialAssets.ttf#MauiMaterialAssets",
                    FontSize = 20,
                };
                label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(AssistStyle.ActionButtonIconColor), (AssistStyle style) => style.ActionButtonIconColor, null, BindingMode.Default, null, null, AssistStyle));
                label.HorizontalTextAlignment = TextAlignment.Center;
                label.VerticalTextAlignment = TextAlignment.Center;
                actionButtonIconView.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding(nameof(AssistStyle.ActionButtonBackground), (AssistStyle style) => style.ActionButtonBackground, null, BindingMode.Default, null, null, AssistStyle));
                actionButtonIconView.SetProperties(AssistChat);
                actionButtonIconView.Content = label;
            }
        }

        /// <summary>
        /// Sets the color of the send button icon based on its enabled state.
        /// </summary>
        internal override void SetSendButtonColor()
        {
            if (AssistStyle != null && RequestIconImage != null && RequestIconImage.Source is FontImageSource iconFontImageSource)
            {
                // The enabled colour needs both a sendable text and EnableRequestButtonIcon; if
                // either is false, the disabled colour is used. Only a FontImageSource icon is
                // recoloured, and any other image source keeps its own colours.
                if (sendView.IsEnabled && EnableRequestButtonIcon)
                    iconFontImageSource.Color = AssistStyle.SendButtonIconColor;
                else
                    iconFontImageSource.Color = AssistStyle.DisabledSendButtonIconColor;
            }
        }

        /// <summary>
        /// Sets the AutomationID for accessibility frameworks.
        /// </summary>
        internal override void SetAutomationID()
        {
            // The base sets its own ids first. Each value is then cleared before assignment so the
            // assist-specific id replaces anything set by the base or by a binding.
            base.SetAutomationID();
            if (AssistChat != null && AssistChat.AssistView != null)
            {
                chatEditorView.ClearValue(AutomationIdProperty); 
                SemanticProperties.SetDescription(chatEditorView, "RequestEditor");
                chatEditorView.AutomationId = "RequestEditor";   
                sendView.ClearValue(AutomationIdProperty); 
                SemanticProperties.SetDescription(sendView, "SendRequest");
                sendView.AutomationId = "SendRequest"; 
                actionButtonIconView.ClearValue(AutomationIdProperty); 
                SemanticProperties.SetDescription(actionButtonIconView, "ActionButton");
                actionButtonIconView.AutomationId = "ActionButton";
                cancelView.ClearValue(AutomationIdProperty); 
                SemanticProperties.SetDescription(cancelView, "Cancel");
                cancelView.AutomationId = "Cancel";
            }
        }

        /// <summary>
        /// Sets the background for the send button based on its hover and pressed states.
        /// </summary>
        internal void SetAssistSendButtonBackground(bool isHovered = false, bool isPressed = false)
        {
            // Pressed takes priority over hovered, and hovered over the normal state. With no
            // AssistStyle, the background is left unchanged.
            if (AssistStyle != null)
                sendView.Background = isPressed ? AssistStyle.PressedActionViewBackground : isHovered ? AssistStyle.HoverActionViewBackground : AssistStyle.NormalActionViewBackground;
        }

        /// <summary>
        /// Set the stroke for chat editor view on focus.
        /// </summary>
        internal override void SetEditorStroke()
        {
            if (AssistStyle != null)
            {
                if (chatEditorView.IsFocused)
                {
                    // The underline grows from 1.5 to 2 when focused, which is the full height of
                    // the 2-unit second row in typingAreaGrid.
                    border.HeightRequest = 2;
                    border.Background = AssistStyle.AssistViewFocusedEditorStroke;
                }
                else
                {
                    border.HeightRequest = 1.5;
                    border.Background = AssistStyle.AssistViewEditorStroke;
                }
            }
        }

        /// <summary>
        /// Occurs when the edit-text widget's text has changed.
        /// </summary>
        internal override void OnEditorTextChanged()
        {
            // A whitespace-only, empty or null text counts as no input, so the send button stays
            // disabled and the clear button stays hidden.
            sendView.IsEnabled = !string.IsNullOrWhiteSpace(TypingArea.Text);
            // The clear button's visibility is set on the next dispatcher pass, not in line with
            // the text change. It reads sendView.IsEnabled when it runs, so it follows the latest
            // text even if several changes arrive before it executes.
            cancelView.Dispatcher.Dispatch(() =>
            {
                cancelView.IsVisible = sendView.IsEnabled;
            });
            // This runs after IsEnabled is updated because the icon colour is derived from
            // sendView.IsEnabled.
            SetSendButtonColor();
        }

        /// <summary>
        /// Updates the visibility of the message input view based on the provided flag.
        /// </summary>
        internal override void SetMessageInputViewVisibility(bool isVisible)
        {
            // Only the grid inside the border is hidden, so the border keeps its 16,8,16,24
            // margin.
            typingAreaGrid.IsVisible = isVisible;
        }

        /// <summary>
        /// Toggles the visibility of the action button and updates UI components accordingly.
        /// </summary>
        internal void ChangeActionButtonVisibility(bool visibility)
        {
            actionButtonIconView.IsVisible = visibility;
        }

        /// <summary>
        /// Creates default view for the send button.
        /// </summary>
        internal void CreateDefaultSendView()
        {
            // The ??= assignment keeps an existing image, so repeated calls reuse one instance and
            // its bindings and flip scale survive.
            RequestIconImage ??= new SfImage()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20,
                HeightRequest = 20,
                Aspect = Aspect.AspectFit,
            };
            // sendView is checked because this method is internal and may be called outside the
            // constructor.
            if (sendView!=null)
            {
                sendView.Content = RequestIconImage;      
            }
        }

        /// <summary>
        /// Clears the editor's text.
        /// </summary>
        internal void ClearChatEditorText()
        {
            // This sets the text to empty, which raises the text-change path and disables send
            // when the base forwards that event here.
            chatEditorView.Text = string.Empty;
        }

        /// <summary>
        /// Notifies the UI component that the property with the specified name has changed.
        /// </summary>
        /// <param name="propertyName">The name of the property that has changed.</param>
        /// <remarks>
        /// This method is typically called from property setters to inform the data binding
        /// engine that a property value has been modified. The base implementation triggers
        /// the PropertyChanged event, allowing bound UI controls to update their display.
        /// </remarks>
        protected override void OnPropertyChanged(string? propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Only a change to this view's FlowDirection triggers the check, but the icon
            // direction itself comes from the assist view's effective direction.
            if (propertyName == nameof(FlowDirection))
            {
                UpdateRequestButtonIconDirection();
            }
        }

        /// <summary>
        /// Updates the request button icon's flow direction.
        /// </summary>
        private void UpdateRequestButtonIconDirection()
        {
            if (AssistChat != null)
            {
                var flowDirection = ((IVisualElementController)AssistChat.AssistView).EffectiveFlowDirection;
                // RequestIconImage mirrors horizontally when the effective flow direction has the
                // RightToLeft flag, so ScaleX is -1; otherwise it is 1. Because the flag is tested
                // with a bitwise mask, other bits in the value never affect the result.
                double scaleX = (flowDirection & EffectiveFlowDirection.RightToLeft) == EffectiveFlowDirection.RightToLeft ? -1 : 1;
                if (RequestIconImage != null)
                {
                    RequestIconImage.ScaleX = scaleX;
                }
            }
        }
        #endregion
    }
}
