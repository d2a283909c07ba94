namespace Syncfusion.Maui.Kanban.Internals
{
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;
    using Syncfusion.Maui.Core;

    /// <summary>
    /// The named elements of the default card (DefaultCardTemplate.Layout.cs creates them, DefaultCardTemplate.xaml.cs
    /// styles them; no DefaultCardTemplate.xaml declares them) and the loader of its tag template.
    /// </summary>
    public partial class DefaultCardTemplate
    {
        private CustomBorderView border;

        private Label cardTitle;

        private Label cardDescription;

        private CardIndicatorView cardIndicator;

        /// <summary>
        /// Makes the view of one tag: its text in a rounded border, styled by the card's TagBorder and TagLabel styles.
        /// </summary>
        private sealed class TagTemplateLoader
        {
            internal object[]? parentValues;

            internal object? root;

            internal object LoadDataTemplate()
            {
                var card = (DefaultCardTemplate)root!;
                var label = new Label { Style = (Style)card.Resources["TagLabel"] };
                label.SetBinding(Label.TextProperty, new Binding("."));
                var tag = new TagBorderView { Style = (Style)card.Resources["TagBorder"], Content = label };
                tag.BindingContextChanged += card.OnTagBorderBindingContextChanged;
                return tag;
            }
        }
    }

    /// <summary>
    /// The outline of a card: draws the card's stroke (Border.StrokeProperty, set from the theme) around its content.
    /// </summary>
    internal class CustomBorderView : SfContentView
    {
        public CustomBorderView()
        {
            DrawingOrder = DrawingOrder.AboveContent;
        }

        /// <inheritdoc />
        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            if (GetValue(Border.StrokeProperty) is not Brush stroke)
                return;

            canvas.StrokeColor = KanbanHelper.BrushToColorConverter(stroke);
            canvas.DrawRoundedRectangle(dirtyRect, 8);
        }
    }

    /// <summary>
    /// The frame of the card's image.
    /// </summary>
    internal class ImageBorderView : SfContentView
    {
    }

    /// <summary>
    /// The coloured strip at the edge of a card (the card's IndicatorFill).
    /// </summary>
    internal class CardIndicatorView : SfView
    {
        public static readonly BindableProperty FillProperty =
            BindableProperty.Create(nameof(Fill), typeof(Brush), typeof(CardIndicatorView), null, propertyChanged: (bindable, _, _) => ((CardIndicatorView)bindable).InvalidateDrawable());

        public CardIndicatorView()
        {
            DrawingOrder = DrawingOrder.BelowContent;
            WidthRequest = 4;
        }

        public Brush? Fill
        {
            get => (Brush?)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        /// <inheritdoc />
        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            if (Fill == null)
                return;

            canvas.SetFillPaint(Fill, dirtyRect);
            canvas.FillRectangle(dirtyRect);
        }
    }

    /// <summary>
    /// The border of one tag of a card.
    /// </summary>
    internal class TagBorderView : Border
    {
    }
}
