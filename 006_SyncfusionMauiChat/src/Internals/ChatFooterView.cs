/*
 * Handles the chat footer's keyboard input and sends the typed message. Registered as its own
 * keyboard listener, it watches Enter in OnPreviewKeyDown: plain Enter sets the typing area's
 * EnterKeyPressed flag and calls SendMessage, while Shift+Enter is swallowed only when multiline
 * input is off. SendMessage acts only while that flag is set. It sends non-blank text through
 * SendMessageView, then refocuses the editor and clears the flag. OnEditorCompleted goes through
 * the same SendMessage gate. The virtual styling and visibility methods have empty bodies here,
 * left for derived footers to override.
 */
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat.Internals;

/// <summary>
/// Represents the view of the chat footer in the <see cref="SfChat"/>.
/// </summary>
public class ChatFooterView : ContentView, IKeyboardListener
{
    #region internal Properties
    /// <summary>
    /// Gets or Sets the typing area that inherits <see cref="Editor"/> view.
    /// </summary>
    internal ChatEditorView? TypingArea { get; set; } = null;

    internal SendMessageView? SendMessageView { get; set; } = null;
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="ChatFooterView"/>
    /// </summary>
    /// <param name="chat">The chat control that owns the footer.</param>
    public ChatFooterView(SfChat chat)
    {
        this.Chat = chat;
        // Without this registration OnPreviewKeyDown is never called, and Enter would not send.
        this.AddKeyboardListener(this);
    }
    #endregion

    #region Internal Properties
    internal SfChat Chat { get; set; }
    #endregion

    #region Events

    /// <inheritdoc/>
    public void OnKeyDown(KeyEventArgs args)
    {
    }

    /// <inheritdoc/>
    public void OnKeyUp(KeyEventArgs args)
    {
    }

    /// <inheritdoc/>
    public void OnPreviewKeyDown(KeyEventArgs args)
    {
        if (this.Chat != null)
        {
            if (args.Key == KeyboardKey.Enter && !args.IsShiftKeyPressed)
            {
                // Marking the key handled stops further processing, so plain Enter sends instead
                // of adding a line break.
                args.Handled = true;
                var chatFooterView = this.Chat.FooterView;
                if (chatFooterView != null && chatFooterView.TypingArea != null)
                {
                    // SendMessage does nothing unless this flag is true, so it must be set before
                    // the call.
                    chatFooterView.TypingArea.EnterKeyPressed = true;
                }

                SendMessage();
            }
            else if (!this.Chat.AllowMultilineInput && args.Key == KeyboardKey.Enter && args.IsShiftKeyPressed)
            {
                // With multiline input off, Shift+Enter is consumed and does nothing: it neither
                // sends nor adds a line.
                args.Handled = true;
            }
        }
    }
    #endregion Events

    #region Internal Methods
    /// <summary>
    /// Invokes the completed method of the editor view.
    /// </summary>
    internal void OnEditorCompleted()
    {
        // Sends only if a preview Enter already set EnterKeyPressed, so completion alone does not
        // send.
        this.SendMessage();
    }

    internal virtual void SetAutomationID()
    {
    }

    internal virtual void ChangeAttachmentButtonVisibility(bool isVisible)
    {
    }

    internal virtual void LoadAttachmentTemplate(View? view)
    {
    }

    internal virtual void SetMessageInputViewVisibility(bool isVisible)
    {
    }

    internal virtual void ChangeSuggestionListVisibility(bool isVisible)
    {
    }

    internal virtual void SetSendButtonColor()
    {
    }

    internal virtual void SetAttachmentIconColor(bool isHovered = false, bool isPressed = false)
    {
    }

    internal virtual void SetEditorStroke()
    {
    }

    internal virtual void SetSendButtonBackground(bool isHovered = false, bool isPressed = false)
    {
    }

    internal virtual void SetStyle()
    {
    }

    internal virtual void OnEditorTextChanged()
    {
    }

    internal virtual void SetEditorBackground()
    {
    }

    #endregion

    #region Private Methods

    private void SendMessage()
    {
        if (TypingArea != null && TypingArea.EnterKeyPressed)
        {
            // Example: with the flag set and text "   ", nothing is sent, but the editor is still
            // refocused and the flag cleared.
            if (!string.IsNullOrWhiteSpace(this.TypingArea.Text))
            {
                // The null-forgiving operator means SendMessageView must be assigned before
                // non-blank text is sent with Enter, or this throws.
                this.SendMessageView!.RaiseChatSendMessage();
            }

            this.TypingArea.Focus();
            // Clearing the flag keeps a later editor completion from sending the same text a
            // second time.
            this.TypingArea.EnterKeyPressed = false;
        }
    }
    #endregion
}
