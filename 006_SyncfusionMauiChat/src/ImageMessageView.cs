/*
 * Builds the view for one image message. The rounded border holds a holder view whose width and
 * height are computed by converters from the bound message, and an inner image that copies those
 * sizes and binds its source and aspect. The border's automation id and semantic description
 * follow the message source. Taps are forwarded to the chat stored by SetStyle, so taps do nothing
 * until SetStyle has run.
 */
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Chat.Internals;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat;

/// <summary>
/// Represents the view for displaying an image message.
/// </summary>
internal class ImageMessageView : ContentView, ITapGestureListener
{
    /// <summary>
    /// Gets or sets the image border of the current image.
    /// </summary>
    internal SfBorder? ImageBorder;

    /// <summary>
    /// To store current chat reference.
    /// </summary>
    private SfChat? chat;

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageMessageView"/> class.
    /// </summary>
    public ImageMessageView()
    {
        this.InitializeImageViewContent();
        this.AddGestureListener(this);
    }

    /// <summary>
    /// Sets the style for the image message view.
    /// </summary>
    /// <param name="chat">The style chat instance.</param>
    public virtual void SetStyle(SfChat chat)
    {
        // Kept so OnTap can reach the chat; it stays null until this is called.
        this.chat = chat;
    }

    /// <inheritdoc/>
    public void OnTap(TapEventArgs e)
    {
        // The as cast passes null when the binding context is not an IImageMessage.
        this.chat?.RaiseImageMessageTapped(this.BindingContext as IImageMessage);
    }

    /// <summary>
    /// Initializes the content for the image view.
    /// </summary>
    private void InitializeImageViewContent()
    {
        var mainContainerGrid = new SfGrid()
        {
            ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition() { Width = GridLength.Auto }
            },
            HorizontalOptions = LayoutOptions.End
        };

        this.ImageBorder = new SfBorder()
        {
            Stroke = Colors.Transparent,
            StrokeThickness = 1,
            StrokeShape = new RoundRectangle()
            {
                CornerRadius = new CornerRadius(6),
            },
        };

        var thumbNailImageHolderView = new ChatImageView();
        // The "." path hands the whole ImageMessage to the converter, so the size can depend on
        // more than one property of the message.
        thumbNailImageHolderView.SetBinding(
            WidthRequestProperty,
            BindingHelper.CreateBinding<ImageMessage, ImageMessage>(".", message => message, null, BindingMode.Default, new ImageWidthConverter()));

        thumbNailImageHolderView.SetBinding(
            HeightRequestProperty,
            BindingHelper.CreateBinding<ImageMessage, ImageMessage>(".", message => message, null, BindingMode.Default, new ImageHeightConverter()));

        var imageControl = new Image();
        imageControl.SetBinding(
            Image.SourceProperty,
            BindingHelper.CreateBinding<ImageMessage, ImageSource>(nameof(ImageMessage.Source), message => message.Source));

        imageControl.SetBinding(
            Image.AspectProperty,
            BindingHelper.CreateBinding<ImageMessage, Aspect>(nameof(ImageMessage.Aspect), message => message.Aspect));

        // The image takes its height and width from the holder, so it always matches the
        // converter-computed size.
        imageControl.SetBinding(
            HeightRequestProperty,
            BindingHelper.CreateBinding<ChatImageView, double>(nameof(ChatImageView.HeightRequest), view => view.HeightRequest, source: thumbNailImageHolderView));

        imageControl.SetBinding(
            WidthRequestProperty,
            BindingHelper.CreateBinding<ChatImageView, double>(nameof(ChatImageView.WidthRequest), view => view.WidthRequest, source: thumbNailImageHolderView));

        thumbNailImageHolderView.Content = imageControl;
        // Clears any local automation id so that the binding set below governs the value.
        this.ImageBorder.ClearValue(AutomationIdProperty);
        this.ImageBorder.SetBinding(
            AutomationIdProperty,
            BindingHelper.CreateBinding<ImageMessage, ImageSource>(nameof(ImageMessage.Source), message => message.Source));

        this.ImageBorder.SetBinding(
            SemanticProperties.DescriptionProperty,
            BindingHelper.CreateBinding<ImageMessage, ImageSource>(nameof(ImageMessage.Source), message => message.Source));

        this.ImageBorder.Content = thumbNailImageHolderView;
        // A single Auto column with End alignment keeps the grid as wide as the image and places
        // it at the trailing edge.
        mainContainerGrid.Add(this.ImageBorder);

        this.Content = mainContainerGrid;
    }
}
