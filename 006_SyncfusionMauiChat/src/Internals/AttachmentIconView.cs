using System.Collections.Generic;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.Chat.Internals;

/// <summary>
/// Represents the attachment icon view of SfChat.
/// </summary>
internal class AttachmentIconView : GestureListenerExt
{
    #region Internal Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="AttachmentIconView"/> class.
    /// </summary>
    public AttachmentIconView()
    {
        // Listeners are registered at construction, before Chat is set. The touch and tap handlers
        // check Chat for null and do nothing until SetProperties runs.
        this.DrawingOrder = DrawingOrder.AboveContent;
        this.AddTouchListener(this);
        this.AddGestureListener(this);
    }

    #endregion

    #region Private Fields

    /// <summary>
    /// Represents the list of semantics nodes for the attachment button.
    /// </summary>
    private List<SemanticsNode> attachButtonSemanticsNodes = new List<SemanticsNode>();

    /// <summary>
    /// Represents the size for which the attachment button semantics were created.
    /// </summary>
    private Size attachButtonSemanticsSize = Size.Zero;

    #endregion

    #region Internal Fileds

    /// <summary>
    /// Gets or sets the SfChat.
    /// </summary>
    internal SfChat? Chat;

    #endregion

    #region Internal Methods

    /// <summary>
    /// Sets the properties of the attachment icon view.
    /// </summary>
    /// <param name="chat">SfChat.</param>
    internal void SetProperties(SfChat chat)
    {
        this.Chat = chat;
        BindingContext = this.Chat;
    }

    /// <summary>
    /// Handles the touch interaction for the attachment icon.
    /// </summary>
    /// <param name="e">The touch event arguments.</param>
    internal override void OnTouchInteraction(PointerEventArgs e)
    {
        if (this.Chat != null && this.Chat.FooterView != null)
        {
            // Released and Moved map to hovered and Pressed maps to pressed. Any other action
            // clears both, so the icon returns to its normal colour.
            if (e.Action == PointerActions.Released || e.Action == PointerActions.Moved)
            {
                this.Chat.FooterView.SetAttachmentIconColor(true, false);
            }
            else if (e.Action == PointerActions.Pressed)
            {
                this.Chat.FooterView.SetAttachmentIconColor(false, true);
            }
            else
            {
                this.Chat.FooterView.SetAttachmentIconColor(false, false);
            }
        }
    }

    /// <summary>
    /// Tapped event handler for the attachment icon.
    /// </summary>
    internal override void OnTapped()
    {
        // While CanProcessTouch is false, a tap only sets it back to true and does not raise the
        // attachment event.
        if (!CanProcessTouch)
        {
            CanProcessTouch = true;
        }
        else
        {
          OnAttachmentIconTapped();
        }
    }

    /// <inheritdoc/>
    protected override List<SemanticsNode> GetSemanticsNodesCore(double width, double height)
    {
        var size = new Size(width, height);
        // Returns the cached list while it holds a node and the requested size matches the one it
        // was built for.
        if (attachButtonSemanticsNodes.Count != 0 && attachButtonSemanticsSize == size)
        {
            return attachButtonSemanticsNodes;
        }

        // Unlike the send button, the node is built whether or not the view is enabled.
        attachButtonSemanticsSize = size;
        var semanticsNode = new SemanticsNode();
        semanticsNode.Id = 1;
        semanticsNode.Bounds = new Rect(0, 0, Width, Height);
        semanticsNode.Text = "Attachment Button. Double tap to activate";

        // A zero-sized request stores its size but keeps the previous list, so the next call
        // rebuilds.
        if (width > 0 && height > 0)
        {
            attachButtonSemanticsNodes.Clear();
            attachButtonSemanticsNodes.Add(semanticsNode);
        }

        return attachButtonSemanticsNodes;
    }
    #endregion

    #region private Methods

    /// <summary>
    /// Handles the event when the attachment icon is tapped.
    /// </summary>
    private void OnAttachmentIconTapped()
    {
        if (this.Chat != null)
        {
            this.Chat.RaiseAttachmentButtonEventAndCommand();
        }
    }
    #endregion
}
