using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Kanban
{
    /// <summary>
    /// Represents the scroll view container for item children.
    /// </summary>
    internal class ItemScrollView : ScrollView
    {
        #region Bindable Properties

        /// <summary>
        /// Identifies the <see cref="ItemsSource"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource),
            typeof(ObservableCollection<object>),
            typeof(ItemScrollView),
            null,
            BindingMode.OneWay,
            propertyChanged: OnItemsSourcePropertyChanged,
            defaultValueCreator: bindable => new ObservableCollection<object>());

        /// <summary>
        /// Identifies the <see cref="ColumnBackground"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty ColumnBackgroundProperty = BindableProperty.Create(
            nameof(ColumnBackground),
            typeof(Brush),
            typeof(ItemScrollView),
            defaultValueCreator: ColumnBackgroundDefaultValueCreator);

        /// <summary>
        /// Identifies the <see cref="NoItemTextColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty NoItemTextColorProperty = BindableProperty.Create(
            nameof(NoItemTextColor),
            typeof(Color),
            typeof(ItemScrollView),
            defaultValueCreator: NoItemTextColorDefaultValueCreator);

        #endregion

        #region Fields

        /// <summary>
        /// Holds the reference for Kanban column item collection layout.
        /// </summary>
        private CardItemLayout? cardItemLayout;

        /// <summary>
        /// Holds the reference for the multi category placeholder view.
        /// </summary>
        private KanbanPlaceholderView? placeholderView;

        /// <summary>
        /// Represents the reference for <see cref="IKanbanInfo"/>.
        /// </summary>
        private System.WeakReference<IKanbanInfo>? kanbanInfo;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemScrollView"/> class.
        /// </summary>
        internal ItemScrollView(IKanbanInfo kanbanInfo)
        {
            InitializeTheme();
            this.KanbanInfo = kanbanInfo;
            // Creating the layout reads ItemsSource, so the default value creator has already
            // supplied an empty collection; the fallback only covers a null value.
            Padding = new Thickness(12);
            this.CardItemLayout = new CardItemLayout(kanbanInfo, ItemsSource ?? new ObservableCollection<object>());
            // Flow direction is taken after KanbanInfo is set, because the helper reads it.
            FlowDirection = KanbanHelper.GetFlowDirection(this.KanbanInfo);
            // The card layout is the initial content; in multi-category mode the placeholder view
            // replaces it.
            Content = this.CardItemLayout;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the items source collection associated with Kanban column.
        /// </summary>
        public ObservableCollection<object> ItemsSource
        {
            get { return (ObservableCollection<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background for column in Kanban.
        /// </summary>
        public Brush? ColumnBackground
        {
            get { return (Brush)GetValue(ColumnBackgroundProperty); }
            set { SetValue(ColumnBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text color for no item in Kanban.
        /// </summary>
        public Color NoItemTextColor
        {
            get { return (Color)GetValue(NoItemTextColorProperty); }
            set { SetValue(NoItemTextColorProperty, value); }
        }

        /// <summary>
        /// Gets the binding context as <see cref="KanbanColumn"/>
        /// </summary>
        internal KanbanColumn? Column => this.BindingContext as KanbanColumn;

        /// <summary>
        /// Gets or sets the reference for <see cref="CardItemLayout"/>.
        /// </summary>
        internal CardItemLayout? CardItemLayout
        {
            get
            {
                return cardItemLayout;
            }

            set
            {
                // The guard only avoids a redundant assignment; no notification or handler work
                // follows a change.
                if (cardItemLayout != value)
                {
                    cardItemLayout = value;
                }
            }
        }

        /// <summary>
        /// Gets the refernce for <see cref="IKanbanInfo"/>.
        /// </summary>
        internal IKanbanInfo? KanbanInfo
        {
            // Held weakly so the column does not keep the board alive; after collection, consumers
            // receive null.
            get => this.kanbanInfo != null && this.kanbanInfo.TryGetTarget(out var target) ? target : null;
            set => this.kanbanInfo = value == null ? null : new System.WeakReference<IKanbanInfo>(value);
        }

        #endregion

        #region Override Methods

        /// <inheritdoc/>
        protected override void OnHandlerChanged()
        {
            base.OnHandlerChanged();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Used to get the column items collection.
        /// </summary>
        internal List<object>? GetColumnItems()
        {
            return this.CardItemLayout?.GetColumnItems();
        }

        /// <summary>
        /// Used to update the item source.
        /// </summary>
        internal void UpdateItemSource()
        {
            // Every change to ItemsSource, including setting null during Dispose, reaches the
            // layout through this call.
            this.CardItemLayout?.UpdateItemSource(this.ItemsSource, false);
        }

        /// <summary>
        /// Update view by adding or removing the card item view.
        /// </summary>
        /// <param name="cardDetails">Holds the card item details.</param>
        /// <param name="shouldAdd">Determines whether to add the card item in the collection or not.</param>
        /// <param name="cardIndex">Determines the index of the card to add. The card will be added to the last of collection if the card index is lesser than card items.</param>
        internal void UpdateCardItemView(object cardDetails, bool shouldAdd, int cardIndex = -1)
        {
            this.CardItemLayout?.UpdateCardItemView(cardDetails, shouldAdd, cardIndex);
        }

        /// <summary>
        /// Clears the card item views in the column.
        /// </summary>
        internal void ClearCardItemViews()
        {
            // Content is checked too, so clearing does nothing once Dispose has run or while no
            // content is set.
            if (this.CardItemLayout == null || this.Content == null)
            {
                return;
            }

            this.CardItemLayout.ClearCardItemViews();
        }

        /// <summary>
        /// Gets the actual position of the child pointed by the drag event args together with scroll position.
        /// </summary>
        internal Point? GetActualChildPosition(DragEventArgs e)
        {
            var position = e.GetPosition(this);
            if (position.HasValue)
            {
                // The pointer position is relative to the visible viewport; adding ScrollY
                // converts it to layout coordinates. Scrolled down 200 with the pointer at Y 50,
                // the child is at Y 250.
                return new Point(position.Value.X, position.Value.Y + this.ScrollY);
            }

            // Platforms that cannot report a position give null, and callers must handle the
            // missing point.
            return null;
        }

        /// <summary>
        /// Gets the actual position of the child pointed by the drag event args together with scroll position.
        /// </summary>
        internal Point? GetActualChildPosition(DragStartingEventArgs e)
        {
            var position = e.GetPosition(this);
            if (position.HasValue)
            {
                // Same viewport-to-content conversion as for drag events; the horizontal offset is
                // not added, so only vertical scrolling is accounted for.
                return new Point(position.Value.X, position.Value.Y + this.ScrollY);
            }

            return null;
        }

        /// <summary>
        /// Remove the card item in the column when dragging the card.
        /// </summary>
        /// <param name="cardItemView">Details of the card.</param>
        /// <param name="dragChildPoint">Holds the drag child point.</param>
        /// <param name="isDrop"> Specifies whether the operation involves moving the drop view.</param>
        internal void RemoveCardView(CardItemView cardItemView, Point dragChildPoint, bool isDrop)
        {
            this.CardItemLayout?.RemoveCardItemView(cardItemView, dragChildPoint, isDrop);
        }

        /// <summary>
        /// Removes the card view when it is outside the board.
        /// </summary>
        /// <param name="cardItemView">Defines the dragged card view.</param>
        internal void RemoveDraggedCardView(CardItemView cardItemView)
        {
            this.CardItemLayout?.RemoveDraggedCardView(cardItemView);
        }

        /// <summary>
        /// Removes the placeholder view when dragged the card.
        /// </summary>
        internal void RemovePlaceholderView()
        {
            this.CardItemLayout?.RemovePlaceholderView();
            // After a drag the column may be showing the multi-category placeholder, so the card
            // layout is put back as content.
            UpdateItemScrollableContentView();
        }

        /// <summary>
        /// Indicates that the card item added physically in the given index.
        /// </summary>
        /// <param name="cardItemView">Card item tat to be added physically in the view.</param>
        /// <param name="dragChildPoint">Position of the drag child.</param>
        /// <param name="isDrop">Determines whether the call from drop or else false it is from drag over.</param>
        internal void AddCardView(CardItemView cardItemView, Point dragChildPoint, bool isDrop)
        {
            this.CardItemLayout?.AddCardItemView(cardItemView, dragChildPoint, isDrop);
        }

        /// <summary>
        /// Used to reset the card item view.
        /// </summary>
        /// <param name="cardItemView"> Holds the cardItemView</param>
        /// <param name="sourceIndex"> Holds the sourceIndex</param>
        internal void ResetCardItemView(CardItemView cardItemView, int sourceIndex)
        {
            this.CardItemLayout?.ResetCardItemView(cardItemView, sourceIndex);
        }

        /// <summary>
        /// Gets the items views count.
        /// </summary>
        internal int GetItemViewsCount()
        {
            // Zero is reported when the layout has been disposed.
            return this.CardItemLayout?.GetCardItemsCount() ?? 0;
        }

        /// <summary>
        /// Updates the count of the available cards in the column.
        /// </summary>
        /// <param name="itemsCount"> Holds the items count</param>
        internal void UpdateNoCardsCountText(int itemsCount)
        {
            this.CardItemLayout?.UpdateNoCardsCountText(itemsCount);
        }

        /// <summary>
        /// Updates the view shown when the column has no cards.
        /// </summary>
        /// <param name="noCardtemplate">Data template for the no card placeholder template</param>
        /// <param name="columnDetails">Data source related to the Kanban column</param>
        internal void UpdateNoCardTemplateView(DataTemplate noCardtemplate, object columnDetails)
        {
            this.CardItemLayout?.UpdateNoCardTemplateView(noCardtemplate, columnDetails);
        }

        /// <summary>
        /// Reset the card item view to the oldIndex.
        /// </summary>
        internal void ResetCardItemView(CardItemView dragCardView, bool isAddCard)
        {
            this.CardItemLayout?.ResetCardItemView(dragCardView, isAddCard);
        }

        /// <summary>
        /// Gets the current card index.
        /// </summary>
        /// <param name="dragChildPoint">Holds the drag child point.</param>
        /// <returns>Returns the index.</returns>
        internal int GetCurrentCardIndex(Point dragChildPoint)
        {
            // -1 signals no layout; callers must treat it as no valid index.
            return this.CardItemLayout?.GetCurrentCardIndex(dragChildPoint, true) ?? -1;
        }

        /// <summary>
        /// Gets the tapped card index.
        /// </summary>
        /// <param name="cardDetails">Details of the card.</param>
        /// <returns>Index of the card.</returns>
        internal int GetTappedCardIndex(object cardDetails)
        {
            return this.CardItemLayout?.GetTappedCardIndex(cardDetails) ?? -1;
        }

        /// <summary>
        /// Maage the multicategory and placeholder view.
        /// </summary>
        /// <param name="column">Details of the column</param>
        /// <param name="isMultiCategory">Determines whether the column used in multi category board.</param>
        internal void UpdateMultiCategoryPlaceholderView(KanbanColumn column, bool isMultiCategory)
        {
            // The layout's own placeholder is refreshed in both modes so it matches the column
            // before content is swapped.
            this.CardItemLayout?.UpdatePlaceholderView(column);
            if (isMultiCategory)
            {
                // The placeholder is created once and reused; its column is fixed at creation, so
                // a later call with another column keeps the first one.
                this.placeholderView ??= new KanbanPlaceholderView(this.KanbanInfo, isMultiCategory) { ActualColumn = column };
                // Reassigning identical content is skipped to avoid rebuilding the native view.
                if (this.Content != this.placeholderView)
                {
                    this.Content = this.placeholderView;
                }
            }
            else
            {
                // Leaving multi-category mode restores the card layout before the placeholder
                // reference is dropped, so the next switch creates a fresh placeholder.
                UpdateItemScrollableContentView();
                this.placeholderView = null;
            }
        }

        /// <summary>
        /// Updates the card data binding with the <see cref="CardItemLayout"/> content.
        /// </summary>
        internal void UpdateCardItemViews()
        {
            // Skipped once Dispose has cleared the layout or when no content is set.
            if (this.Content == null || cardItemLayout == null)
            {
                return;
            }

            cardItemLayout.UpdateCardItemViews();
        }

        /// <summary>
        /// Update the flow direction of the column items in the <see cref="ItemScrollView"/>.
        /// </summary>
        internal void UpdateFlowDirection()
        {
            if (this.Content == null || cardItemLayout == null)
            {
                return;
            }

            // The column's own direction is updated before its cards, so cards refresh under the
            // new direction.
            this.FlowDirection = KanbanHelper.GetFlowDirection(this.KanbanInfo);
            cardItemLayout.UpdateFlowDirection();
        }

        /// <summary>
        /// Handles the disposal of <see cref="ItemScrollView"/>.
        /// </summary>
        internal void Dispose()
        {
            var contentView = this.Content;
            // Disconnects whichever view is current, which may be the placeholder instead of the
            // card layout.
            contentView?.Handler?.DisconnectHandler();

            if (this.CardItemLayout != null)
            {
                // The layout is disposed before its handler is disconnected and the reference
                // dropped, so its cards unsubscribe while still attached.
                this.CardItemLayout.Dispose();
                this.CardItemLayout.Handler?.DisconnectHandler();
                this.CardItemLayout = null;
            }

            if (this.placeholderView != null)
            {
                this.placeholderView.Handler?.DisconnectHandler();
                this.placeholderView = null;
            }

            if (this.ItemsSource != null)
            {
                // Clearing empties the collection the caller shares with the column; setting null
                // afterwards raises the change callback, which passes null to the now-null layout
                // and does nothing.
                this.ItemsSource.Clear();
                this.ItemsSource = null;
            }

            if (this.KanbanInfo != null)
            {
                this.KanbanInfo = null;
            }
        }

        #endregion

        #region Private Methods

        [UnconditionalSuppressMessage("Trimming", "IL2026:Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code", Justification = "<Pending>")]
        private void InitializeTheme()
        {
            // The dynamic resource set next replaces this binding on Background, so the theme
            // resource wins when present.
            this.SetBinding(BackgroundProperty, new Binding(nameof(this.ColumnBackground), source: this));
            this.SetDynamicResource(BackgroundProperty, "SfKanbanColumnBackgroundColor");
            this.SetDynamicResource(NoItemTextColorProperty, "SfKanbanNoItemTextColor");
        }

        /// <summary>
        /// Updates the item scrollable content view.
        /// </summary>
        private void UpdateItemScrollableContentView()
        {
            if (this.Content == this.CardItemLayout)
            {
                return;
            }

            this.Content = this.CardItemLayout;
        }

        private static void OnItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The pattern match returns quietly if the callback is raised for another bindable
            // type.
            if ((bindable as ItemScrollView) is { } scrollView)
            {
                scrollView.UpdateItemSource();
            }
        }

        private static object ColumnBackgroundDefaultValueCreator(BindableObject bindable)
        {
            return new SolidColorBrush(Color.FromArgb("#F7F2FB"));
        }

        private static object NoItemTextColorDefaultValueCreator(BindableObject bindable)
        {
            return Color.FromArgb("#49454F");
        }

        #endregion
    }
}
