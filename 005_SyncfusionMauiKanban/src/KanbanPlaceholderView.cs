namespace Syncfusion.Maui.Kanban
{
    using System;
    using System.Linq;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Shapes;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// The dashed area where a dragged card can be dropped. For a column with several categories it shows one area
    /// per category, and the area under the drop point gives the card its new category.
    /// </summary>
    internal class KanbanPlaceholderView : ContentView
    {
        #region Fields

        private readonly WeakReference<IKanbanInfo>? kanbanInfo;

        private readonly bool isMultiCategory;

        private readonly VerticalStackLayout areas = new VerticalStackLayout { Spacing = 8 };

        private KanbanColumn? actualColumn;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="KanbanPlaceholderView"/> class.
        /// </summary>
        internal KanbanPlaceholderView(IKanbanInfo? kanbanInfo, bool isMultiCategory)
        {
            this.kanbanInfo = kanbanInfo == null ? null : new WeakReference<IKanbanInfo>(kanbanInfo);
            this.isMultiCategory = isMultiCategory;
            Content = areas;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the column whose categories the view offers.
        /// </summary>
        internal KanbanColumn? ActualColumn
        {
            get => actualColumn;
            set
            {
                actualColumn = value;
                UpdateAreas();
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets the category of the area under <paramref name="point"/>; the first category when the areas have no
        /// size yet or the point lies below them.
        /// </summary>
        internal object? GetCategory(Point point)
        {
            var categories = actualColumn?.Categories;
            if (categories == null || categories.Count == 0)
                return null;

            var index = areas.Children.OfType<View>().ToList().FindIndex(area => area.Height > 0 && point.Y >= area.Y && point.Y < area.Y + area.Height);
            return categories[index >= 0 && index < categories.Count ? index : 0];
        }

        #endregion

        #region Private Methods

        private void UpdateAreas()
        {
            areas.Children.Clear();
            var categories = actualColumn?.Categories;
            var texts = isMultiCategory && categories != null ? categories.Select(category => category?.ToString() ?? string.Empty) : new[] { string.Empty };
            var isRTL = kanbanInfo != null && kanbanInfo.TryGetTarget(out var info) && info.IsRTL;
            foreach (var text in texts)
            {
                var area = new Border
                {
                    StrokeDashArray = new DoubleCollection { 4, 4 },
                    StrokeShape = new RoundRectangle { CornerRadius = 8 },
                    MinimumHeightRequest = 80,
                    Content = new Label { Text = text, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center },
                    FlowDirection = isRTL ? FlowDirection.RightToLeft : FlowDirection.LeftToRight,
                };
                area.SetDynamicResource(Border.BackgroundProperty, "SfKanbanCardPlaceholder");
                area.SetDynamicResource(Border.StrokeProperty, "SfKanbanCardPlaceholderStroke");
                areas.Children.Add(area);
            }
        }

        #endregion
    }

    /// <summary>
    /// The copy of a dragged card that follows the pointer above the board.
    /// </summary>
    internal class DragCardView : ContentView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DragCardView"/> class showing <paramref name="card"/>'s data.
        /// </summary>
        internal DragCardView(ICardViewInfo cardViewInfo, CardItemView card)
        {
            InputTransparent = true;
            WidthRequest = card.Width;
            HeightRequest = card.Height;
            Content = new CardItemView(cardViewInfo, card.CardDetails!) { InputTransparent = true };
        }

        /// <summary>
        /// Releases the copied card.
        /// </summary>
        internal void Dispose()
        {
            (Content as CardItemView)?.Dispose();
            Content = null;
        }
    }
}
