/*
 * Shows an incoming TextMessage's Text in a word-wrapped label. The constructor creates the label
 * and binds its text. SetStyle then binds color, font attributes, family and size to the chat's
 * ChatStyle, and points the view's AutomationId and semantic description at the same text. Because
 * SetStyle reads chat.ChatStyle once, a different ChatStyle object needs another call.
 */
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Chat.Internals;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Chat;

internal class IncomingMessageTextView : ContentView
{
    /// <summary>
    /// Created in the constructor, so the null check in SetStyle passes for any constructed view.
    /// </summary>
    private Syncfusion.Maui.Chat.Helpers.SfLabel? incomingLabel;

    public IncomingMessageTextView()
    {
        SetIncomingTextViewContent();
    }

    internal void SetStyle(SfChat chat)
    {        
        if (incomingLabel != null)
        {
            incomingLabel.SetBinding(Microsoft.Maui.Controls.Label.TextColorProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, Color>("IncomingMessageTextColor", style => style.IncomingMessageTextColor, source: chat.ChatStyle));
            incomingLabel.SetBinding(Microsoft.Maui.Controls.Label.FontAttributesProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, FontAttributes>("IncomingMessageFontAttributes", style => style.IncomingMessageFontAttributes, source: chat.ChatStyle));
            incomingLabel.SetBinding(Microsoft.Maui.Controls.Label.FontFamilyProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, string>("IncomingMessageFontFamily", style => style.IncomingMessageFontFamily, source: chat.ChatStyle));
            incomingLabel.SetBinding(Microsoft.Maui.Controls.Label.FontSizeProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, double>("IncomingMessageFontSize", style => style.IncomingMessageFontSize, source: chat.ChatStyle));
        }

        // Removes any AutomationId set earlier, so the text binding alone supplies it from here
        // on.
        ClearValue(Microsoft.Maui.Controls.Element.AutomationIdProperty);
        SetBinding(Microsoft.Maui.Controls.Element.AutomationIdProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<TextMessage, string>("Text", message => message.Text));
        // Screen readers announce the message text itself.
        SetBinding(Microsoft.Maui.Controls.SemanticProperties.DescriptionProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<TextMessage, string>("Text", message => message.Text));
    }

    private void SetIncomingTextViewContent()
    {
        incomingLabel = new Syncfusion.Maui.Chat.Helpers.SfLabel()
        {
            CharacterSpacing = 0.25,
            LineHeight = Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.WinUI ? 1.6 : 1.2,
            LineBreakMode = Microsoft.Maui.LineBreakMode.WordWrap,
        };

        // Bound to the BindingContext's TextMessage, so the label follows Text changes.
        incomingLabel.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<TextMessage, string>("Text", message => message.Text));
        Content = incomingLabel;
    }
}
