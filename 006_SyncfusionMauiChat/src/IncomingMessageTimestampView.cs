/*
 * Shows an incoming message's timestamp in one label. The label text comes from
 * TimestampFormatConverter applied to the whole MessageBase, with this view as converter
 * parameter. SetStyle binds the label's color and font settings to the chat's ChatStyle, read once
 * per call.
 */
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Chat.Internals;

namespace Syncfusion.Maui.Chat;

public class IncomingMessageTimestampView : ContentView
{
    /// <summary>
    /// Created by the constructor; SetStyle styles only this label.
    /// </summary>
    private Syncfusion.Maui.Chat.Helpers.SfLabel? timestampLabel;

    public IncomingMessageTimestampView()
    {
        SetIncomingTimestampViewContent();
    }

    internal void SetStyle(SfChat chat)
    {
        if (timestampLabel != null)
        {
            timestampLabel.SetBinding(Microsoft.Maui.Controls.Label.TextColorProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, Microsoft.Maui.Graphics.Color>("IncomingMessageTimestampTextColor", style => style.IncomingMessageTimestampTextColor, source: chat.ChatStyle));
            timestampLabel.SetBinding(Microsoft.Maui.Controls.Label.FontAttributesProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, Microsoft.Maui.Controls.FontAttributes>("IncomingMessageTimestampFontAttributes", style => style.IncomingMessageTimestampFontAttributes, source: chat.ChatStyle));
            timestampLabel.SetBinding(Microsoft.Maui.Controls.Label.FontFamilyProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, string>("IncomingMessageTimestampFontFamily", style => style.IncomingMessageTimestampFontFamily, source: chat.ChatStyle));
            timestampLabel.SetBinding(Microsoft.Maui.Controls.Label.FontSizeProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ChatStyle, double>("IncomingMessageTimestampFontSize", style => style.IncomingMessageTimestampFontSize, source: chat.ChatStyle));

        }
    }

    private void SetIncomingTimestampViewContent()
    {
        // One converter instance serves the label's text binding.
        var timestampFormatConverter = new TimestampFormatConverter();
        timestampLabel = new Syncfusion.Maui.Chat.Helpers.SfLabel()
        {
            CharacterSpacing = 0.5,
            LineHeight = 1.4,
            VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
        };

        // The "." path passes the message object itself, so the converter formats from the whole
        // message and receives this view as its parameter.
        timestampLabel.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<MessageBase, MessageBase>(".", message => message, converter: timestampFormatConverter, converterParameter: this));
        Content = timestampLabel;
    }
}
