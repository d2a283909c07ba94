/*
 * Binds an incoming author label's text color, font attributes, family and size to the matching
 * properties of the chat's ChatStyle.
 */
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Chat;

public partial class IncomingMessageAuthorView
{
    /// <summary>
    /// A null label leaves everything unchanged. The chat's ChatStyle is read once here, so
    /// replacing the ChatStyle object later needs another call, while edits to the same instance
    /// flow through the bindings.
    /// </summary>
    internal void SetStyle(SfChat chat, Syncfusion.Maui.Chat.Helpers.SfLabel authorNameLabel)
    {
        if (authorNameLabel != null)
        {
            authorNameLabel.SetBinding(Microsoft.Maui.Controls.Label.TextColorProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, Microsoft.Maui.Graphics.Color>("IncomingMessageAuthorTextColor", style => style.IncomingMessageAuthorTextColor, source: chat.ChatStyle));
            authorNameLabel.SetBinding(Microsoft.Maui.Controls.Label.FontAttributesProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, FontAttributes>("IncomingMessageAuthorFontAttributes", style => style.IncomingMessageAuthorFontAttributes, source: chat.ChatStyle));
            authorNameLabel.SetBinding(Microsoft.Maui.Controls.Label.FontFamilyProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, string>("IncomingMessageAuthorFontFamily", style => style.IncomingMessageAuthorFontFamily, source: chat.ChatStyle));
            authorNameLabel.SetBinding(Microsoft.Maui.Controls.Label.FontSizeProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, double>("IncomingMessageAuthorFontSize", style => style.IncomingMessageAuthorFontSize, source: chat.ChatStyle));
        }
    }
}
