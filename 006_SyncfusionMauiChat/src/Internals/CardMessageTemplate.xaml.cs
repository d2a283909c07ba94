using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Chat.Helpers;
using Syncfusion.Maui.Core;
using System;
using System.ComponentModel;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat.Internals
{
    /// <summary>
    /// Represents view for incoming messages.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA2214:Do not call overridable methods in constructors", Justification = "Setting style after calling initializecomponent")]
    public partial class CardMessageTemplate : BaseMessageTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CardMessageTemplate"/> class.
        /// </summary>
        public CardMessageTemplate() : base()
        {
            InitializeComponent();
            SemanticProperties.SetDescription(incomingCardView, "Cards");
        }
        /// <inheritdoc/>
        protected override void SetStyle()
        {
            if (this.Chat == null)
            {
                return;
            }
            base.SetStyle();
            this.actualMessageBorder.IsVisible = true;
            this.textMessageBorder.StrokeShape = new RoundRectangle() { CornerRadius = SfChatHelpers.GetBorderShape(this.Chat, "Incoming", 8) };
            if(!SfChatHelpers.ShouldApplyBackgroundFromResources(this.GetType().ToString()))
            {
                this.textMessageBorder.SetBinding(BackgroundProperty, BindingHelper.CreateBinding<ChatStyle, Brush>("IncomingMessageBackground", (style) => style.IncomingMessageBackground, source: this.Chat.ChatStyle));
            }
            this.IncomingMessageTextView.SetStyle(this.Chat);
            this.textMessageBorder.Margin = new Thickness(0, 0, (this.Chat.ChatListView.Width + 48) * 0.2, 0);
            this.mainGrid.ColumnDefinitions.Clear();
            this.mainGrid.ColumnDefinitions = new ColumnDefinitionCollection() { new ColumnDefinition() { Width = GridLength.Auto }, new ColumnDefinition() { Width = GridLength.Star } };
            this.DefineCardTemplate();
            this.incomingCardView.SetBinding(IsVisibleProperty, BindingHelper.CreateBinding<MessageBase, bool>("IsMessageContentHiddenAfterSelection", converter: new InverseBoolConverter(), path: (messagebase) => messagebase.IsMessageContentHiddenAfterSelection, source: this.BindingContext));
        }
        void DefineCardTemplate()
        {
            var cardStackViewTemplate = new DataTemplate(() =>
            {
                SfBorder cardMessageBorder = new SfBorder();
                cardMessageBorder.StrokeShape = new RoundRectangle() { CornerRadius = 12 };
                cardMessageBorder.StrokeThickness = 1;
                cardMessageBorder.Padding = new Thickness(8, 8, 8, 24);
                cardMessageBorder.SetBinding(Border.StrokeProperty, BindingHelper.CreateBinding<ChatStyle, Color>("CardStroke", (style) => style.CardStroke, source: this.Chat.ChatStyle));
                cardMessageBorder.SetBinding(Border.BackgroundProperty, BindingHelper.CreateBinding<ChatStyle, Brush>("CardBackground", (style) => style.CardBackground, source: this.Chat.ChatStyle));

                SfBorder imageBorder = new SfBorder()
                {
                    StrokeShape = new RoundRectangle() { CornerRadius = 8 },
                    Stroke = Microsoft.Maui.Graphics.Colors.Transparent,
                    HorizontalOptions = LayoutOptions.Start
                };
                var image = new SfImage() { HeightRequest = 148, WidthRequest = 284, Aspect = Aspect.AspectFill };
                imageBorder.Content = image;
                image.SetBinding(Image.SourceProperty, BindingHelper.CreateBinding<Card, ImageSource>("Image", (card) => card.Image));
                image.SetBinding(IsVisibleProperty, BindingHelper.CreateBinding<Card, ImageSource>("Image", (card) => card.Image, converter: new CardImageVisibilityConverter()));

                SfLabel title = new SfLabel()
                {
                    CharacterSpacing = 0.1,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Margin = new Thickness(4, 16, 0, 0),
                    LineHeight = DeviceInfo.Platform == DevicePlatform.WinUI ? 1.6 : 1.2
                };
                title.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<ChatStyle, Color>("CardTitleTextColor", (style) => style.CardTitleTextColor, source: this.Chat.ChatStyle));
                title.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding<ChatStyle, double>("CardTitleFontSize", (style) => style.CardTitleFontSize, source: this.Chat.ChatStyle));
                title.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding<ChatStyle, string>("CardTitleFontFamily", (style) => style.CardTitleFontFamily, source: this.Chat.ChatStyle));
                title.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding<ChatStyle, FontAttributes>("CardTitleFontAttributes", (style) => style.CardTitleFontAttributes, source: this.Chat.ChatStyle));
                title.SetBinding(Label.TextProperty, BindingHelper.CreateBinding<Card, string>("Title", (card) => card.Title));

                SfLabel subtitle = new SfLabel()
                {
                    CharacterSpacing = 0.25,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Margin = new Thickness(4, 6, 0, 0),
                    LineHeight = DeviceInfo.Platform == DevicePlatform.WinUI ? 1.6 : 1.2
                };
                subtitle.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<ChatStyle, Color>("CardSubtitleTextColor", (style) => style.CardSubtitleTextColor, source: this.Chat.ChatStyle));
                subtitle.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding<ChatStyle, double>("CardSubtitleFontSize", (style) => style.CardSubtitleFontSize, source: this.Chat.ChatStyle));
                subtitle.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding<ChatStyle, string>("CardSubtitleFontFamily", (style) => style.CardSubtitleFontFamily, source: this.Chat.ChatStyle));
                subtitle.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding<ChatStyle, FontAttributes>("CardSubtitleFontAttributes", (style) => style.CardSubtitleFontAttributes, source: this.Chat.ChatStyle));
                subtitle.SetBinding(Label.TextProperty, BindingHelper.CreateBinding<Card, string>("Subtitle", (card) => card.Subtitle));
                subtitle.SetBinding(IsVisibleProperty, BindingHelper.CreateBinding<Card, string>("Subtitle", (card) => card.Subtitle, converter: new CardSubTitleVisibilityConverter()));

                SfLabel description = new SfLabel()
                {
                    CharacterSpacing = 0.25,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Margin = new Thickness(4, 8, 0, 0),
                    LineHeight = DeviceInfo.Platform == DevicePlatform.WinUI ? 1.6 : 1.2
                };
                description.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<ChatStyle, Color>("CardDescriptionTextColor", (style) => style.CardDescriptionTextColor, source: this.Chat.ChatStyle));
                description.SetBinding(Label.FontSizeProperty, BindingHelper.CreateBinding<ChatStyle, double>("CardDescriptionFontSize", (style) => style.CardDescriptionFontSize, source: this.Chat.ChatStyle));
                description.SetBinding(Label.FontFamilyProperty, BindingHelper.CreateBinding<ChatStyle, string>("CardDescriptionFontFamily", (style) => style.CardDescriptionFontFamily, source: this.Chat.ChatStyle));
                description.SetBinding(Label.FontAttributesProperty, BindingHelper.CreateBinding<ChatStyle, FontAttributes>("CardDescriptionFontAttributes", (style) => style.CardDescriptionFontAttributes, source: this.Chat.ChatStyle));
                description.SetBinding(Label.TextProperty, BindingHelper.CreateBinding<Card, string>("Description", (card) => card.Description));

                DataTemplate cardButtonsTemplate = new DataTemplate(() =>
                {
                    CardButtonView sfCardButtonView = new CardButtonView();
                    sfCardButtonView.Padding = 0;
                    SfBorder cardbuttonBorder = new SfBorder() { StrokeShape = new RoundRectangle() { CornerRadius = 20 }, WidthRequest = 240, HeightRequest = 40, StrokeThickness = 1 };
                    cardbuttonBorder.SetBinding(BackgroundProperty, BindingHelper.CreateBinding<ChatStyle, Brush>("CardButtonBackground", (style) => style.CardButtonBackground, source: this.Chat.ChatStyle));
                    cardbuttonBorder.SetBinding(Border.StrokeProperty, BindingHelper.CreateBinding<ChatStyle, Color>("CardButtonStroke", (style) => style.CardButtonStroke, source: this.Chat.ChatStyle));

                    SfLabel lbl = new SfLabel() { VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, CharacterSpacing = 0.1, LineHeight = 1.2 };

                    SfChip chip = new SfChip() { Stroke = Colors.Transparent, InputTransparent = true };
                    chip.SetBinding(ButtonBase.TextColorProperty, BindingHelper.CreateBinding<ChatStyle, Color>("CardButtonTextColor", (style) => style.CardButtonTextColor, source: this.Chat.ChatStyle));
                    chip.SetBinding(ButtonBase.FontSizeProperty, BindingHelper.CreateBinding<ChatStyle, double>("CardButtonFontSize", (style) => style.CardButtonFontSize, source: this.Chat.ChatStyle));
                    chip.SetBinding(ButtonBase.FontFamilyProperty, BindingHelper.CreateBinding<ChatStyle, string>("CardButtonFontFamily", (style) => style.CardButtonFontFamily, source: this.Chat.ChatStyle));
                    chip.SetBinding(ButtonBase.FontAttributesProperty, BindingHelper.CreateBinding<ChatStyle, FontAttributes>("CardButtonFontAttributes", (style) => style.CardButtonFontAttributes, source: this.Chat.ChatStyle));
                    chip.SetBinding(ButtonBase.TextProperty, BindingHelper.CreateBinding<CardButton, string>("Title", (cardbutton) => cardbutton.Title));

                    cardbuttonBorder.Content = chip;

                    sfCardButtonView.Content = cardbuttonBorder;
#if DESKTOP
                    TapGestureRecognizer tapGestureRecognizer1 = new TapGestureRecognizer();
                    tapGestureRecognizer1.Tapped += OnCardbuttonClicked;
                    sfCardButtonView.GestureRecognizers.Add(tapGestureRecognizer1);
#else
                    sfCardButtonView.Pressed += OnCardbuttonClicked;
#endif
                    sfCardButtonView.ClearValue(Element.AutomationIdProperty);
                    sfCardButtonView.SetBinding(Element.AutomationIdProperty, BindingHelper.CreateBinding<CardButton, string>("Title", (cardbutton) => cardbutton.Title));
                    sfCardButtonView.SetBinding(SemanticProperties.DescriptionProperty, BindingHelper.CreateBinding<CardButton, string>("Title", (cardbutton) => cardbutton.Title));
                    return sfCardButtonView;
                });

                CardButtonStack cardbuttonstack = new CardButtonStack() { Margin = new Thickness(0, 16, 0, 0) };
                BindableLayout.SetItemTemplate(cardbuttonstack, cardButtonsTemplate);
                SfGrid cardcontainer = new SfGrid() { WidthRequest = 284 };
                cardcontainer.RowDefinitions = new RowDefinitionCollection() { new RowDefinition() { Height = GridLength.Auto }, new RowDefinition() { Height = GridLength.Auto }, new RowDefinition() { Height = GridLength.Auto }, new RowDefinition() { Height = GridLength.Star }, new RowDefinition() { Height = GridLength.Auto } };
                cardcontainer.Children.Add(imageBorder);
                cardcontainer.Children.Add(title);
                cardcontainer.Children.Add(subtitle);
                cardcontainer.Children.Add(description);
                cardcontainer.Children.Add(cardbuttonstack);
                Grid.SetRow(imageBorder, 0);
                Grid.SetRow(title, 1);
                Grid.SetRow(subtitle, 2);
                Grid.SetRow(description, 3);
                Grid.SetRow(cardbuttonstack, 4);
                cardMessageBorder.Content = cardcontainer;
