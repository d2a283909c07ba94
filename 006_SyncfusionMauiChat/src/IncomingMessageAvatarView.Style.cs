/*
 * Binds an incoming avatar's initials color and background to the chat's ChatStyle.
 */
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Chat;

public partial class IncomingMessageAvatarView
{
    /// <summary>
    /// Skips a null avatar; the ChatStyle instance read here stays the source until the next call.
    /// </summary>
    internal void SetStyle(SfChat chat, AvatarView incomingAvatarIcon)
    {
        if (incomingAvatarIcon != null)
        {
            incomingAvatarIcon.SetBinding(Syncfusion.Maui.Core.SfAvatarView.InitialsColorProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, Microsoft.Maui.Graphics.Color>("IncomingMessageAvatarInitialsColor", style => style.IncomingMessageAvatarInitialsColor, source: chat.ChatStyle));
            incomingAvatarIcon.SetBinding(Syncfusion.Maui.Core.SfAvatarView.BackgroundProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, Brush>("IncomingMessageAvatarBackground", style => style.IncomingMessageAvatarBackground, source: chat.ChatStyle));
        }
    }
}
