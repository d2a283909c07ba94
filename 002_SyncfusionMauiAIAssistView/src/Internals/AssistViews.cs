/*
 * Builds the inner views of the assist view's item templates: text, author, error and
 * suggestion-header views, suggestion chips, the action rows of responses and requests, and
 * tap-handling views for images, links, cards and card buttons. Most views are filled by a
 * SetStyle or SetProperties call that receives the owning SfAIAssistView; their look binds to that
 * view's AssistStyle object as source, while data bindings such as Text or ErrorMessage carry no
 * source and resolve against the item the view inherits as binding context. Taps never keep an
 * item: they look it up from a binding context at tap time and pass it to a Raise method of the
 * assist view. AssistViewStyles holds the shared label, icon and context-lookup builders.
 */
using Microsoft.Maui.ApplicationModel;
using Syncfusion.Maui.AIAssistView.Helpers;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Popup;

namespace Syncfusion.Maui.AIAssistView.Internals
{
    #region Text, author, error and header views

    /// <summary>Shows a request's text in the request style.</summary>
    internal class RequestTextView : ContentView
    {
        /// <summary>
        /// The true flag picks the request colors and fonts in TextLabel; the response view passes
        /// false for the response ones.
        /// </summary>
        internal void SetRequestTextViewStyle(SfAIAssistView view) => Content = AssistViewStyles.TextLabel(view.AssistStyle, nameof(IAssistItem.Text), true);
    }

    /// <summary>Shows a response's text in the response style.</summary>
    internal class ResponseTextView : ContentView
    {
        internal void SetResponseTextViewStyle(SfAIAssistView view) => Content = AssistViewStyles.TextLabel(view.AssistStyle, nameof(IAssistItem.Text), false);
    }

