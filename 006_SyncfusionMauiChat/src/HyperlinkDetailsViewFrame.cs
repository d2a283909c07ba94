using System.Net;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat;

/// <summary>
/// Represents a custom frame that displays hyperlink details, including title, description, and an optional image,
/// within a styled layout.
/// </summary>
internal class HyperlinkDetailsViewFrame : SfBorder
{
    /// <summary>
    /// Gets or sets a reference to the label that displays the title of the current hyperlink.
    /// </summary>
    internal HyperlinkTitleLabel? HyperlinkTitleLabel;

    /// <summary>
    /// Gets or sets a reference to the label that displays the content or body of the current hyperlink.
    /// </summary>
    internal HyperlinkContentLabel? HyperlinkContentLabel;

    /// <summary>
    /// Gets or sets the image displayed within the hyperlink details view frame.
    /// </summary>
    internal Image? HyperlinkImage;

    /// <summary>
    /// Gets or sets the border that surrounds the image within the hyperlink details view frame.
    /// </summary>
    internal SfBorder? ImageBorder;

    /// <summary>
    /// Reference of the chat.
    /// </summary>
    private SfChat? chat;

    /// <summary>
    /// Regex to find the description meta tag anywhere in HTML.
    /// </summary>
    private readonly Regex descriptionRegex = new Regex(
        @"<meta\b(?=[^>]*\bname\s*=\s*['""]description['""])(?=[^>]*\bcontent\s*=\s*(?:""(?<v>[^""]+)""|'(?<v>[^']+)')).*?>",
        RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

    /// <summary>
    /// Regex to find the title tag anywhere in HTML.
    /// </summary>
    private readonly Regex titleRegex = new Regex(@"<title[^>]*>\s*(?<v>.*?)\s*</title>",
        RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

    /// <summary>
    /// Initializes a new instance of the <see cref="HyperlinkDetailsViewFrame" /> class.
    /// </summary>
    public HyperlinkDetailsViewFrame()
    {
        // The title and content labels exist only after this runs, so the setters and regex
        // fallbacks below see them as non-null from here on.
        this.InitializeHyperlinkDetailsViewFrame();
    }

    /// <summary>
    /// The method to set details frame automation id.
    /// </summary>
    internal void SetDetailsFrameAutomationId()
    {
        // An empty title leaves any earlier automation id and description in place.
        if (this.HyperlinkTitleLabel != null && !string.IsNullOrEmpty(this.HyperlinkTitleLabel.Text))
        {
            this.ClearValue(AutomationIdProperty);
            SemanticProperties.SetDescription(this, this.HyperlinkTitleLabel.Text);
            this.AutomationId = this.HyperlinkTitleLabel.Text;
        }
    }

    /// <summary>
    /// The method to set hyperlink content style.
    /// </summary>
    /// <param name="chat">The chat instance.</param>
    internal void SetHyperlinkContentStyle(SfChat chat)
    {
        this.chat = chat;
        // Both colors are bound to the chat style, so later style changes recolor existing
        // previews.
        this.HyperlinkTitleLabel?.SetBinding(Label.TextColorProperty,
            BindingHelper.CreateBinding<ChatStyle, Color>(
                nameof(ChatStyle.HyperlinkMetaTitleTextColor),
                style => style.HyperlinkMetaTitleTextColor,
                null,
                source: chat.ChatStyle));
        this.HyperlinkContentLabel?.SetBinding(Label.TextColorProperty,
            BindingHelper.CreateBinding<ChatStyle, Color>(
                nameof(ChatStyle.HyperlinkDescriptionTextColor),
                style => style.HyperlinkDescriptionTextColor,
                null,
                source: chat.ChatStyle));
    }

    /// <summary>
    /// The method to get description.
    /// </summary>
    /// <param name="htmlCode">The HTML code.</param>
    /// <returns>The description text.</returns>
    internal string GetDescription(string htmlCode)
    {
        #region Description

        // The lookaheads let name and content appear in either order and with other attributes
        // between them; the content value ends at the quote character that opened it.
        Match match = this.descriptionRegex.Match(htmlCode);

        if (match.Success)
        {
            // Decoding runs before whitespace is collapsed, so an encoded line break also ends up
            // as a single space.
            var value = WebUtility.HtmlDecode(match.Groups["v"].Value);
            value = NormalizeWhitespace(value);
            return value;
        }

        #endregion Description

        // With no description meta tag the preview repeats the title label's current text, so the
        // title should be set before this is called.
        if (this.HyperlinkTitleLabel != null)
        {
            return this.HyperlinkTitleLabel.Text;
        }

        return string.Empty;
    }

    /// <summary>
    /// The method to get link title.
    /// </summary>
    /// <param name="htmlCode">The HTML code.</param>
    /// <returns>The link title text.</returns>
    internal string GetLinkTitle(string htmlCode)
    {
        // The lazy group with the trimming whitespace on both sides returns the first title only,
        // spanning line breaks because of Singleline; an empty title tag yields an empty string.
        Match match = this.titleRegex.Match(htmlCode);

        if (match.Success)
        {
            // Unlike the description, inner runs of whitespace are kept; only the ends are
            // trimmed.
            return WebUtility.HtmlDecode(match.Groups["v"].Value.Trim());
        }

        return string.Empty;
    }

    /// <summary>
    /// The method to get the link image.
    /// </summary>
    /// <param name="url">The URL to parse.</param>
    /// <returns>The image URL.</returns>
    internal string GetLinkImage(string url)
    {
        // This pattern needs the exact attribute text, double quotes and property before content,
        // so single-quoted or reordered tags return an empty string.
        Regex imageRegex = new Regex("<meta property=\"og:image\".*? content=\"(.*?)\"", RegexOptions.IgnoreCase);
        Match imageMatch = imageRegex.Match(url);

        if (imageMatch.Success)
        {
            return imageMatch.Groups[1].Value;
        }

        return string.Empty;
    }

    #region Private Methods

    /// <summary>
    /// Initializes the hyperlink details view frame.
    /// </summary>
    private void InitializeHyperlinkDetailsViewFrame()
    {
        // Main frame properties
        this.Stroke = Colors.Transparent;
        // The 74 height leaves 8 above and below the 58-pixel image.
        this.HeightRequest = 74;
        this.StrokeShape = new RoundRectangle { CornerRadius = 4 };

        // Create main grid
        var mainGrid = new SfGrid
        {
            ColumnSpacing = 8,
            VerticalOptions = LayoutOptions.Center,
            Padding = new Thickness(8, 0)
        };

        // The image column sizes to the image and the text takes the rest of the width.
        mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        this.ImageBorder = new SfBorder
        {
            Stroke = Colors.Transparent,
            StrokeShape = new RoundRectangle { CornerRadius = 4 }
        };

        this.HyperlinkImage = new Image
        {
            Aspect = Aspect.AspectFill,
            HeightRequest = 58,
            WidthRequest = 58
        };

        this.ImageBorder.Content = this.HyperlinkImage;

        // Create the grid for Title and Content
        var textGrid = new SfGrid
        {
            RowSpacing = 2,
            VerticalOptions = LayoutOptions.Center
        };

        textGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        // The title row sizes to its text and the content row fills what remains.
        textGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

        this.HyperlinkTitleLabel = new HyperlinkTitleLabel();
        this.HyperlinkContentLabel = new HyperlinkContentLabel();

        textGrid.Add(this.HyperlinkTitleLabel, 0, 0);
        textGrid.Add(this.HyperlinkContentLabel, 0, 1);

        mainGrid.Add(this.ImageBorder, 0, 0);
        mainGrid.Add(textGrid, 1, 0);

        this.Content = mainGrid;
    }

    /// <summary>
    /// Normalizes whitespace in a string by replacing multiple whitespace characters with a single space.
    /// </summary>
    /// <param name="value">The string whose whitespace should be normalized.</param>
    /// <returns>A string with normalized whitespace.</returns>
    private string NormalizeWhitespace(string value)
    {
        // Null and empty both come back as an empty string, so callers never get null.
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }

        // For example "a \n\t b " becomes "a b".
        value = Regex.Replace(value, @"\s+", " ");
        return value.Trim();
    }

    #endregion Private Methods
}
