/*
 * Renders an incoming hyperlink chat message with a preview of the linked page. SetStyle binds the
 * bubble, link and preview colors to the chat's ChatStyle. Each time the binding context becomes a
 * hyperlink message with a URL, the page is downloaded and its title, description and image are
 * written into the details frame. Results are discarded if the template was rebound to another
 * message during the download. When no title comes out, HideLinkDetails collapses the preview and
 * asks the list view to refresh that message's row.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Chat.Internals;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.DataSource;

namespace Syncfusion.Maui.Chat.Internals
{
    public partial class HyperlinkMessageTemplate : BaseMessageTemplate
    {

    public HyperlinkMessageTemplate ()
            {
                InitializeComponent();
            }

        /// <summary>
        /// Calls the base styling first, then overrides shape, background and colors for the
        /// incoming look, so these settings win over whatever the base applied.
        /// </summary>
        protected override void SetStyle()
        {
            base.SetStyle();
            this.actualMessageBorder.IsVisible = true;
            this.textMessageBorder.StrokeShape = new  Microsoft.Maui.Controls.Shapes.RoundRectangle ()
            {
                CornerRadius = SfChatHelpers.GetBorderShape(Chat, "Incoming", 8)
            };

            // The background binding is skipped when the helper reports that this template type
            // takes its background from resources.
            if(!SfChatHelpers.ShouldApplyBackgroundFromResources(GetType().ToString()))
            {
                // Bound to the chat's ChatStyle object rather than copied, so a later change to
                // IncomingMessageBackground updates the bubble.
                this.textMessageContainer.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding<ChatStyle, Brush>(nameof(ChatStyle.IncomingMessageBackground), style => style.IncomingMessageBackground, source: this.Chat.ChatStyle));
            }
            this.IncomingMessageTextView.SetStyle(this.Chat);
            this.hyperlinkUrlLabel.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<ChatStyle, Color>(nameof(ChatStyle.IncomingHyperlinkColor), style => style.IncomingHyperlinkColor, source: this.Chat.ChatStyle));
            this.hyperlinkDetailsFrame.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding<ChatStyle, Brush>(nameof(ChatStyle.HyperlinkDescriptionBackground), style => style.HyperlinkDescriptionBackground, source: this.Chat.ChatStyle));
            this.hyperlinkDetailsFrame.SetHyperlinkContentStyle(this.Chat);
        }
        /// <summary>
        /// Runs on every rebind; the fetch result arrives later and is applied only while this
        /// template still shows the same message.
        /// </summary>
        protected async override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (this.BindingContext is IHyperlinkMessage message)
            {
                // An empty or null URL hides the preview grid and sends no request.
                if (!string.IsNullOrEmpty(message.Url))
                {
                    this.linkDetailsGrid.IsVisible = true;
                    // Control returns to the framework at the first await inside the fetch; the
                    // preview is filled in later.
                    await GetMetaTagValuesAsync(message);
                }
                else
                {
                    this.linkDetailsGrid.IsVisible = false;
                }
            }
        }

        async Task GetMetaTagValuesAsync(IHyperlinkMessage message)
        {
            try
            {
                using HttpClient client = new HttpClient();
                // Captured once so every later step writes into the same frame instance.
                HyperlinkDetailsViewFrame hyperlinkDetailsViewFrame = this.hyperlinkDetailsFrame;
                HttpResponseMessage response = await client.GetAsync(message.Url);

                // On a non-success status only a console line is written; the labels keep whatever
                // text they had.
                if (response.IsSuccessStatusCode)
                {
                    var responseFromServer = await response.Content.ReadAsStringAsync();
                    // Checked after both awaits: if the template now shows a different message,
                    // the page belongs to the old one and is ignored.
                    if (!ReferenceEquals(this.BindingContext, message))
                    {
                        return;
                    }

                    if (hyperlinkDetailsViewFrame.HyperlinkTitleLabel != null)
                    {
                        hyperlinkDetailsViewFrame.HyperlinkTitleLabel.Text = hyperlinkDetailsViewFrame.GetLinkTitle(responseFromServer);
                    }

                    if (hyperlinkDetailsViewFrame.HyperlinkContentLabel != null)
                    {
                        hyperlinkDetailsViewFrame.HyperlinkContentLabel.Text = hyperlinkDetailsViewFrame.GetDescription(responseFromServer);
                    }

                    string imageUrl = hyperlinkDetailsViewFrame.GetLinkImage(responseFromServer);

                    if (hyperlinkDetailsViewFrame.ImageBorder != null && hyperlinkDetailsViewFrame.HyperlinkImage != null)
                    {
                        // The image is shown only for a non-empty URL starting with "https"; any
                        // other value hides the image border.
                        if (!string.IsNullOrEmpty(imageUrl) && imageUrl.StartsWith("https"))
                        {
                            hyperlinkDetailsViewFrame.HyperlinkImage.Source = ImageSource.FromUri(new Uri(imageUrl));
                            hyperlinkDetailsViewFrame.ImageBorder.IsVisible = true;
                        }
                        else
                        {
                            hyperlinkDetailsViewFrame.ImageBorder.IsVisible = false;
                        }
                    }
                    hyperlinkDetailsViewFrame.SetDetailsFrameAutomationId();

                    // The title decides the outcome: empty hides the preview and refreshes the
                    // row, any other text shows the details view.
                    if (hyperlinkDetailsViewFrame.HyperlinkTitleLabel != null)
                    {
                        if (string.IsNullOrEmpty(hyperlinkDetailsViewFrame.HyperlinkTitleLabel.Text))
                        {
                            this.HideLinkDetails(message);
                        }
                        else
                        {
                            this.incomingHyperLinkDetailsViewFrameView.IsVisible = true;
                        }
                    }
                }
                else
                {
                    Console.WriteLine($"HTTP request failed with status code: {response.StatusCode}");
                }
            }
            catch (Exception)
            {
                // Any failure in the request, the read or the parsing ends here, so no exception
                // reaches the async void caller; the preview is hidden and the row redrawn while
                // the template still shows that message.
                if (ReferenceEquals(this.BindingContext, message))
                {
                    this.HideLinkDetails(message);
                }
            }
        }

        /// <summary>
        /// Hides the image border, then hides the details view only when the title is empty, so a
        /// title from an earlier successful fetch keeps the view visible.
        /// </summary>
        void HideLinkDetails(IHyperlinkMessage message)
        {
            SfBorder? imageBorder = this.hyperlinkDetailsFrame.ImageBorder;
            if (imageBorder != null)
            {
                imageBorder.IsVisible = false;
            }

            HyperlinkTitleLabel? linkTitle = this.hyperlinkDetailsFrame.HyperlinkTitleLabel;
            if (linkTitle != null && string.IsNullOrEmpty(linkTitle.Text))
            {
                this.incomingHyperLinkDetailsViewFrameView.IsVisible = false;
            }

            // The row refresh runs only when the list's data source is a DataSource, whose
            // DisplayItems supplies the message's display index.
            if (this.Chat.ChatListView.DataSource is Syncfusion.Maui.DataSource.DataSource dataSource)
            {
                int index = dataSource.DisplayItems.IndexOf(message);
                // Start and end index are equal, so only the row holding this message is
                // refreshed.
                this.Chat.ChatListView.RefreshItem(index, index, false);
            }
        }
    }
}
