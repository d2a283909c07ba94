/*
 * Builds the card view in code: named parts, styles bound to one shared KanbanCardStyle, and a
 * three-row grid of title, image, description, tags and indicator inside a border.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Kanban.Internals
{
	public partial class DefaultCardTemplate : global::Microsoft.Maui.Controls.ContentView
	{

		/// <summary>
		/// The four named fields are non-null only after this method has run.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("border")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("cardTitle")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("cardDescription")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("cardIndicator")]
    	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
		private void InitializeComponent()
		{
			var root = this;
			var nameScope = global::Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(root) ?? new global::Microsoft.Maui.Controls.Internals.NameScope();
			global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(root, nameScope);

			var cardStyle = new KanbanCardStyle();
			var imageConverter = new ImageConverter();

			border = new CustomBorderView();
			var cardGrid = new Grid();
			cardTitle = new Label();
			var imageView = new ImageBorderView();
			var image = new Image();
			cardDescription = new Label();
			var tagScroll = new ScrollView();
			var tagLayout = new HorizontalStackLayout();
			cardIndicator = new CardIndicatorView();

			nameScope.RegisterName("border", border);
			border.StyleId ??= "border";
			nameScope.RegisterName("cardTitle", cardTitle);
			cardTitle.StyleId ??= "cardTitle";
			nameScope.RegisterName("cardDescription", cardDescription);
			cardDescription.StyleId ??= "cardDescription";
			nameScope.RegisterName("cardIndicator", cardIndicator);
			cardIndicator.StyleId ??= "cardIndicator";

			root.Resources.Add("CardStyle", cardStyle);
			root.Resources.Add("ImageConverter", imageConverter);

			Setter StyleSetter(BindableProperty property, string path) =>
				new Setter { Property = property, Value = new Binding(path, source: cardStyle) };

			var borderStyle = new Style(typeof(Border));
			borderStyle.Setters.Add(StyleSetter(Border.StrokeProperty, "CardStrokeBrush"));
			var cardShape = new global::Microsoft.Maui.Controls.Shapes.RoundRectangle();
			cardShape.SetBinding(global::Microsoft.Maui.Controls.Shapes.RoundRectangle.CornerRadiusProperty, new Binding("CardCornerRadius", source: cardStyle));
			borderStyle.Setters.Add(new Setter { Property = Border.StrokeShapeProperty, Value = cardShape });
			borderStyle.Setters.Add(StyleSetter(VisualElement.MinimumHeightRequestProperty, "CardMinimumHeight"));
			borderStyle.Setters.Add(StyleSetter(VisualElement.MaximumHeightRequestProperty, "CardMaximumHeight"));
			borderStyle.Setters.Add(StyleSetter(VisualElement.BackgroundProperty, "CardBackground"));
			root.Resources.Add("Border", borderStyle);

			var cardBaseLabelStyle = new Style(typeof(Label));
			cardBaseLabelStyle.Setters.Add(StyleSetter(Label.TextColorProperty, "TitleTextColor"));
			cardBaseLabelStyle.Setters.Add(StyleSetter(Label.FontFamilyProperty, "FontFamily"));
			cardBaseLabelStyle.Setters.Add(StyleSetter(Label.CharacterSpacingProperty, "TitleCharacterSpacing"));
			root.Resources.Add("CardBaseLabel", cardBaseLabelStyle);

			var titleStyle = new Style(typeof(Label)) { BasedOn = cardBaseLabelStyle };
			titleStyle.Setters.Add(StyleSetter(Label.FontSizeProperty, "TitleSize"));
			titleStyle.Setters.Add(StyleSetter(Label.FontAttributesProperty, "TitleFontAttributes"));
			titleStyle.Setters.Add(StyleSetter(Label.MaxLinesProperty, "TitleMaxLine"));
			titleStyle.Setters.Add(StyleSetter(Label.LineBreakModeProperty, "TitleLineBreakMode"));
			root.Resources.Add("Title", titleStyle);

			var descriptionStyle = new Style(typeof(Label)) { BasedOn = cardBaseLabelStyle };
			descriptionStyle.Setters.Add(StyleSetter(Label.TextColorProperty, "DescriptionTextColor"));
			descriptionStyle.Setters.Add(StyleSetter(Label.FontSizeProperty, "FontSize"));
			descriptionStyle.Setters.Add(StyleSetter(Label.FontAttributesProperty, "DesFontAttributes"));
			descriptionStyle.Setters.Add(StyleSetter(Label.MaxLinesProperty, "DesMaxLine"));
			descriptionStyle.Setters.Add(StyleSetter(Label.LineBreakModeProperty, "DesLineBreakMode"));
			root.Resources.Add("Description", descriptionStyle);

			var tagBorderStyle = new Style(typeof(Border));
			tagBorderStyle.Setters.Add(StyleSetter(VisualElement.BackgroundProperty, "TagBackground"));
			tagBorderStyle.Setters.Add(StyleSetter(VisualElement.HeightRequestProperty, "TagHeight"));
			var tagShape = new global::Microsoft.Maui.Controls.Shapes.RoundRectangle();
			tagShape.SetBinding(global::Microsoft.Maui.Controls.Shapes.RoundRectangle.CornerRadiusProperty, new Binding("TagCornerRadius", source: cardStyle));
			tagBorderStyle.Setters.Add(new Setter { Property = Border.StrokeShapeProperty, Value = tagShape });
			root.Resources.Add("TagBorder", tagBorderStyle);

			var tagLabelStyle = new Style(typeof(Label)) { BasedOn = cardBaseLabelStyle };
			tagLabelStyle.Setters.Add(StyleSetter(Label.TextColorProperty, "TagTextColor"));
			tagLabelStyle.Setters.Add(StyleSetter(Label.MaxLinesProperty, "TagMaxLine"));
			tagLabelStyle.Setters.Add(StyleSetter(View.MarginProperty, "TagMargin"));
			root.Resources.Add("TagLabel", tagLabelStyle);

			var tagTemplate = new DataTemplate();
			var tagTemplateLoader = new TagTemplateLoader();
			tagTemplateLoader.parentValues = new object[] { tagTemplate, root };
			tagTemplateLoader.root = root;
			tagTemplate.LoadTemplate = tagTemplateLoader.LoadDataTemplate;
			root.Resources.Add("TagTemplate", tagTemplate);

			border.SetBinding(VisualElement.BackgroundProperty, new Binding("CardBackground", source: cardStyle));

			cardGrid.RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto));
			cardGrid.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto));
			cardGrid.RowSpacing = 4d;
			cardGrid.Padding = new Thickness(16d, 0d, 0d, 0d);

			Grid.SetRow(cardTitle, 0);
			Grid.SetColumn(cardTitle, 0);
			cardTitle.Padding = new Thickness(0d, 16d, 0d, 0d);
			cardTitle.SetBinding(Label.TextProperty, new Binding("Title"));
			cardTitle.Style = titleStyle;
			cardGrid.Children.Add(cardTitle);

			Grid.SetRow(imageView, 0);
			Grid.SetColumn(imageView, 1);
			imageView.HeightRequest = 32d;
			imageView.WidthRequest = 32d;
			imageView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ImageURL", converter: imageConverter, converterParameter: "visibility"));
			imageView.Margin = new Thickness(0d, 12d, 12d, 0d);
			image.Background = new SolidColorBrush(Color.FromRgb(238, 232, 244));
			image.SetBinding(Image.SourceProperty, new Binding("ImageURL", converter: imageConverter));
			imageView.SetValue(global::Syncfusion.Maui.Core.SfContentView.ContentProperty, image);
			cardGrid.Children.Add(imageView);

			Grid.SetRow(cardDescription, 1);
			Grid.SetColumnSpan(cardDescription, 2);
			cardDescription.Style = descriptionStyle;
			cardDescription.SetBinding(Label.TextProperty, new Binding("Description"));
			cardGrid.Children.Add(cardDescription);

			Grid.SetRow(tagScroll, 2);
			Grid.SetColumn(tagScroll, 0);
			tagScroll.Orientation = ScrollOrientation.Horizontal;
			tagScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
			tagScroll.InputTransparent = true;
			tagScroll.Padding = new Thickness(0d, 0d, 0d, 16d);
			tagLayout.Spacing = 4d;
			tagLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Tags"));
			BindableLayout.SetItemTemplate(tagLayout, tagTemplate);
			tagScroll.Content = tagLayout;
			cardGrid.Children.Add(tagScroll);

			Grid.SetRowSpan(cardIndicator, 3);
			Grid.SetColumn(cardIndicator, 1);
			cardIndicator.SetBinding(CardIndicatorView.FillProperty, new Binding("IndicatorFill"));
			cardGrid.Children.Add(cardIndicator);

			border.SetValue(global::Syncfusion.Maui.Core.SfContentView.ContentProperty, cardGrid);
			root.SetValue(ContentView.ContentProperty, border);
		}
	}
}