#if DESKTOP
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += CardTapped;
                cardMessageBorder.GestureRecognizers.Add(tapGestureRecognizer);
#else
                cardMessageBorder.Tapped += CardTapped;
#endif
                cardMessageBorder.ClearValue(Element.AutomationIdProperty);
                cardMessageBorder.SetBinding(Element.AutomationIdProperty, BindingHelper.CreateBinding<Card, string>("Title", (card) => card.Title));
                cardMessageBorder.SetBinding(SemanticProperties.DescriptionProperty, BindingHelper.CreateBinding<Card, string>("Title", (card) => card.Title));
                return cardMessageBorder;
            });
            BindableLayout.SetItemTemplate(this.incomingCardView.CardStackView, cardStackViewTemplate);
        }

        private void OnCardbuttonClicked(object? sender, EventArgs e)
        {
            var message = (sender as CardButtonView)?.Parent?.Parent?.Parent?.Parent?.Parent?.BindingContext as ICardMessage;
            var cardContainer = ((sender as CardButtonView)?.Parent?.Parent?.Parent?.Parent?.Parent?.Parent as SfGrid);
            this.Chat.RaiseCardTapped(message, ((sender as CardButtonView)?.Parent?.Parent as Element)?.BindingContext as Card, (sender as CardButtonView)?.BindingContext as CardButton, cardContainer);
            message = null;
            cardContainer = null;
        }

        private void CardTapped(object? sender, TappedEventArgs e)
        {
            if (sender is SfBorder border)
            {
                var message = ((Element)border.Parent).BindingContext as ICardMessage;
                var cardContainer = ((Element)border.Parent.Parent).Parent as SfGrid;
                if (message != null && cardContainer != null)
                {
                    this.Chat.RaiseCardTapped(message, (border as Element)?.BindingContext as Card, null, cardContainer);
                }
            }
        }
    }
}
