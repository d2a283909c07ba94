using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat
{
    /// <summary>
    /// Represent the avatar view for the outgoing message.
    /// </summary>
    public class OutgoingMessageAvatarView : ContentView
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="OutgoingMessageAvatarView"/> class.
        /// </summary>
        public OutgoingMessageAvatarView()
        {
         
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Sets the binding of message text view.
        /// </summary>
        /// <param name="chat">The forwarded chat value to set binding.</param>
        /// <param name="outgoingAvatarIcon">the forwarded outgoing avatar icon value to set binding.</param>
        internal void SetStyle(SfChat chat, AvatarView outgoingAvatarIcon)
        {
            // A null avatar is skipped silently, and chat is only read inside this branch.
            if (outgoingAvatarIcon != null)
            {
                // The initials colour is read from the shared ChatStyle rather than from the
                // message, so every outgoing avatar shows the same colour.
                outgoingAvatarIcon.SetBinding(
                    SfAvatarView.InitialsColorProperty,
                    BindingHelper.CreateBinding<ChatStyle, Color>(
                        nameof(ChatStyle.OutgoingMessageAvatarInitialsColor),
                        (ChatStyle style) => style.OutgoingMessageAvatarInitialsColor,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        chat.ChatStyle));

                // Background takes a Brush, not a Color, so a gradient set on ChatStyle reaches
                // the avatar unchanged.
                outgoingAvatarIcon.SetBinding(
                    SfAvatarView.BackgroundProperty,
                    BindingHelper.CreateBinding<ChatStyle, Brush>(
                        nameof(ChatStyle.OutgoingMessageAvatarBackground),
                        (ChatStyle style) => style.OutgoingMessageAvatarBackground,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        chat.ChatStyle));
            }
        }
        #endregion
    }
}
