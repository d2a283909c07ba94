/*
 * Displays one Kanban card: it builds its content from the board's card template (or a selector's
 * pick) or, failing that, from a default template bound to the card data. Taps ask the board,
 * through the card view info, for this card's column and index and raise a tapped event. Touches
 * record a point that is attached to the drag data when a drag begins. Each drag and drop phase on
 * the card is forwarded to the board's drag-and-drop controller. When CanShowPlaceHolder is true,
 * the card draws a filled, dashed rounded outline in place of normal drawing. The info is held
 * only weakly, and Dispose detaches handlers and clears references so later callbacks do nothing.
 */
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Kanban
{
    /// <summary>
    /// Represents the card item view for Kanban.
    /// </summary>
    internal class CardItemView : SfContentView, ITouchListener, ITapGestureListener
    {
        #region Bindable Property

        /// <summary>
        /// Identifies the <see cref="CardPlaceholderFill"/> bindable property.
        /// </summary>
        public static readonly BindableProperty CardPlaceholderFillProperty = BindableProperty.Create(
            nameof(CardPlaceholderFill),
            typeof(Brush),
            typeof(CardItemView),
            defaultValueCreator: CardPlaceholderFillDefaultValueCreator);

        /// <summary>
        /// Identifies the <see cref="CardPlaceholderStroke"/> bindable property.
        /// </summary>
        public static readonly BindableProperty CardPlaceholderStrokeProperty = BindableProperty.Create(
            nameof(CardPlaceholderStroke),
            typeof(Brush),
            typeof(CardItemView),
            defaultValueCreator: CardPlaceholderStrokeDefaultValueCreator);

        /// <summary>
        /// Identifies the <see cref="CanShowPlaceHolder"/>  bindable property.
        /// </summary>
        public static readonly BindableProperty CanShowPlaceHolderProperty = BindableProperty.Create(
            nameof(CanShowPlaceHolder), typeof(bool),
            typeof(CardItemView),
            false);

        #endregion

        #region Fields

        /// <summary>
        /// Holds the card details of <see cref="CardItemView"/>.
        /// </summary>
        private System.WeakReference<ICardViewInfo>? cardViewInfo;

        /// <summary>
        /// Represents the position of the card on dragging.
        /// </summary>
        private Point? cardDragPosition;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CardItemView"/> class.
        /// </summary>

        internal CardItemView(ICardViewInfo cardViewInfo, object cardDetails)
        {
            // Both are set before any view is built, because GetCardItemTemplateView reads
            // CardViewInfo through the property, not the constructor parameter.
            CardDetails = cardDetails;
            CardViewInfo = cardViewInfo;

            // Theme resources with these keys replace the brushes made by the default value
            // creators further down.
            SetDynamicResource(CardPlaceholderFillProperty, "SfKanbanCardPlaceholder");
            SetDynamicResource(CardPlaceholderStrokeProperty, "SfKanbanCardPlaceholderStroke");
            // The card itself stays left-to-right. Right-to-left is applied only to the default
            // template's content (next branch) or passed as IsRTL when a template view is created.
            FlowDirection = FlowDirection.LeftToRight;

            View view;
            // A custom CardTemplate, which may be a DataTemplateSelector, takes precedence.
            // Otherwise the built-in template binds directly to the raw card details.
            if (cardViewInfo.CardTemplate != null)
            {
                view = GetCardItemTemplateView(cardDetails);
            }
            else
            {
                view = new Internals.DefaultCardTemplate { BindingContext = cardDetails };
                view.FlowDirection = KanbanHelper.GetFlowDirection(cardViewInfo);
            }

            Content = view;
            // As touch listener the card keeps the latest touch point for OnCardDragStarting; as
            // tap listener it receives OnTap.
            this.AddTouchListener(this);
            this.AddGestureListener(this);
            // The handlers are named methods rather than lambdas so that UnWireEvents can detach
            // them again.
            var dragGesture = new DragGestureRecognizer();
            dragGesture.DragStarting += OnCardDragStarting;
            dragGesture.DropCompleted += OnCardDropCompleted;
            GestureRecognizers.Add(dragGesture);

            // The card is also a drop target, so dragging over another card reaches the controller
            // with that card as the view.
            var dropGesture = new DropGestureRecognizer();
            dropGesture.DragOver += OnCardDragOver;
            dropGesture.Drop += OnCardDrop;
            dropGesture.DragLeave += OnDragLeave;
            dropGesture.AllowDrop = true;
            GestureRecognizers.Add(dropGesture);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the fill used for the placeholder.
        /// </summary>
        public Brush? CardPlaceholderFill
        {
            get { return (Brush)GetValue(CardPlaceholderFillProperty); }
            set { SetValue(CardPlaceholderFillProperty, value); }
        }

        /// <summary>
        /// Gets or sets the stroke used for the placeholder view.
        /// </summary>
        public Brush? CardPlaceholderStroke
        {
            get { return (Brush)GetValue(CardPlaceholderStrokeProperty); }
            set { SetValue(CardPlaceholderStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the place holder
        /// </summary>
        public bool CanShowPlaceHolder
        {
            get { return (bool)GetValue(CanShowPlaceHolderProperty); }
            set { SetValue(CanShowPlaceHolderProperty, value); }
        }

        /// <summary>
        /// Represents the data of kanban item.
        /// </summary>
        internal object? CardDetails { get; set; }

        /// <summary>
        /// Gets or sets the reference for <see cref="ICardViewInfo"/>.
        /// </summary>
        internal ICardViewInfo? CardViewInfo
        {
            // Returns null once the target has been collected or after Dispose clears it, which is
            // why every caller checks for null first.
            get => this.cardViewInfo != null && this.cardViewInfo.TryGetTarget(out var target) ? target : null;
            set => this.cardViewInfo = value == null ? null : new System.WeakReference<ICardViewInfo>(value);
        }

        #endregion

        #region Override Methods

        /// <inheritdoc/>
        void ITouchListener.OnTouch(PointerEventArgs e)
        {
            // Overwritten on every touch and cleared in OnCardDropCompleted.
            this.cardDragPosition = e.TouchPoint;
        }

        /// <inheritdoc/>
        void ITapGestureListener.OnTap(TapEventArgs e)
        {
            // Taps arriving after Dispose, or after the info has been collected, are ignored.
            if (CardViewInfo == null || CardDetails == null)
            {
                return;
            }

            // The info resolves which column holds these details and their index within it; both
            // values go into the event unchanged.
            CardViewInfo.GetTappedCardDetails(CardDetails, out var column, out var index);

            // Data carries the unwrapped card data from GetCardData, not the raw CardDetails
            // object.
            KanbanCardTappedEventArgs cardTappedEventArgs = new KanbanCardTappedEventArgs()
            {
                Column = column,
                Index = index,
                Data = KanbanHelper.GetCardData(CardDetails),
            };

            CardViewInfo.RaiseCardTappedEvent(cardTappedEventArgs);
        }

        /// <inheritdoc/>
        [UnconditionalSuppressMessage("Trimming", "IL2026:Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code", Justification = "<Pending>")]
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The binding uses the model as an explicit source, so any other binding context
            // leaves an earlier binding, or the default false, in place.
            if (this.BindingContext is KanbanModel context)
            {
                this.SetBinding(CanShowPlaceHolderProperty, new Binding(nameof(context.CanShowPlaceholder), source: context));
            }
        }

        /// <inheritdoc/>
        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            // A normal card paints nothing itself; only the placeholder state draws here.
            if (!CanShowPlaceHolder)
            {
                return;
            }

            // Saving and restoring the canvas state keeps the fill, stroke colour and dash pattern
            // from leaking into later drawing on the same canvas.
            canvas.SaveState();
            canvas.SetFillPaint(this.CardPlaceholderFill, dirtyRect);
            // The fill and the outline both use corner radius 8, so they trace the same shape.
            canvas.FillRoundedRectangle(dirtyRect, 8);
            // Only a solid brush gives a stroke colour. Any other brush leaves the canvas's
            // current stroke colour.
            if (this.CardPlaceholderStroke is SolidColorBrush brush)
            {
                canvas.StrokeColor = brush.Color;
            }

            // The outline is drawn as 4 units on, then 4 units off.
            canvas.StrokeDashPattern = [4, 4];
            canvas.DrawRoundedRectangle(dirtyRect, 8);
            canvas.RestoreState();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Updates the card data binding with the <see cref="CardItemView"/> content.
        /// </summary>
        internal void UpdateCardItemViews()
        {
            // Rebuilds the content from scratch. The flow direction is computed up front but
            // applied only when the default template is used.
            FlowDirection direction = KanbanHelper.GetFlowDirection(this.CardViewInfo);

            View view;

            if (CardViewInfo?.CardTemplate != null)
            {
                view = GetCardItemTemplateView(CardDetails!);
            }
            else
            {
                view = new Internals.DefaultCardTemplate { BindingContext = this.CardDetails };
                view.FlowDirection = direction;
            }

            Content = view;
            // The new content may have a different size, so measurement is invalidated to let the
            // parent layout run again.
            InvalidateMeasure();
        }

        /// <summary>
        /// Update the flow direction of the card item views.
        /// </summary>
        internal void UpdateFlowDirection()
        {
            // The default template can switch direction in place and redraw. A template-created
            // view gets its direction only when it is created, so it is rebuilt instead.
            if (Content is Internals.DefaultCardTemplate defaultTemplate)
            {
                defaultTemplate.FlowDirection = KanbanHelper.GetFlowDirection(this.CardViewInfo);
                defaultTemplate.InvalidateDrawable();
                InvalidateMeasure();
            }
            else
            {
                UpdateCardItemViews();
            }
        }

        /// <summary>
        /// Handles the disposal of <see cref="CardItemView"/>
        /// </summary>
        internal new void Dispose()
        {
            // Handlers are detached first, while GestureRecognizers still holds the recognizers
            // that UnWireEvents enumerates. Clearing the collection first would leave the handlers
            // attached.
            this.UnWireEvents();
            if (this.Content != null)
            {
                var view = this.Content;
                view?.Handler?.DisconnectHandler();
            }

            if (this.GestureRecognizers != null)
            {
                this.GestureRecognizers.Clear();
            }

            if (this.CardDetails != null)
            {
                this.CardDetails = null;
            }

            // With CardViewInfo cleared, any later tap or drag callback becomes a no-op through
            // its null check.
            if (CardViewInfo != null)
            {
                this.CardViewInfo = null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A default value creator runs once per card, so each card gets its own brush instance.
        /// </summary>
        private static object CardPlaceholderFillDefaultValueCreator(BindableObject bindable)
        {
            return new SolidColorBrush(Color.FromArgb("#F3EDF7"));
        }

        private static object CardPlaceholderStrokeDefaultValueCreator(BindableObject bindable)
        {
            return new SolidColorBrush(Color.FromArgb("#CAC4D0"));
        }

        /// <summary>
        /// Falls back to the default template when no CardTemplate is set. Unlike the constructor's
        /// fallback, this path does not set a flow direction.
        /// </summary>
        private View GetCardItemTemplateView(object cardDetails)
        {
            if (CardViewInfo?.CardTemplate == null)
            {
                return new Internals.DefaultCardTemplate()
                {
                    BindingContext = cardDetails
                };
            }

            DataTemplate? template = CardViewInfo.CardTemplate;
            var isRightTolLeft = CardViewInfo.IsRTL;
            // The template binds to the unwrapped data when GetCardData yields one; if it returns
            // null, the original details are used.
            cardDetails = KanbanHelper.GetCardData(cardDetails) ?? cardDetails;
            DataTemplateSelector? selector = null;

            // A selector is asked for the concrete template for this item, with this card as the
            // container. A plain DataTemplate is used as it is.
            if (template is DataTemplateSelector templateSelector)
            {
                selector = templateSelector;
            }

            if (selector != null)
            {
                template = selector.SelectTemplate(cardDetails, this);
                return KanbanHelper.CreateTemplateView(template, cardDetails, isRightTolLeft);
            }
            else
            {
                return KanbanHelper.CreateTemplateView(template, cardDetails, isRightTolLeft);
            }
        }

        private void OnCardDragStarting(object? sender, DragStartingEventArgs e)
        {
            // The last touch point, possibly null, is stored under "Position" before the
            // controller runs, so the controller can read it from the drag data.
            e.Data.Properties.Add("Position", this.cardDragPosition);
            CardViewInfo?.DragAndDropController?.ProcessOnDragStarting(this, e);
        }

        private void OnCardDragOver(object? sender, DragEventArgs e)
        {
            // Forwarded with this card as the view. If the info or its controller is gone, the
            // event is dropped.
            CardViewInfo?.DragAndDropController?.ProcessOnDragOver(this, e);
        }

        private void OnDragLeave(object? sender, DragEventArgs e)
        {
            CardViewInfo?.DragAndDropController?.ProcessOnDragLeave(this, e);
        }

        private void OnCardDrop(object? sender, DropEventArgs e)
        {
            CardViewInfo?.DragAndDropController?.ProcessOnDrop(this, e);
        }

        private void OnCardDropCompleted(object? sender, DropCompletedEventArgs e)
        {
            // The touch point is cleared after the controller finishes, so the next drag cannot
            // pick up a stale position.
            CardViewInfo?.DragAndDropController?.ProcessOnDropCompleted(this, e);
            this.cardDragPosition = null;
        }

        /// <summary>
        /// Reverses the constructor's registrations. OfType finds the recognizers wherever they sit
        /// in the collection.
        /// </summary>
        private void UnWireEvents()
        {
            this.RemoveTouchListener(this);
            this.RemoveGestureListener(this);
            foreach (var gestureRecognizer in this.GestureRecognizers.OfType<DragGestureRecognizer>())
            {
                gestureRecognizer.DragStarting -= OnCardDragStarting;
                gestureRecognizer.DropCompleted -= OnCardDropCompleted;
            }

            foreach (var gestureRecognizer in this.GestureRecognizers.OfType<DropGestureRecognizer>())
            {
                gestureRecognizer.DragOver -= OnCardDragOver;
                gestureRecognizer.Drop -= OnCardDrop;
                gestureRecognizer.DragLeave -= OnDragLeave;
            }
        }

        #endregion
    }
}
