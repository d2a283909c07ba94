namespace Syncfusion.Maui.Kanban
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Maui.Controls;

    /// <summary>
    /// A column of the board: the cards whose category is one of its <see cref="Categories"/>, under a header with
    /// its <see cref="Title"/>, card count and limits.
    /// </summary>
    public class KanbanColumn : ContentView
    {
        #region Bindable Properties

        /// <summary>Identifies the <see cref="Title"/> bindable property.</summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(KanbanColumn), string.Empty);

        /// <summary>Identifies the <see cref="Categories"/> bindable property.</summary>
        public static readonly BindableProperty CategoriesProperty =
            BindableProperty.Create(nameof(Categories), typeof(IList<object>), typeof(KanbanColumn), null);

        /// <summary>Identifies the <see cref="MinimumLimit"/> bindable property.</summary>
        public static readonly BindableProperty MinimumLimitProperty =
            BindableProperty.Create(nameof(MinimumLimit), typeof(int), typeof(KanbanColumn), 0);

        /// <summary>Identifies the <see cref="MaximumLimit"/> bindable property.</summary>
        public static readonly BindableProperty MaximumLimitProperty =
            BindableProperty.Create(nameof(MaximumLimit), typeof(int), typeof(KanbanColumn), int.MaxValue);

        /// <summary>Identifies the <see cref="IsExpanded"/> bindable property.</summary>
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(KanbanColumn), true);

        /// <summary>Identifies the <see cref="ErrorBarSettings"/> bindable property.</summary>
        public static readonly BindableProperty ErrorBarSettingsProperty =
            BindableProperty.Create(nameof(ErrorBarSettings), typeof(KanbanErrorBarSettings), typeof(KanbanColumn), null);

        /// <summary>Identifies the <see cref="NoCardTemplate"/> bindable property.</summary>
        public static readonly BindableProperty NoCardTemplateProperty =
            BindableProperty.Create(nameof(NoCardTemplate), typeof(DataTemplate), typeof(KanbanColumn), null);

        /// <summary>Identifies the <see cref="ItemsCount"/> bindable property.</summary>
        internal static readonly BindableProperty ItemsCountProperty =
            BindableProperty.Create(nameof(ItemsCount), typeof(int), typeof(KanbanColumn), 0);

        #endregion

        #region Properties

        /// <summary>Gets or sets the title shown in the header.</summary>
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>Gets or sets the categories whose cards the column shows.</summary>
        public IList<object>? Categories
        {
            get => (IList<object>?)GetValue(CategoriesProperty);
            set => SetValue(CategoriesProperty, value);
        }

        /// <summary>Gets or sets the fewest cards the column should hold; a drag may not take it below.</summary>
        public int MinimumLimit
        {
            get => (int)GetValue(MinimumLimitProperty);
            set => SetValue(MinimumLimitProperty, value);
        }

        /// <summary>Gets or sets the most cards the column may hold; a drag may not take it above.</summary>
        public int MaximumLimit
        {
            get => (int)GetValue(MaximumLimitProperty);
            set => SetValue(MaximumLimitProperty, value);
        }

        /// <summary>Gets or sets a value indicating whether the column shows its cards or a narrow collapsed strip.</summary>
        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        /// <summary>Gets or sets the bar that shows whether the column keeps its limits.</summary>
        public KanbanErrorBarSettings? ErrorBarSettings
        {
            get => (KanbanErrorBarSettings?)GetValue(ErrorBarSettingsProperty);
            set => SetValue(ErrorBarSettingsProperty, value);
        }

        /// <summary>Gets or sets the view shown while the column has no cards.</summary>
        public DataTemplate? NoCardTemplate
        {
            get => (DataTemplate?)GetValue(NoCardTemplateProperty);
            set => SetValue(NoCardTemplateProperty, value);
        }

        /// <summary>Gets or sets the number of cards shown in the column.</summary>
        public int ItemsCount
        {
            get => (int)GetValue(ItemsCountProperty);
            internal set => SetValue(ItemsCountProperty, value);
        }

        /// <summary>Gets or sets the board the column belongs to.</summary>
        internal SfKanban? Kanban { get; set; }

        /// <summary>Gets or sets the view of the column.</summary>
        internal KanbanColumnView? ColumnView { get; set; }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Applies the column's background to its card list and its collapsed strip.
        /// </summary>
        internal void ApplyBackground()
        {
            ColumnView?.ExpandedView?.UpdateColumnBackground();
            (ColumnView?.CollapsedView as Internals.CollapsedView)?.UpdateCollapsedColumnBackground();
        }

        /// <summary>
        /// Creates the column's view for <paramref name="kanban"/> if needed, and shows <paramref name="items"/> in it
        /// (null keeps the cards it shows; the same collection again is shown afresh).
        /// </summary>
        internal void UpdateColumnView(SfKanban kanban, IEnumerable? items)
        {
            ColumnView ??= new KanbanColumnView(kanban, this);
            if (items != null && ColumnView.ExpandedView?.ItemsView is { } itemsView)
            {
                var source = items as ObservableCollection<object> ?? new ObservableCollection<object>(items.Cast<object>());
                if (itemsView.ItemsSource == source)
                    itemsView.UpdateItemSource();
                else
                    itemsView.ItemsSource = source;
            }

            if (Background != null)
            {
                ApplyBackground();
            }
        }

        /// <summary>
        /// Releases the column's view. The view is detached first, because disposing the view disposes its column.
        /// </summary>
        internal void Dispose()
        {
            var columnView = ColumnView;
            ColumnView = null;
            columnView?.Dispose();
            Kanban = null;
        }

        #endregion
    }

    /// <summary>
    /// The columns of a board.
    /// </summary>
    public class KanbanColumnCollection : ObservableCollection<KanbanColumn>
    {
    }
}
