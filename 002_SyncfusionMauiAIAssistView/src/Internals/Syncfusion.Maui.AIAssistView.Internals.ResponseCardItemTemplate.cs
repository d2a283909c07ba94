/*
 * Builds the view for an assistant response that shows a scrollable list of cards. SetStyle
 * applies the base styling, binds the response bubble background to the shared AssistStyle, splits
 * the response grid into an auto-width and a star-width column, and then calls DefineCardTemplate.
 * That method puts a DataTemplate on cardStackView whose factory builds, for each card, a bordered
 * grid of image, title, subtitle, description and a button stack, with a nested template for each
 * button. Appearance bindings use AssistView.AssistStyle as their source, while content bindings
 * read the Card or CardButton being shown, so AssistView and its AssistStyle must both be set
 * before SetStyle runs.
 */
#pragma warning disable
#nullable disable

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Syncfusion.Maui.AIAssistView.Helpers;
using BindingHelper = Syncfusion.Maui.Core.Internals.BindingHelper;
using Color = Microsoft.Maui.Graphics.Color;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace Syncfusion.Maui.AIAssistView.Internals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResponseCardItemTemplate : AssistResponseTemplate
    {
        /// <summary>
        /// InitializeComponent loads the compiled XAML half of this partial class, which declares
        /// the named elements (textMessageBorder, incomingLabel, cardMessageList, responseView,
        /// cardStackView) that SetStyle works on.
        /// </summary>
        public ResponseCardItemTemplate()
        {
            InitializeComponent();
        }

        protected override void SetStyle()
        {
            // Base styling runs first, so if it sets any of the properties below, the values set
            // here replace its values.
            base.SetStyle();
            // The last argument makes AssistView.AssistStyle the binding source, so the bubble
            // background comes from the style object and not from the message item.
            textMessageBorder.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding<AssistStyle, Brush>("ResponseItemBackground", style => style.ResponseItemBackground, null, BindingMode.Default, null, null, AssistView.AssistStyle));
            incomingLabel.SetResponseTextViewStyle(AssistView);
            // On WinUI the card list keeps the platform's default horizontal scroll bar; every
            // other platform hides it.
            cardMessageList.HorizontalScrollBarVisibility = DeviceInfo.Platform == DevicePlatform.WinUI ? ScrollBarVisibility.Default : ScrollBarVisibility.Never;
            // The layout's existing column collection is emptied and then replaced with two
            // columns: the first sized to its content (Auto), the second taking whatever width is
            // left (Star).
            responseView.ColumnDefinitions.Clear();
            responseView.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star },
            };
            // The card template is rebuilt each time SetStyle runs, so its factory captures the
            // AssistView current at that moment.
            DefineCardTemplate();
        }

        private void DefineCardTemplate()
        {
            // The factory runs once per card shown, so every card gets its own fresh tree of
            // views, converters and nested button template.
            DataTemplate cardTemplate = new DataTemplate(() =>
            {
                CardItemView cardItemView = new CardItemView();
                // The new item view is given the AssistView before any of its children are built.
                cardItemView.SetProperties(AssistView);

                SfBorder cardBorder = new SfBorder();
                cardBorder.StrokeShape = new RoundRectangle { CornerRadius = 12 };
                cardBorder.StrokeThickness = 1;
                // Thickness runs left, top, right, bottom, so the card gets 8 units of padding on
                // three sides and 24 below the buttons.
                cardBorder.Padding = new Thickness(8, 8, 8, 24);
                cardBorder.SetBinding(Border.StrokeProperty, BindingHelper.CreateBinding<AssistStyle, Color>("AssistViewCardStroke", style => style.AssistViewCardStroke, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                cardBorder.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding<AssistStyle, Brush>("AssistViewCardBackground", style => style.AssistViewCardBackground, null, BindingMode.Default, null, null, AssistView.AssistStyle));

                SfBorder imageBorder = new SfBorder
                {
                    StrokeShape = new RoundRectangle { CornerRadius = 8 },
                    Stroke = Colors.Transparent,
                };
                imageBorder.HorizontalOptions = LayoutOptions.Start;
                // The image box is 284 wide, the same as the card grid's WidthRequest, so the
                // image spans the card's width; AspectFill crops the picture to fill 284 by 148
                // rather than letterboxing it.
                SfImage cardImage = new SfImage { HeightRequest = 148, WidthRequest = 284, Aspect = Aspect.AspectFill };
                imageBorder.Content = cardImage;
                // Bindings that pass null as the last argument have no explicit source, so they
                // read from the Card that is this item's binding context.
                cardImage.SetBinding(Image.SourceProperty, BindingHelper.CreateBinding<Card, ImageSource>("Image", card => card.Image, null, BindingMode.Default, null, null, null));
                // Whether the image area shows at all comes from CardImageVisibilityConverter
                // applied to the card's Image value; when it is hidden, the Auto-height row 0
                // holds nothing visible.
                imageBorder.SetBinding(VisualElement.IsVisibleProperty, BindingHelper.CreateBinding<Card, ImageSource>("Image", card => card.Image, null, BindingMode.Default, new Syncfusion.Maui.Chat.Internals.CardImageVisibilityConverter(), null, null));

                SfLabel titleLabel = new SfLabel { CharacterSpacing = 0.1, LineBreakMode = LineBreakMode.WordWrap };
                titleLabel.Margin = new Thickness(4, 16, 0, 0);
                // LineHeight is a multiplier of the font's line height: 1.6 on WinUI, 1.2
                // elsewhere; the subtitle and description labels repeat this choice.
                titleLabel.LineHeight = DeviceInfo.Platform == DevicePlatform.WinUI ? 1.6 : 1.2;
                // Title color, size, family and attributes all follow the AssistViewCardTitle
                // properties on the style, while only the text comes from the card.
                titleLabel.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<AssistStyle, Color>("AssistViewCardTitleTextColor", style => style.AssistViewCardTitleTextColor, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                titleLabel.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding<AssistStyle, double>("AssistViewCardTitleFontSize", style => style.AssistViewCardTitleFontSize, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                titleLabel.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding<AssistStyle, string>("AssistViewCardTitleFontFamily", style => style.AssistViewCardTitleFontFamily, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                titleLabel.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding<AssistStyle, FontAttributes>("AssistViewCardTitleFontAttributes", style => style.AssistViewCardTitleFontAttributes, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                titleLabel.SetBinding(Label.TextProperty, BindingHelper.CreateBinding<Card, string>("Title", card => card.Title, null, BindingMode.Default, null, null, null));

                SfLabel subtitleLabel = new SfLabel { CharacterSpacing = 0.25, LineBreakMode = LineBreakMode.WordWrap };
                subtitleLabel.Margin = new Thickness(4, 6, 0, 0);
                subtitleLabel.LineHeight = DeviceInfo.Platform == DevicePlatform.WinUI ? 1.6 : 1.2;
                subtitleLabel.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<AssistStyle, Color>("AssistViewCardSubtitleTextColor", style => style.AssistViewCardSubtitleTextColor, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                subtitleLabel.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding<AssistStyle, double>("AssistViewCardSubtitleFontSize", style => style.AssistViewCardSubtitleFontSize, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                subtitleLabel.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding<AssistStyle, string>("AssistViewCardSubtitleFontFamily", style => style.AssistViewCardSubtitleFontFamily, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                subtitleLabel.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding<AssistStyle, FontAttributes>("AssistViewCardSubtitleFontAttributes", style => style.AssistViewCardSubtitleFontAttributes, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                subtitleLabel.SetBinding(Label.TextProperty, BindingHelper.CreateBinding<Card, string>("Subtitle", card => card.Subtitle, null, BindingMode.Default, null, null, null));
                // The subtitle's visibility is driven by CardSubTitleVisibilityConverter on the
                // same Subtitle value that supplies its text.
                subtitleLabel.SetBinding(VisualElement.IsVisibleProperty, BindingHelper.CreateBinding<Card, string>("Subtitle", card => card.Subtitle, null, BindingMode.Default, new Syncfusion.Maui.Chat.Internals.CardSubTitleVisibilityConverter(), null, null));

                SfLabel descriptionLabel = new SfLabel { CharacterSpacing = 0.25, LineBreakMode = LineBreakMode.WordWrap };
                descriptionLabel.Margin = new Thickness(4, 8, 0, 0);
                descriptionLabel.LineHeight = DeviceInfo.Platform == DevicePlatform.WinUI ? 1.6 : 1.2;
                descriptionLabel.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<AssistStyle, Color>("AssistViewCardDescriptionTextColor", style => style.AssistViewCardDescriptionTextColor, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                descriptionLabel.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding<AssistStyle, double>("AssistViewCardDescriptionFontSize", style => style.AssistViewCardDescriptionFontSize, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                descriptionLabel.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding<AssistStyle, string>("AssistViewCardDescriptionFontFamily", style => style.AssistViewCardDescriptionFontFamily, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                descriptionLabel.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding<AssistStyle, FontAttributes>("AssistViewCardDescriptionFontAttributes", style => style.AssistViewCardDescriptionFontAttributes, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                descriptionLabel.SetBinding(Label.TextProperty, BindingHelper.CreateBinding<Card, string>("Description", card => card.Description, null, BindingMode.Default, null, null, null));

                // Nested template for each entry in the button stack; it is built inside the card
                // factory and captures AssistView from the surrounding method.
                DataTemplate buttonTemplate = new DataTemplate(() =>
                {
                    CardButtonView cardButtonView = new CardButtonView { Padding = 0 };
                    cardButtonView.SetProperties(AssistView);

                    // A 240 by 40 border with a corner radius of 20 (half of the height) draws a
                    // pill-shaped button.
                    SfBorder buttonBorder = new SfBorder
                    {
                        StrokeShape = new RoundRectangle { CornerRadius = 20 },
                        WidthRequest = 240,
                        HeightRequest = 40,
                        StrokeThickness = 1,
                    };
                    buttonBorder.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding<AssistStyle, Brush>("AssistViewCardButtonBackground", style => style.AssistViewCardButtonBackground, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                    buttonBorder.SetBinding(Border.StrokeProperty, BindingHelper.CreateBinding<AssistStyle, Color>("AssistViewCardButtonStroke", style => style.AssistViewCardButtonStroke, null, BindingMode.Default, null, null, AssistView.AssistStyle));

                    Syncfusion.Maui.Core.SfChip buttonChip = new Syncfusion.Maui.Core.SfChip();
                    buttonChip.Stroke = Colors.Transparent;
                    // The chip only displays the title; with InputTransparent it does not take
                    // input itself, so touches fall through to the CardButtonView that wraps it.
                    buttonChip.InputTransparent = true;
                    buttonChip.SetBinding(Syncfusion.Maui.Core.ButtonBase.TextColorProperty, BindingHelper.CreateBinding<AssistStyle, Color>("AssistViewCardButtonTextColor", style => style.AssistViewCardButtonTextColor, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                    buttonChip.SetBinding(Syncfusion.Maui.Core.ButtonBase.FontSizeProperty, BindingHelper.CreateBinding<AssistStyle, double>("AssistViewCardButtonFontSize", style => style.AssistViewCardButtonFontSize, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                    buttonChip.SetBinding(Syncfusion.Maui.Core.ButtonBase.FontFamilyProperty, BindingHelper.CreateBinding<AssistStyle, string>("AssistViewCardButtonFontFamily", style => style.AssistViewCardButtonFontFamily, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                    buttonChip.SetBinding(Syncfusion.Maui.Core.ButtonBase.FontAttributesProperty, BindingHelper.CreateBinding<AssistStyle, FontAttributes>("AssistViewCardButtonFontAttributes", style => style.AssistViewCardButtonFontAttributes, null, BindingMode.Default, null, null, AssistView.AssistStyle));
                    // The chip text comes from the CardButton bound to this entry, not from the
                    // Card.
                    buttonChip.SetBinding(Syncfusion.Maui.Core.ButtonBase.TextProperty, BindingHelper.CreateBinding<CardButton, string>("Title", button => button.Title, null, BindingMode.Default, null, null, null));
                    buttonBorder.Content = buttonChip;

                    // Any AutomationId already held by the view is cleared before the binding is
                    // set, so the button's Title becomes its automation identifier.
                    cardButtonView.ClearValue(Element.AutomationIdProperty);
                    cardButtonView.SetBinding(Element.AutomationIdProperty, BindingHelper.CreateBinding<CardButton, string>("Title", cardButton => cardButton.Title, null, BindingMode.Default, null, null, null));
                    // The same Title also feeds SemanticProperties.Description, which screen
                    // readers announce for the button.
                    cardButtonView.SetBinding(SemanticProperties.DescriptionProperty, BindingHelper.CreateBinding<CardButton, string>("Title", cardButton => cardButton.Title, null, BindingMode.Default, null, null, null));
                    cardButtonView.Content = buttonBorder;
                    return cardButtonView;
                });

                Syncfusion.Maui.Chat.Internals.CardButtonStack buttonStack = new Syncfusion.Maui.Chat.Internals.CardButtonStack();
                buttonStack.Margin = new Thickness(0, 16, 0, 0);
                // With VerticalOptions End inside its Auto row the stack sits at the bottom of its
                // cell, below the description.
                buttonStack.VerticalOptions = LayoutOptions.End;
                // Every item in this stack's bound items is rendered with buttonTemplate.
                BindableLayout.SetItemTemplate(buttonStack, buttonTemplate);

                SfGrid cardGrid = new SfGrid { WidthRequest = 284 };
                // Five rows: image, title, subtitle and button stack are sized to content, while
                // the description row is Star and takes any spare height, which pushes the buttons
                // toward the bottom of the card.
                cardGrid.RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                };
                cardGrid.Children.Add(imageBorder);
                cardGrid.Children.Add(titleLabel);
                cardGrid.Children.Add(subtitleLabel);
                cardGrid.Children.Add(descriptionLabel);
                cardGrid.Children.Add(buttonStack);
                // Each child is assigned its row after all five are added; the row order must
                // match the five row definitions above.
                Grid.SetRow(imageBorder, 0);
                Grid.SetRow(titleLabel, 1);
                Grid.SetRow(subtitleLabel, 2);
                Grid.SetRow(descriptionLabel, 3);
                Grid.SetRow(buttonStack, 4);
                cardBorder.Content = cardGrid;

                // As with the buttons, a locally set AutomationId is cleared so the card's Title
                // becomes both its automation identifier and its screen-reader description.
                cardItemView.ClearValue(Element.AutomationIdProperty);
                cardItemView.SetBinding(Element.AutomationIdProperty, BindingHelper.CreateBinding<Card, string>("Title", card => card.Title, null, BindingMode.Default, null, null, null));
                cardItemView.SetBinding(SemanticProperties.DescriptionProperty, BindingHelper.CreateBinding<Card, string>("Title", card => card.Title, null, BindingMode.Default, null, null, null));
                cardItemView.Content = cardBorder;
                return cardItemView;
            });

            // Every card in cardStackView's bound items is rendered through cardTemplate, so this
            // call must come after the template has been fully defined.
            BindableLayout.SetItemTemplate(cardStackView, cardTemplate);
        }
    }
}