    /// <summary>Holds the author name of a response.</summary>
    internal class ResponseAuthorView : ContentView
    {
        /// <summary>
        /// Styles a label it is handed instead of setting Content, so only the author color, size,
        /// family and attributes are bound here; the label's text and placement are left to the
        /// caller.
        /// </summary>
        internal void SetStyle(SfAIAssistView view, SfLabel label)
        {
            var style = view.AssistStyle;
            label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(AssistStyle.ResponseItemAuthorTextColor), static (AssistStyle s) => s.ResponseItemAuthorTextColor, source: style));
            label.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding(nameof(AssistStyle.ResponseItemAuthorFontSize), static (AssistStyle s) => s.ResponseItemAuthorFontSize, source: style));
            label.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding(nameof(AssistStyle.ResponseItemAuthorFontFamily), static (AssistStyle s) => s.ResponseItemAuthorFontFamily, source: style));
            label.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding(nameof(AssistStyle.ResponseItemAuthorFontAttributes), static (AssistStyle s) => s.ResponseItemAuthorFontAttributes, source: style));
        }
    }

    /// <summary>Shows a response's error: the error icon and the item's ErrorMessage.</summary>
    internal class ErrorMessageView : ContentView
    {
        /// <summary>
        /// Builds new content on each call: an icon label whose glyph, color, font and size all
        /// come from the style, next to a text label for the message, eight units apart.
        /// </summary>
        internal void SetStyle(SfAIAssistView view)
        {
            var style = view.AssistStyle;
            var icon = new SfLabel { VerticalOptions = LayoutOptions.Center };
            icon.SetBinding(Label.TextProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewErrorIcon), static (AssistStyle s) => s.AssistViewErrorIcon, source: style));
            icon.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewErrorIconColor), static (AssistStyle s) => s.AssistViewErrorIconColor, source: style));
            icon.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewErrorIconFontFamily), static (AssistStyle s) => s.AssistViewErrorIconFontFamily, source: style));
            icon.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewErrorIconFontSize), static (AssistStyle s) => s.AssistViewErrorIconFontSize, source: style));
            var text = new SfLabel { VerticalOptions = LayoutOptions.Center };
            // No source is given, so ErrorMessage is read from the item the view inherits as
            // binding context, unlike the style bindings around it.
            text.SetBinding(Label.TextProperty, new Binding(nameof(IAssistItem.ErrorMessage)));
            text.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewErrorMessageTextColor), static (AssistStyle s) => s.AssistViewErrorMessageTextColor, source: style));
            text.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewErrorMessageFontSize), static (AssistStyle s) => s.AssistViewErrorMessageFontSize, source: style));
            text.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewErrorMessageFontFamily), static (AssistStyle s) => s.AssistViewErrorMessageFontFamily, source: style));
            Content = new HorizontalStackLayout { Spacing = 8, Children = { icon, text } };
        }
    }

    /// <summary>Shows the header text above a response's suggestions.</summary>
    internal class SuggestionHeaderView : ContentView
    {
        internal void SetStyle(SfAIAssistView view)
        {
            var style = view.AssistStyle;
            var label = new SfLabel();
            label.SetBinding(Label.TextProperty, new Binding(nameof(AssistItem.SuggestionHeaderText)));
            label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(AssistStyle.SuggestionHeaderTextColor), static (AssistStyle s) => s.SuggestionHeaderTextColor, source: style));
            label.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding(nameof(AssistStyle.SuggestionHeaderFontSize), static (AssistStyle s) => s.SuggestionHeaderFontSize, source: style));
            label.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding(nameof(AssistStyle.SuggestionHeaderFontFamily), static (AssistStyle s) => s.SuggestionHeaderFontFamily, source: style));
            label.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding(nameof(AssistStyle.SuggestionHeaderFontAttributes), static (AssistStyle s) => s.SuggestionHeaderFontAttributes, source: style));
            // The background is bound on the whole header view, not the label, so the header's
            // full area takes the style's color.
            SetBinding(BackgroundProperty, BindingHelper.CreateBinding(nameof(AssistStyle.SuggestionHeaderBackground), static (AssistStyle s) => s.SuggestionHeaderBackground, source: style));
            Content = label;
        }
    }

    /// <summary>Hosts the suggestion chips of a response.</summary>
    internal class ResponseSuggestionView : ContentView
    {
        /// <summary>
        /// Shows each suggestion's text in a chip styled by the assist view, laid out as the item's suggestion
        /// orientation says.
        /// </summary>
        internal void DefineSuggestionTemplateAndSetStyle(SfAIAssistView view, AssistViewChipGroup chipGroup, SfFlexLayout layout)
        {
            var style = view.AssistStyle;
            // The template factory runs once per chip, so each chip gets its own label with its
            // own bindings, all to the same style object.
            chipGroup.ItemTemplate = new DataTemplate(() =>
            {
                var label = new SfLabel { Padding = new Thickness(12, 6) };
                label.SetBinding(Label.TextProperty, new Binding(nameof(ISuggestion.Text)));
                label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewSuggestionListItemTextColor), static (AssistStyle s) => s.AssistViewSuggestionListItemTextColor, source: style));
                label.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewSuggestionListItemFontSize), static (AssistStyle s) => s.AssistViewSuggestionListItemFontSize, source: style));
                label.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewSuggestionListItemFontFamily), static (AssistStyle s) => s.AssistViewSuggestionListItemFontFamily, source: style));
                label.SetBinding(BackgroundProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewSuggestionListItemBackground), static (AssistStyle s) => s.AssistViewSuggestionListItemBackground, source: style));
                return label;
            });
            // Wrapping lets chips that do not fit flow onto a further row or column instead of
            // being cut off.
            layout.Wrap = FlexWrap.Wrap;
            // Direction follows the item's Suggestion: the converter gives Column for a vertical
            // orientation and Row for any other case, including no suggestion at all.
            layout.SetBinding(FlexLayout.DirectionProperty, new Binding(nameof(AssistItem.Suggestion), converter: new FlexDirectionConverter()));
            SetBinding(BackgroundProperty, BindingHelper.CreateBinding(nameof(AssistStyle.AssistViewSuggestionListBackground), static (AssistStyle s) => s.AssistViewSuggestionListBackground, source: style));
        }

        private sealed class FlexDirectionConverter : OneWayConverter
        {
            /// <summary>
            /// Same rule as the suggestion orientation converter, but yields a FlexDirection for
            /// the flex layout.
            /// </summary>
            public override object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) =>
                (value as AssistItemSuggestion)?.Orientation == SuggestionsOrientation.Vertical ? FlexDirection.Column : FlexDirection.Row;
        }
    }

    internal class ResponseAvatarView : ContentView;

    internal class ResponseContentView : ContentView;

    internal class ResponseCardView : ContentView;

    internal class ResponseLoaderView : ContentView;

    #endregion

    #region Actions

    /// <summary>The actions under a response: copy, retry, like and dislike.</summary>
    internal class ResponseActionsView : ContentView
    {
        internal void SetStyle(SfAIAssistView view)
        {
            // The item is read from BindingContext when an icon is tapped, not when the row is
            // built, so the row acts on whatever item it shows at that moment; with no item
            // context a tap does nothing.
            IAssistItem? Item() => BindingContext as IAssistItem;
            Content = new HorizontalStackLayout
            {
                Spacing = 4,
                Children =
                {
                    AssistViewStyles.ActionIcon(view, "\uE737", "Copy", () => { if (Item() is { } i) view.RaiseCopyCommand(i); }),
                    AssistViewStyles.ActionIcon(view, "\uE72C", "Retry", () => { if (Item() is { } i) view.RaiseRetryCommand(i); }),
                    AssistViewStyles.ActionIcon(view, "\uE738", "Like", () => { if (Item() is { } i) view.RaiseRatingChangedCommand(i, true); }),
                    AssistViewStyles.ActionIcon(view, "\uE739", "Dislike", () => { if (Item() is { } i) view.RaiseRatingChangedCommand(i, false); }),
                },
            };
        }
    }

    /// <summary>The actions shown beside a request while it is hovered: edit and copy.</summary>
    internal class RequestActionsView : SfPopup
    {
        public RequestActionsView()
        {
            // With no header, footer or animation the popup shows only the row of action icons.
            ShowHeader = false;
            ShowFooter = false;
            AnimationMode = PopupAnimationMode.None;
        }

        internal void SetStyle(SfAIAssistView view, AssistRequestTemplate template)
        {
            // The item comes from the request template's binding context, so both icons act on the
            // request that template shows at tap time.
            IAssistItem? Item() => template.BindingContext as IAssistItem;
            Content = new HorizontalStackLayout
            {
                Spacing = 4,
                Children =
                {
                    AssistViewStyles.ActionIcon(view, "\uE73A", "Edit", () => { if (Item() is { } i) view.RaiseEditRequest(i); }),
                    AssistViewStyles.ActionIcon(view, "\uE737", "Copy", () => { if (Item() is { } i) view.RaiseCopyCommand(i); }),
                },
            };
            // Built hidden; IsVisible has to be set true for the edit and copy icons to appear.
            IsVisible = false;
        }
    }

    #endregion

    #region Image, link and card views

    /// <summary>Shows an image item's picture; tapping it raises ImageTapped.</summary>
    public class AssistImageView : ContentView
    {
        internal void SetProperties(SfAIAssistView view)
        {
            var image = new SfImage();
            // Source and Aspect bind to the image item through the inherited binding context; the
            // picture's size is not set here.
            image.SetBinding(Image.SourceProperty, new Binding(nameof(AssistImageItem.Source)));
            image.SetBinding(Image.AspectProperty, new Binding(nameof(AssistImageItem.Aspect)));
            Content = image;
            // Clearing first means a second call replaces the tap handler instead of adding
            // another one that would raise ImageTapped again for the same tap.
            GestureRecognizers.Clear();
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { if (BindingContext is AssistImageItem item) view.RaiseImageTapped(item); }) });
        }
    }

    /// <summary>Base of the link parts of a hyperlink item; tapping one opens the link.</summary>
    public class HyperLinkGestureListener : ContentView
    {
        public HyperLinkGestureListener()
        {
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // A link opens only when the context is a hyperlink item whose Url is
                    // non-empty and parses as an absolute URI; a relative path or any other
                    // context makes the tap do nothing.
                    if (BindingContext is AssistHyperlinkItem { Url: { Length: > 0 } url } && Uri.TryCreate(url, UriKind.Absolute, out var uri))
                        Launcher.OpenAsync(uri);
                }),
            });
        }
    }

    /// <summary>A card of a card item; tapping it raises CardTapped for the card.</summary>
    internal class CardItemView : ContentView
    {
        internal void SetProperties(SfAIAssistView view)
        {
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // The view's own binding context is the Card, so the card item is found by
                    // walking up the parents to the first context that is an AssistCardItem;
                    // CardTapped gets no button for a card tap.
                    if (AssistViewStyles.Find<AssistCardItem>(this) is { } item)
                        view.RaiseCardTapped(item, BindingContext as Card, null);
                }),
            });
        }
    }

    /// <summary>An action button of a card; tapping it raises CardTapped for the button.</summary>
    internal class CardButtonView : ContentView
    {
        internal void SetProperties(SfAIAssistView view)
        {
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // The view's own context is the CardButton, so both the enclosing Card and the
                    // card item are found by walking up the parents; the button goes along as the
                    // third argument.
                    if (AssistViewStyles.Find<AssistCardItem>(this) is { } item)
                        view.RaiseCardTapped(item, AssistViewStyles.Find<Card>(this), BindingContext as CardButton);
                }),
            });
        }
    }

    /// <summary>Template of a hyperlink request: the request text above its link.</summary>
    internal class RequestHyperlinkItemTemplate : AssistRequestTemplate
    {
        private readonly RequestTextView textView = new();
        private readonly HyperlinkUrlLabel urlLabel = new();
        private readonly SfBorder border;

        public RequestHyperlinkItemTemplate()
        {
            // A zero-thickness transparent stroke leaves only the background and the 4-unit
            // rounded corners visible around the text and link.
            border = new SfBorder { StrokeThickness = 0, Stroke = Colors.Transparent, StrokeShape = new RoundRectangle { CornerRadius = 4 }, Content = new VerticalStackLayout { Spacing = 4, Children = { textView, new RequestHyperlinkUrlLabelView { Content = urlLabel } } } };
            ActualMessageView = new ContentView { Content = border };
        }

        protected override void SetStyle()
        {
            // AssistView must be set by now, since its AssistStyle is the source of the request
            // background, link color and text style bound below.
            base.SetStyle();
            border.SetBinding(BackgroundProperty, BindingHelper.CreateBinding(nameof(AssistStyle.RequestItemBackground), static (AssistStyle s) => s.RequestItemBackground, source: AssistView.AssistStyle));
            urlLabel.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(AssistStyle.RequestHyperlinkColor), static (AssistStyle s) => s.RequestHyperlinkColor, source: AssistView.AssistStyle));
            textView.SetRequestTextViewStyle(AssistView);
        }
    }

    #endregion

    /// <summary>Shared builders of the item views.</summary>
    internal static class AssistViewStyles
    {
        /// <summary>A label showing the bound path in the request or response item style.</summary>
        internal static SfLabel TextLabel(AssistStyle style, string path, bool request)
        {
            // Word wrapping breaks long texts between words over several lines instead of cutting
            // them off.
            var label = new SfLabel { Padding = new Thickness(12, 8), LineBreakMode = LineBreakMode.WordWrap };
            label.SetBinding(Label.TextProperty, new Binding(path));
            if (request)
            {
                label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(AssistStyle.RequestItemTextColor), static (AssistStyle s) => s.RequestItemTextColor, source: style));
                label.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding(nameof(AssistStyle.RequestItemFontSize), static (AssistStyle s) => s.RequestItemFontSize, source: style));
                label.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding(nameof(AssistStyle.RequestItemFontFamily), static (AssistStyle s) => s.RequestItemFontFamily, source: style));
                label.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding(nameof(AssistStyle.RequestItemFontAttributes), static (AssistStyle s) => s.RequestItemFontAttributes, source: style));
            }
            else
            {
                label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(AssistStyle.ResponseItemTextColor), static (AssistStyle s) => s.ResponseItemTextColor, source: style));
                label.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding(nameof(AssistStyle.ResponseItemFontSize), static (AssistStyle s) => s.ResponseItemFontSize, source: style));
                label.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding(nameof(AssistStyle.ResponseItemFontFamily), static (AssistStyle s) => s.ResponseItemFontFamily, source: style));
                label.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding(nameof(AssistStyle.ResponseItemFontAttributes), static (AssistStyle s) => s.ResponseItemFontAttributes, source: style));
            }

            return label;
        }

        /// <summary>
        /// An icon (a glyph of the MauiMaterialAssets font) with an accessibility description that runs the action when
        /// tapped.
        /// </summary>
        internal static View ActionIcon(SfAIAssistView view, string glyph, string description, Action action)
        {
            // A fixed 32 by 32 target around a size-16 glyph of the named font; only the color
            // follows the style, as the normal action icon color.
            var icon = new SfLabel { Text = glyph, FontFamily = "MauiMaterialAssets", FontSize = 16, WidthRequest = 32, HeightRequest = 32, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
            icon.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding(nameof(AssistStyle.NormalActionViewIconColor), static (AssistStyle s) => s.NormalActionViewIconColor, source: view.AssistStyle));
            // The glyph is not readable text, so the description gives screen readers a name for
            // the icon.
            SemanticProperties.SetDescription(icon, description);
            icon.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(action) });
            return icon;
        }

        /// <summary>The nearest binding context of the given type, from the view up through its parents.</summary>
        internal static T? Find<T>(Element? element) where T : class
        {
            // Starts at the element itself and climbs through Parent, returning the first binding
            // context of type T; a null element, or reaching the root with no match, gives null.
            for (; element != null; element = element.Parent)
                if (element.BindingContext is T found)
                    return found;
            return null;
        }
    }
}
