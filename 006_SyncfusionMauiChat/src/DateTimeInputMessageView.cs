/*
 * Shows a date or time input message as one row: a 40-wide icon box in the first column and the
 * message text in the second. The icon glyph comes from a converter applied to the whole binding
 * context and is drawn in the MauiMaterialAssets font. SetStyle stores the chat and binds no
 * style.
 */
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Chat.Internals;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;

namespace Syncfusion.Maui.Chat;

internal class DateTimeInputMessageView : ContentView
{
    SfChat? chat;
    internal readonly SfBorder TextMessageBorder;
    internal readonly SfGrid TextMessageContainer;
    internal readonly SfBorder IconBorder;
    internal readonly SfLabel IconLabel;
    internal readonly SfLabel DateTimeLabel;
    public DateTimeInputMessageView()
    {
        // Transparent stroke, background and zero thickness leave the outer border invisible.
        TextMessageBorder = new SfBorder()
        {
            Stroke = Colors.Transparent,
            BackgroundColor = Colors.Transparent,
            StrokeThickness = 0
        };

        // Column 0 is fixed at 40 to match the icon box; column 1 sizes to the text; the padding
        // is 12 left, 8 top, 16 right, 8 bottom.
        TextMessageContainer = new SfGrid()
        {
            ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition() { Width = 40 },
                new ColumnDefinition() { Width = GridLength.Auto }
            },
            Padding = new Microsoft.Maui.Thickness(12, 8, 16, 8),
            ColumnSpacing = 8,
        };

        IconBorder = new SfBorder()
        {
            HeightRequest = 40,
            WidthRequest = 40,
            Stroke = Colors.Transparent,
            StrokeShape = new RoundRectangle()
            {
                CornerRadius = new CornerRadius(4)
            }

        };

        IconLabel = new SfLabel()
        {
            FontSize = 20,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            FontFamily = DeviceInfo.Platform == DevicePlatform.WinUI ? "MauiMaterialAssets.ttf#MauiMaterialAssets" : "MauiMaterialAssets"
        };

        DateTimeLabel = new SfLabel
        {
            FontSize = 14,
            CharacterSpacing = 0.25,
            VerticalTextAlignment = TextAlignment.Center
        };

        Microsoft.Maui.Controls.Grid.SetColumn(DateTimeLabel, 1);
        DateTimeLabel.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<TextMessage, string>("Text", message => message.Text));
        // The "." path hands the whole binding context to DateTimeInputMessageIconConverter, which
        // supplies the icon text.
        IconLabel.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<object, object>(".", obj => obj, converter: new DateTimeInputMessageIconConverter()));
        IconBorder.Content = IconLabel;
        TextMessageContainer.Add(IconBorder, 0, 0);
        TextMessageContainer.Add(DateTimeLabel, 1, 0);
        TextMessageBorder.Content = TextMessageContainer;
        Content = TextMessageBorder;
    }

    /// <summary>
    /// Only records the chat; no bindings are set here.
    /// </summary>
    public virtual void SetStyle(SfChat chat)
    {
        this.chat = chat;
    }
}
