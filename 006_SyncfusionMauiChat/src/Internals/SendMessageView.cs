/*
 * Provides the chat's send button, drawn above its content, which raises the chat's send command
 * with the typing area's text. SetProperties must run first: it links the chat and registers the
 * touch and gesture listeners, and until then no taps arrive. Pointer actions only restyle the
 * footer's send-button background. A tap sends only when CanProcessTouch is already true and the
 * view is enabled. Accessibility semantics nodes are cached and reused while the size stays the
 * same.
 */
using System.Collections.Generic;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.Chat.Internals;

/// <summary>
/// Represents the View of the send view in the SfChat.
/// </summary>
public class SendMessageView : GestureListenerExt
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SendMessageView"/> class.
    /// </summary>
    public SendMessageView()
    {
        this.DrawingOrder = DrawingOrder.AboveContent;
    }

    internal void RaiseChatSendMessage()
    {
        if (Chat != null && this.Chat.FooterView != null && this.Chat.FooterView.TypingArea != null)
        {
            // The raw editor text is passed with no blank check here, unlike the footer's Enter
            // path.
            Chat.RaiseSendButtonCommand(this.Chat.FooterView.TypingArea.Text, null);
        }
    }

    #region internal Methods

    internal void SetProperties(SfChat chat)
    {
        this.Chat = chat;
        BindingContext = this.Chat;
        this.AddTouchListener(this);
        this.AddGestureListener(this);
    }

    #endregion

    #region Internal Properties
    internal List<SemanticsNode> SendButtonSemanticsNodes = new List<SemanticsNode>();
    internal SfChat? Chat;
    #endregion

    #region Private Properties
    private Size sendButtonSemanticsSize = Size.Zero;
    #endregion

    #region Internal Methods

    internal override void OnTouchInteraction(PointerEventArgs e)
    {
        if (Chat != null && this.Chat.FooterView != null)
        {
            // Released and Moved both give the hovered look, Pressed gives the pressed look, and
            // any other action gives neither.
            if (e.Action == PointerActions.Released || e.Action == PointerActions.Moved)
            {
                this.Chat.FooterView.SetSendButtonBackground(true, false);
            }
            else if (e.Action == PointerActions.Pressed)
            {
                this.Chat.FooterView.SetSendButtonBackground(false, true);
            }
            else
            {
                this.Chat.FooterView.SetSendButtonBackground(false, false);
            }
        }
    }

    internal override void OnTapped()
    {
        // A tap arriving while CanProcessTouch is false is used only to re-arm the flag and does
        // not send.
        if (!CanProcessTouch)
        {
            CanProcessTouch = true;
        }
        else
        {
          OnSendButtonTapped();
        }
    }

    /// <inheritdoc/>
    protected override List<SemanticsNode> GetSemanticsNodesCore(double width, double height)
    {
        var size = new Size(width, height);
        // Example: a second call at 40x40 after a non-empty build at 40x40 returns the same list
        // without rebuilding.
        if (SendButtonSemanticsNodes.Count != 0 && sendButtonSemanticsSize == size)
        {
            return SendButtonSemanticsNodes;
        }

        // While disabled, the cached size is not updated and the existing list is returned
        // unchanged, even if it is empty.
        if (IsEnabled)
        {
            sendButtonSemanticsSize = size;
            var semanticsNode = new SemanticsNode()
            {
                Id = 1,
                IsTouchEnabled = true,
                Bounds = new Rect(0, 0, Width, Height),
                Text = "Send Button. Double tap to send message"
            };

            // A zero-sized call records the size but adds no node, and the empty list forces a
            // rebuild on the next call.
            if (width > 0 && height > 0)
            {
                SendButtonSemanticsNodes.Clear();
                SendButtonSemanticsNodes.Add(semanticsNode);
            }
        }

        return SendButtonSemanticsNodes;
    }
    #endregion

    #region Private Methods
    private void OnSendButtonTapped()
    {
        // A disabled button ignores taps even after the CanProcessTouch check has passed.
        if (IsEnabled)
        {
            this.RaiseChatSendMessage();
        }
    }
    #endregion
}
