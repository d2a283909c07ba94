namespace Syncfusion.Maui.Kanban
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// The card views of one column, one under the other, in the order of the column's items (sorted by the board's
    /// SortingMappingPath when it is set). While the column is empty it shows a "No Cards" text or the column's
    /// NoCardTemplate.
    /// </summary>
    internal class CardItemLayout : StackLayout
    {
        #region Fields

        private WeakReference<IKanbanInfo>? kanbanInfo;

        private View? noCardsView;

        private KanbanPlaceholderView? placeholderView;

        /// <summary>The index a card had when a drag took it out of this column.</summary>
        private int draggedIndex = -1;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CardItemLayout"/> class.
        /// </summary>
        internal CardItemLayout(IKanbanInfo kanbanInfo, ObservableCollection<object> items)
        {
            KanbanInfo = kanbanInfo;
            Spacing = 8;
            UpdateItemSource(items, false);
        }

        #endregion

        #region Properties

        private IKanbanInfo? KanbanInfo
        {
            get => kanbanInfo != null && kanbanInfo.TryGetTarget(out var target) ? target : null;
            set => kanbanInfo = value == null ? null : new WeakReference<IKanbanInfo>(value);
        }

        private List<CardItemView> Cards => Children.OfType<CardItemView>().ToList();

        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets the cards of the column in the order shown.
        /// </summary>
        internal List<object>? GetColumnItems()
        {
            return Cards.Select(card => card.CardDetails!).ToList();
        }

        /// <summary>
        /// Shows <paramref name="items"/>. After a drop the card views are kept and only put in order again;
        /// otherwise they are made afresh.
        /// </summary>
        internal void UpdateItemSource(ObservableCollection<object>? items, bool isDrop)
        {
            var oldCards = Cards;
            foreach (var card in oldCards)
            {
                Children.Remove(card);
                if (!isDrop)
                    card.Dispose();
            }

            if (items != null && KanbanInfo is { } info)
            {
                foreach (var item in Sort(items))
                    Children.Add((isDrop ? oldCards.FirstOrDefault(card => IsSameCard(card.CardDetails, item)) : null) ?? CreateCardView(info, item));
            }

            UpdateNoCardsCountText(GetCardItemsCount());
        }

        /// <summary>
        /// Adds a view for a card at <paramref name="cardIndex"/> (at the end for -1, at its sorted place while the
        /// board sorts), or removes the card's view.
        /// </summary>
        internal void UpdateCardItemView(object cardDetails, bool shouldAdd, int cardIndex)
        {
            if (!shouldAdd)
            {
                if (FindCard(cardDetails) is { } card)
                {
                    Children.Remove(card);
                    card.Dispose();
                }

                return;
            }

            if (KanbanInfo is not { } info)
                return;

            if (!string.IsNullOrEmpty(info.SortingMappingPath))
                cardIndex = Sort(GetColumnItems()!.Append(cardDetails)).ToList().IndexOf(cardDetails);

            InsertCard(CreateCardView(info, cardDetails), cardIndex);
        }

        /// <summary>
        /// Removes every card view.
        /// </summary>
        internal void ClearCardItemViews()
        {
            foreach (var card in Cards)
            {
                Children.Remove(card);
                card.Dispose();
            }
        }

        /// <summary>
        /// Takes a dragged card view out of the column, remembering its index.
        /// </summary>
        internal void RemoveCardItemView(CardItemView cardItemView, Point dragChildPoint, bool isDrop)
        {
            var index = Cards.IndexOf(cardItemView);
            if (index < 0)
                return;

            draggedIndex = index;
            Children.Remove(cardItemView);
        }

        /// <summary>
        /// Takes a dragged card view out of the column.
        /// </summary>
        internal void RemoveDraggedCardView(CardItemView cardItemView)
        {
            Children.Remove(cardItemView);
        }

        /// <summary>
        /// Removes the drop placeholder of an empty column.
        /// </summary>
        internal void RemovePlaceholderView()
        {
            if (placeholderView == null)
                return;

            Children.Remove(placeholderView);
            placeholderView = null;
        }

        /// <summary>
        /// Places a dragged card view at the index under the point, moving it when the column already shows it.
        /// </summary>
        internal void AddCardItemView(CardItemView cardItemView, Point dragChildPoint, bool isDrop)
        {
            RemovePlaceholderView();
            var index = GetCurrentCardIndex(dragChildPoint, true);
            Children.Remove(cardItemView);
            InsertCard(cardItemView, index);
            if (noCardsView != null)
                noCardsView.IsVisible = false;
        }

        /// <summary>
        /// Puts a card view back at <paramref name="sourceIndex"/>.
        /// </summary>
        internal void ResetCardItemView(CardItemView cardItemView, int sourceIndex)
        {
            Children.Remove(cardItemView);
            InsertCard(cardItemView, sourceIndex);
        }

        /// <summary>
        /// Puts a dragged card view back where it was taken out, or takes it out.
        /// </summary>
        internal void ResetCardItemView(CardItemView dragCardView, bool isAddCard)
        {
            if (!isAddCard)
            {
                RemoveCardItemView(dragCardView, Point.Zero, false);
            }
            else if (!Children.Contains(dragCardView))
            {
                InsertCard(dragCardView, draggedIndex);
                draggedIndex = -1;
            }
        }

        /// <summary>
        /// Gets the number of card views.
        /// </summary>
        internal int GetCardItemsCount()
        {
            return Children.OfType<CardItemView>().Count();
        }

        /// <summary>
        /// Shows the empty-column view while <paramref name="itemsCount"/> is 0.
        /// </summary>
        internal void UpdateNoCardsCountText(int itemsCount)
        {
            if (itemsCount > 0)
            {
                if (noCardsView != null)
                    noCardsView.IsVisible = false;

                return;
            }

            if (noCardsView == null)
            {
                var label = new Label { Text = SfKanbanResources.GetLocalizedString("NoCards"), HorizontalOptions = LayoutOptions.Center };
                label.SetDynamicResource(Label.TextColorProperty, "SfKanbanNoItemTextColor");
                noCardsView = label;
            }

            if (!Children.Contains(noCardsView))
                Children.Insert(0, noCardsView);

            noCardsView.IsVisible = true;
        }

        /// <summary>
        /// Replaces the empty-column view by one made from <paramref name="noCardtemplate"/> (the text when null).
        /// </summary>
        internal void UpdateNoCardTemplateView(DataTemplate noCardtemplate, object columnDetails)
        {
            if (noCardsView != null)
                Children.Remove(noCardsView);

            noCardsView = noCardtemplate == null ? null : KanbanHelper.CreateTemplateView(noCardtemplate, columnDetails, KanbanInfo?.IsRTL ?? false);
            UpdateNoCardsCountText(GetCardItemsCount());
        }

        /// <summary>
        /// Gets the index of the first card whose middle lies below the point, or the card count; with
        /// <paramref name="skipPlaceholder"/> the card shown as the drag's placeholder is not counted.
        /// </summary>
        internal int GetCurrentCardIndex(Point dragChildPoint, bool skipPlaceholder)
        {
            var index = 0;
            foreach (var card in Cards)
            {
                if (skipPlaceholder && card.CanShowPlaceHolder)
                    continue;

                if (card.Height > 0 && dragChildPoint.Y < card.Y + (card.Height / 2))
                    return index;

                index++;
            }

            return index;
        }

        /// <summary>
        /// Gets the index of a card in the column, or -1.
        /// </summary>
        internal int GetTappedCardIndex(object cardDetails)
        {
            return FindCard(cardDetails) is { } card ? Cards.IndexOf(card) : -1;
        }

        /// <summary>
        /// Shows a drop placeholder for <paramref name="column"/> while it has no card.
        /// </summary>
        internal void UpdatePlaceholderView(KanbanColumn column)
        {
            if (GetCardItemsCount() > 0 || KanbanInfo is not { } info)
            {
                RemovePlaceholderView();
                return;
            }

            placeholderView ??= new KanbanPlaceholderView(info, false);
            placeholderView.ActualColumn = column;
            if (!Children.Contains(placeholderView))
                Children.Add(placeholderView);
        }

        internal void UpdateCardItemViews()
        {
            foreach (var card in Cards)
                card.UpdateCardItemViews();
        }

        internal void UpdateFlowDirection()
        {
            foreach (var card in Cards)
                card.UpdateFlowDirection();
        }

        /// <summary>
        /// Releases the card views.
        /// </summary>
        internal void Dispose()
        {
            ClearCardItemViews();
            Children.Clear();
            noCardsView = null;
            placeholderView = null;
            KanbanInfo = null;
        }

        #endregion

        #region Private Methods

        private static CardItemView CreateCardView(IKanbanInfo info, object cardDetails)
        {
            return new CardItemView(info, cardDetails) { BindingContext = cardDetails };
        }

        /// <summary>
        /// Whether two cards stand for the same item; a wrapped item may come in a new wrapper.
        /// </summary>
        private static bool IsSameCard(object? card, object? other)
        {
            return card == other || (card != null && Equals(KanbanHelper.GetCardData(card), KanbanHelper.GetCardData(other)));
        }

        private CardItemView? FindCard(object cardDetails)
        {
            return Cards.FirstOrDefault(card => IsSameCard(card.CardDetails, cardDetails));
        }

        /// <summary>
        /// Inserts a card view before the card at <paramref name="cardIndex"/>, or after the last card.
        /// </summary>
        private void InsertCard(CardItemView cardItemView, int cardIndex)
        {
            var cards = Cards;
            if (cardIndex >= 0 && cardIndex < cards.Count)
                Children.Insert(Children.IndexOf(cards[cardIndex]), cardItemView);
            else
                Children.Add(cardItemView);
        }

        /// <summary>
        /// Orders cards by the board's SortingMappingPath and SortingOrder; unchanged when no path is set.
        /// </summary>
        private IEnumerable<object> Sort(IEnumerable<object> items)
        {
            var info = KanbanInfo;
            var path = info?.SortingMappingPath;
            if (info == null || string.IsNullOrEmpty(path))
                return items;

            object? Key(object item) => KanbanHelper.GetCardData(item) is { } data ? KanbanHelper.GetPropertyInfo(data.GetType(), path)?.GetValue(data) : null;
            return info.SortingOrder == KanbanSortingOrder.Descending
                ? items.OrderByDescending(Key, Comparer<object?>.Default)
                : items.OrderBy(Key, Comparer<object?>.Default);
        }

        #endregion
    }
}
