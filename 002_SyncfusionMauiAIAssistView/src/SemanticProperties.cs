/*
 * Shows a link preview for hyperlink items in the assist view, and declares empty public
 * subclasses that only give the request and response image views, link labels and details frames
 * their own type names. The URL label binds its text, AutomationId and semantic description to the
 * item's Url. Once it has been given a details frame, each new Url makes it ask that frame to
 * download the page. The frame pulls the title, description and og:image out of the HTML with
 * regular expressions, fills its labels and image, and hides itself or the image when parts are
 * missing. SetHyperlinkContentStyle must run first for those hides to refresh the chat list row;
 * RequestAuthorView binds an author label to the style object.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// Accessibility support for <see cref="RequestAssistImageView"/>.
    /// </summary>
    public class RequestAssistImageView : Internals.AssistImageView { }

    /// <summary>
    /// Accessibility support for <see cref="ResponseAssistImageView"/>.
    /// </summary>
    public class ResponseAssistImageView : Internals.AssistImageView { }

    /// <summary>
    /// Accessibility support for <see cref="RequestHyperlinkUrlLabelView"/>.
    /// </summary>
    public class RequestHyperlinkUrlLabelView : Internals.HyperLinkGestureListener { }
    /// <summary>
    /// Accessibility support for <see cref="ResponseHyperlinkUrlLabelView"/>.
    /// </summary>
    public class ResponseHyperlinkUrlLabelView : Internals.HyperLinkGestureListener { }
    /// <summary>
    /// Accessibility support for <see cref="RequestHyperLinkDetailsViewFrameView"/>.
    /// </summary>
    public class RequestHyperLinkDetailsViewFrameView : Internals.HyperLinkGestureListener { }
    /// <summary>
    /// Accessibility support for <see cref="ResponseHyperLinkDetailsViewFrameView"/>.
    /// </summary>
    public class ResponseHyperLinkDetailsViewFrameView : Internals.HyperLinkGestureListener { }

    /// <summary>
    /// Hyperlink URL label with binding and details view integration.
    /// </summary>
    internal class HyperlinkUrlLabel : Helpers.SfLabel
    {
        #region Fields

        /// <summary>
        /// Set only by GetDetailsFrame; until then, Text changes do not trigger a metadata fetch.
        /// </summary>
        private HyperLinkDetailsViewFrame? hyperLinkDetailsFrame;

        #endregion

        #region Constructor
        public HyperlinkUrlLabel()
        {
            InitializeHyperlinkUrlTextLabel();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Method to get hyperlink details frame and handle gesture recognition.
        /// </summary>
        /// <param name="detailsViewFrame">The hyperlink details view frame.</param>
        internal async void GetDetailsFrame(HyperLinkDetailsViewFrame? detailsViewFrame)
        {
            hyperLinkDetailsFrame = detailsViewFrame;
            // When the binding context is not a hyperlink item, only the frame reference is stored
            // and nothing is fetched.
            AssistHyperlinkItem? message = this.BindingContext as AssistHyperlinkItem;
            if (message is not null)
            {
                // Awaited here, but because this method is async void its callers continue at once
                // and cannot wait for the fetch to finish.
                await hyperLinkDetailsFrame!.GetMetaTagValuesAsync(message!);
            }
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Text follows the Url binding, so a new binding context with a different Url starts a
            // new fetch into the same stored frame.
            if(propertyName == nameof(Text) && hyperLinkDetailsFrame is not null)
            {
                GetDetailsFrame(hyperLinkDetailsFrame);
            }
        }

        #endregion

        #region Private Methods

        private void InitializeHyperlinkUrlTextLabel()
        {
            // WinUI gets a taller line height (1.4) than the other platforms (1.2).
            LineHeight = DeviceInfo.Platform == DevicePlatform.WinUI ? 1.4 : 1.2;
            CharacterSpacing = 0.4;
            // Shows the raw Url as the label text; the underline added below makes it read as a
            // link.
            this.SetBinding(Label.TextProperty, Core.Internals.BindingHelper.CreateBinding<AssistHyperlinkItem, string?>(nameof(AssistHyperlinkItem.Url), (item) => item.Url));
            TextDecorations = TextDecorations.Underline;
            FontSize = 12;
            // Clears any AutomationId set earlier so the binding on the next line supplies the
            // value.
            this.ClearValue(Element.AutomationIdProperty);
            this.SetBinding(Element.AutomationIdProperty, Core.Internals.BindingHelper.CreateBinding<AssistHyperlinkItem, string?>(nameof(AssistHyperlinkItem.Url), (item) => item.Url));
            // Screen readers announce the Url itself as this label's description.
            this.SetBinding(SemanticProperties.DescriptionProperty, Core.Internals.BindingHelper.CreateBinding<AssistHyperlinkItem, string?>(nameof(AssistHyperlinkItem.Url), (item) => item.Url));
        }

        #endregion
    }

    /// <summary>
    /// Hyperlink title label for displaying page title.
    /// </summary>
    internal class HyperlinkTitleLabel : Helpers.SfLabel
    {
        #region Constructor
        public HyperlinkTitleLabel()
        {
            InitializeHyperlinkTitleLabel();
        }

        #endregion

        #region Private Methods

        private void InitializeHyperlinkTitleLabel()
        {
            // Same WinUI split as the URL label, but with 1.5 instead of 1.4.
            LineHeight = DeviceInfo.Platform == DevicePlatform.WinUI ? 1.5 : 1.2;
            FontSize = 12;
            FontAttributes = FontAttributes.Bold;
            // Together with MaxLines = 1, a long page title is cut to one line with an ellipsis at
            // the end.
            LineBreakMode = LineBreakMode.TailTruncation;
            CharacterSpacing = 0.5;
            MaxLines = 1;
        }

        #endregion
    }

    /// <summary>
    /// Hyperlink content label for displaying page description.
    /// </summary>
    internal class HyperlinkContentLabel : Helpers.SfLabel
    {
        #region Constructor
        public HyperlinkContentLabel()
        {
            InitializeHyperlinkContentLabel();
        }

        #endregion

        #region Private Methods

        private void InitializeHyperlinkContentLabel()
        {
            LineHeight = DeviceInfo.Platform == DevicePlatform.WinUI ? 1.5 : 1.2;
            FontSize = 11;
            CharacterSpacing = 0.5;
            // The description may wrap to at most two lines.
            MaxLines = 2;
        }

        #endregion
    }

    /// <summary>
    /// Hyperlink details view frame containing image and metadata.
    /// </summary>
    internal class HyperLinkDetailsViewFrame : Helpers.SfBorder
    {
        #region Fields

        private HyperlinkTitleLabel? hyperlinkTitleLabel;
        private HyperlinkContentLabel? hyperlinkContentLabel;
        private Helpers.SfImage? hyperlinkImage;
        private SfAIAssistView? assistView;
        /// <summary>
        /// The item whose fetch is currently in progress; every await in GetMetaTagValuesAsync
        /// compares against it so results for an older item are dropped.
        /// </summary>
        private AssistHyperlinkItem? currentMessage;

        #endregion

        #region Constructor
        public HyperLinkDetailsViewFrame()
        {
            InitializeHyperLinkDetailsViewFrame();
        }

        #endregion
        #region  Internal Methods
        /// <summary>
        /// Copies the fetched title into both the semantic description and the AutomationId; when
        /// the title is null or empty, nothing changes.
        /// </summary>
        internal void SetDetailsFrameAutomationId()
        {
            if (hyperlinkTitleLabel is not null && !String.IsNullOrEmpty(hyperlinkTitleLabel.Text))
            {
                this.ClearValue(Element.AutomationIdProperty);
                SemanticProperties.SetDescription(this, hyperlinkTitleLabel.Text);
                this.AutomationId = hyperlinkTitleLabel.Text;
            }
        }

        /// <summary>
        /// Method to fetch the images and descriptions for rendering hyperlink details content view.
        /// </summary>
        /// <param name="message">The hyperlink item whose page details are fetched.</param>
        internal async Task GetMetaTagValuesAsync(AssistHyperlinkItem message)
        {
            currentMessage = message;
            // Visibility is restored first because an earlier call may have hidden the frame or
            // the image through HideLinkDetails or HideLinkImage.
            this.IsVisible = true;
            hyperlinkImage!.IsVisible = true;
            try
            {
                // A new HttpClient is created for each fetch and disposed when the method returns.
                using var client = new HttpClient();
                var response = await client.GetAsync(message.Url);
                // If another item started a fetch while this request was in flight, this one stops
                // without touching the UI.
                if (!ReferenceEquals(currentMessage, message))
                {
                    return;
                }

                if (response.IsSuccessStatusCode)
                {
                    // Read the response content as a string
                    var content = await response.Content.ReadAsStringAsync();
                    var responseFromServer = content;
                    // The parsing runs on the thread pool, and ConfigureAwait(true) brings the
                    // continuation back to the captured context before the label is assigned.
                    var title = await Task.Run(() => GetLinkTitle(responseFromServer!)).ConfigureAwait(true);
                    if (!ReferenceEquals(currentMessage, message))
                    {
                        return;
                    }
                    hyperlinkTitleLabel!.Text = title;
                    // GetDescription runs after the title label is set, because when it finds no
                    // description meta tag it returns that label's text.
                    var description = await Task.Run(() => GetDescription(responseFromServer!)).ConfigureAwait(true);
                    if (!ReferenceEquals(currentMessage, message))
                    {
                        return;
                    }
                    hyperlinkContentLabel!.Text = description;
                    // Each of the three parse steps is followed by its own staleness check, so a
                    // newer item can take over between any two of them.
                    var image = await Task.Run(() => GetLinkImage(responseFromServer!)).ConfigureAwait(true);
                    if (!ReferenceEquals(currentMessage, message))
                    {
                        return;
                    }
                    hyperlinkImage!.Source = image;
                    SetDetailsFrameAutomationId();
                    // A null title means the page had no title element, and in that case the whole
                    // frame is hidden.
                    if (hyperlinkTitleLabel!.Text == null)
                    {
                        HideLinkDetails(message);
                    }
                    // A null source means no og:image meta tag matched; only the image is hidden
                    // and the text stays visible.
                    if (hyperlinkImage!.Source == null)
                    {
                        HideLinkImage(message);
                    }
                }
                else
                {
                    // Any non-success status, for example 404, hides the frame and writes the
                    // status code to the console.
                    HideLinkDetails(message);
                    Console.WriteLine($"HTTP request failed with status code: {response.StatusCode}");
                }
            }
            catch (Exception)
            {
                // A failure for an item that is no longer current is ignored, so it cannot hide a
                // frame that now shows another link.
                if (ReferenceEquals(currentMessage, message))
                {
                    HideLinkDetails(message);
                }
            }
        }

        /// <summary>
        /// Stores the view that HideLinkDetails and HideLinkImage need to refresh rows. Without it,
        /// HideLinkDetails still hides the frame but skips the refresh, and HideLinkImage does
        /// nothing at all.
        /// </summary>
        internal void SetHyperlinkContentStyle(SfAIAssistView assistView)
        {
            this.assistView = assistView;

            if (hyperlinkTitleLabel != null)
            {
                // The binding source is the AssistStyle instance itself, so later changes to its
                // hyperlink title color reach the label.
                hyperlinkTitleLabel.SetBinding(
                    Label.TextColorProperty,
                    Core.Internals.BindingHelper.CreateBinding<AssistStyle, Color>(
                        nameof(AssistStyle.AssistViewHyperlinkMetaTitleTextColor),
                        (style) => style.AssistViewHyperlinkMetaTitleTextColor,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        this.assistView.AssistStyle));
            }

            if (hyperlinkContentLabel != null)
            {
                hyperlinkContentLabel.SetBinding(Label.TextColorProperty,
                    Core.Internals.BindingHelper.CreateBinding<AssistStyle, Color>(
                        nameof(AssistStyle.AssistViewHyperlinkDescriptionTextColor),
                        (style) => style.AssistViewHyperlinkDescriptionTextColor,
                        null,
                        BindingMode.Default,
                        null,
                        null,
                        this.assistView.AssistStyle));
            }
        }

        #endregion
        #region Private Methods

        private void InitializeHyperLinkDetailsViewFrame()
        {
            this.Stroke = Colors.Transparent;
            // Fixed height; the 58-unit image sits vertically centered inside it.
            this.HeightRequest = 74;
            this.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle()
            {
                CornerRadius = 4
            };

            // Two columns: a fixed 58-unit column that matches the 58×58 preview image, and a star
            // column for the title and description.
            Grid detailsGridLayout = new Helpers.SfGrid()
            {
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(8, 0, 8, 0),
                ColumnSpacing = 8,
                ColumnDefinitions = new ColumnDefinitionCollection
                            {
                                new ColumnDefinition { Width = 58 },
                                new ColumnDefinition { Width = GridLength.Star },
                            }
            };

            Border linkDetailsPreviewImageBorder = new Helpers.SfBorder()
            {
                Stroke = Colors.Transparent,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle()
                {
                    CornerRadius = 4
                },
                Content = hyperlinkImage = new Helpers.SfImage()
                {
                    Aspect = Aspect.Fill,
                    HeightRequest = 58,
                    WidthRequest = 58
                }
            };

            // The title row sizes to its content and the description takes the remaining height.
            Grid hyperlinkNameDescriptionGridLayout = new Helpers.SfGrid()
            {
                VerticalOptions = LayoutOptions.Center,
                RowSpacing = 2,
                RowDefinitions = new RowDefinitionCollection
                        {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height =GridLength.Star },
                        }
            };

            hyperlinkTitleLabel = new HyperlinkTitleLabel();
            hyperlinkContentLabel = new HyperlinkContentLabel();

            hyperlinkNameDescriptionGridLayout.Add(hyperlinkTitleLabel, 0, 0);
            hyperlinkNameDescriptionGridLayout.Add(hyperlinkContentLabel, 0, 1);
            detailsGridLayout.Add(linkDetailsPreviewImageBorder, 0, 0);
            detailsGridLayout.Add(hyperlinkNameDescriptionGridLayout, 1, 0);

            this.Content = detailsGridLayout;
        }

        /// <summary>
        /// Hides the frame and, when the view, chat, list and data source all exist, refreshes the
        /// row at the message's index in DisplayItems so the row reflects the change.
        /// </summary>
        private void HideLinkDetails(AssistHyperlinkItem message)
        {
            this.IsVisible = false;
            if (assistView != null && assistView.AssistViewChat != null && assistView.AssistViewChat.ChatListView != null && assistView.AssistViewChat.ChatListView.DataSource != null)
            {
                // The index is looked up in DisplayItems, the list as displayed, rather than in
                // the source collection.
                int messageIndex = assistView.AssistViewChat.ChatListView.DataSource.DisplayItems.IndexOf(message);
                assistView.AssistViewChat.ChatListView.RefreshItem(messageIndex, messageIndex, false);
            }
        }

        private void HideLinkImage(AssistHyperlinkItem message)
        {
            if (assistView is not null)
            {
                // AssistViewChat and ChatListView are not null-checked here; only the data source
                // and the image are.
                var dataSource = assistView.AssistViewChat.ChatListView.DataSource;
                if (hyperlinkImage is not null && dataSource is not null)
                {
                    hyperlinkImage.IsVisible = false;
                    int messageIndex = dataSource.DisplayItems.IndexOf(message);
                    assistView.AssistViewChat.ChatListView.RefreshItem(messageIndex, messageIndex, false);
                }
            }
        }

        /// <summary>
        /// Reads the description meta tag from the page HTML, or falls back to the current title
        /// text when it is absent.
        /// </summary>
        private string GetDescription(string htmlCode)
        {
            // Matches either name= or property= followed directly by content=, both in double
            // quotes. For example, <meta property="og:description" content="A summary" yields
            // group 1 "og:description" and group 2 "A summary".
            string pattern = "<meta (?:name|property)=\"(description|og:description)\" content=\"(.*?)\"";
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            System.Text.RegularExpressions.Match m = regex.Match(htmlCode);
            if (m.Success)
            {
                return m.Groups[2].Value;
            }
            // At this point the title label already holds the fetched title, so the description
            // repeats it; it is null when no title was found.
            return hyperlinkTitleLabel!.Text!;
        }

        private string GetLinkTitle(string htmlCode)
        {
            // The lazy group returns the first title element only; for <title>Home</title> it
            // yields "Home".
            string pattern = "<title>(.*?)</title>";
            // Singleline lets the dot match line breaks, so a title split across lines in the HTML
            // still matches, and the line breaks are kept in the result.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            System.Text.RegularExpressions.Match m = regex.Match(htmlCode);
            if (m.Success)
            {
                return m.Groups[1].Value;
            }
            else
            {
                // This runs on a thread-pool thread and touches the label directly. It returns
                // null, which is what triggers HideLinkDetails afterwards.
                hyperlinkTitleLabel!.IsVisible = true;
                return null!;
            }
        }

        /// <summary>
        /// The parameter holds the page HTML, not a URL.
        /// </summary>
        private ImageSource? GetLinkImage(string url)
        {
            // Needs the property attribute before content on the same line, since without
            // Singleline the .*? between them cannot cross a line break.
            string pattern = "<meta property=\"og:image\".*? content=\"(.*?)\"";
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            System.Text.RegularExpressions.Match m = regex.Match(url);
            if (m.Success)
            {
                // The captured content value is passed straight to the Uri constructor and loaded
                // as a remote image.
                return ImageSource.FromUri(new Uri(m.Groups[1].Value));
            }
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Accessibility support for <see cref="RequestAuthorView"/>.
    /// </summary>
    public class RequestAuthorView : ContentView
    {
        #region Internal Methods

        /// <summary>
        /// Binds the author label's color, font attributes, size and family to the matching
        /// request-author properties of the view's AssistStyle. Nothing happens when the label is
        /// null.
        /// </summary>
        internal void SetStyle(SfAIAssistView aiAssistView, Helpers.SfLabel requestAuthorNameLabel)
        {
            if (requestAuthorNameLabel is not null)
            {
                // Each binding uses the AssistStyle instance as its source, so later style changes
                // update the label without calling this method again.
                requestAuthorNameLabel.SetBinding(Label.TextColorProperty, Core.Internals.BindingHelper.CreateBinding<AssistStyle, Color>(nameof(AssistStyle.RequestItemAuthorTextColor), (style) => style.RequestItemAuthorTextColor, null, BindingMode.Default, null, null, aiAssistView.AssistStyle));
                requestAuthorNameLabel.SetBinding(Label.FontAttributesProperty, Core.Internals.BindingHelper.CreateBinding<AssistStyle, FontAttributes>(nameof(AssistStyle.RequestItemAuthorFontAttributes), (style) => style.RequestItemAuthorFontAttributes, null, BindingMode.Default, null, null, aiAssistView.AssistStyle));
                requestAuthorNameLabel.SetBinding(Label.FontSizeProperty, Core.Internals.BindingHelper.CreateBinding<AssistStyle, double>(nameof(AssistStyle.RequestItemAuthorFontSize), (style) => style.RequestItemAuthorFontSize, null, BindingMode.Default, null, null, aiAssistView.AssistStyle));
                requestAuthorNameLabel.SetBinding(Label.FontFamilyProperty, Core.Internals.BindingHelper.CreateBinding<AssistStyle, string?>(nameof(AssistStyle.RequestItemAuthorFontFamily), (style) => style.RequestItemAuthorFontFamily, null, BindingMode.Default, null, null, aiAssistView.AssistStyle));
            }
        }

        #endregion
    }

    /// <summary>
    /// Accessibility support for <see cref="RequestAvatarView"/>.
    /// </summary>
    public class RequestAvatarView : ContentView { }

    /// <summary>
    /// Accessibility support for <see cref="RequestContentView"/>.
    /// </summary>
    public class RequestContentView : ContentView { }
}
