using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Themes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Syncfusion.Maui.Core.Localization;

namespace Syncfusion.Maui.Kanban
{
    /// <summary>
    /// Represent a class to provide visual representation of list data to support drag-and-drop functionality.
    /// </summary>
    [ContentProperty(nameof(Columns))]
    public class SfKanban : View, IContentView, IKanbanInfo, ICardViewInfo, IDragAndDropInfo, IParentThemeElement
    {
        #region Fields

        private string swimlaneKey = string.Empty;
        private Grid? grid;
        private AbsoluteLayout? dragCardLayout;
        private ScrollView? scrollView;
        private WeakReference<KanbanColumnLayout>? kanbanColumnLayout;
        private DragAndDropController? dragAndDropController;
        private double actualWidth;
        /// <summary>
        /// Sentinel size. ArrangeOverride won't store a bounds width as actualWidth when the width
        /// or height equals this value.
        /// </summary>
        private const double maxSize = 8388607.5;
        private double internalColumnWidth;
        private ReadOnlyObservableCollection<KanbanColumn>? actualColumns;
        private KanbanColumnCollection? internalActualColumns;
        private KanbanDataManager? dataManager;

        #endregion

        #region Events

        /// <summary>
        /// Fires when drag interaction starts.
        /// </summary>
        public event EventHandler<KanbanDragStartEventArgs>? DragStart;

        /// <summary>
        /// Fires when drag interaction ends.
        /// </summary>
        public event EventHandler<KanbanDragEndEventArgs>? DragEnd;

        /// <summary>
        /// Fires when the dragged card enters the Kanban column. 
        /// It is triggered once when the dragged card enters the column boundary.
        /// </summary>
        public event EventHandler<KanbanDragEnterEventArgs>? DragEnter;

        /// <summary>
        /// Fires when the dragged card leaves the Kanban column. 
        /// It is triggered once when the dragged card exits the column boundary.
        /// </summary>
        public event EventHandler<KanbanDragLeaveEventArgs>? DragLeave;

        /// <summary>
        /// Fires when the dragged card is over the Kanban column. 
        /// It is triggered continuously while the card moves inside the column boundary.
        /// </summary>
        public event EventHandler<KanbanDragOverEventArgs>? DragOver;

        /// <summary>
        /// Fires when the card was tapped.
        /// </summary>
        public event EventHandler<KanbanCardTappedEventArgs>? CardTapped;

        /// <summary>
        /// Fires when the columns generated.
        /// </summary>
        internal event EventHandler? ColumnsGenerated;

        #endregion

        #region Dependecy Properties

        /// <summary>
        /// Using a <see cref="ColumnMappingPathProperty"/> as a backing store for the <see cref="ColumnMappingPath"/> property.
        /// </summary>
        public static readonly BindableProperty ColumnMappingPathProperty =
            BindableProperty.Create(nameof(ColumnMappingPath), typeof(string), typeof(SfKanban), null, propertyChanged:OnColumnMappingPathPropertyChanged, defaultValueCreator: (x) => "Category");

        /// <summary>
        /// Using a <see cref="AutoGenerateColumnsProperty"/> as a backing store for the <see cref="AutoGenerateColumns"/> property.
        /// </summary>
        public static readonly BindableProperty AutoGenerateColumnsProperty =
            BindableProperty.Create(nameof(AutoGenerateColumns), typeof(bool), typeof(SfKanban), null, propertyChanged:OnAutoGenerateColumnsChanged, defaultValueCreator: (x) => true);

        /// <summary>
        /// Using a <see cref="MinimumHeaderHeightProperty"/> as a backing store for the <see cref="MinimumHeaderHeight"/> property.
        /// </summary>
        public static readonly BindableProperty MinimumHeaderHeightProperty =
            BindableProperty.Create(nameof(MinimumHeaderHeight), typeof(double), typeof(SfKanban), null, propertyChanged:OnMinimumHeaderHeightChanged, defaultValueCreator: (x) => 40.0);

        /// <summary>
        /// Using a <see cref="MaximumHeaderHeightProperty"/> as a backing store for the <see cref="MaximumHeaderHeight"/> property.
        /// </summary>
        public static readonly BindableProperty MaximumHeaderHeightProperty =
            BindableProperty.Create(nameof(MaximumHeaderHeight), typeof(double), typeof(SfKanban), null, propertyChanged:OnMaximumHeaderHeightChanged, defaultValueCreator: (x) => 250.0);

        /// <summary>
        /// Using a <see cref="MinimumColumnWidthProperty"/> as a backing store for the <see cref="MinimumColumnWidth"/> property.
        /// </summary>
        public static readonly BindableProperty MinimumColumnWidthProperty =
            BindableProperty.Create(nameof(MinimumColumnWidth), typeof(double), typeof(SfKanban), null, propertyChanged:OnMinimumColumnWidthChanged, defaultValueCreator: (x) => 250.0);

        /// <summary>
        /// Using a <see cref="MaximumColumnWidthProperty"/> as a backing store for the <see cref="MaximumColumnWidth"/> property.
        /// </summary>
        public static readonly BindableProperty MaximumColumnWidthProperty =
            BindableProperty.Create(nameof(MaximumColumnWidth), typeof(double), typeof(SfKanban), null, propertyChanged:OnMaximumColumnWidthChanged, defaultValueCreator: (x) => 450.0);

        /// <summary>
        /// Using a <see cref="ItemsSourceProperty"/> as a backing store for the <see cref="ItemsSource"/> property.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfKanban), null, propertyChanged: OnItemsSourceChanged, defaultValueCreator: (x) => null);

        /// <summary>
        /// Using a <see cref="ColumnsProperty"/> as a backing store for the <see cref="Columns"/> property.
        /// </summary>
        public static readonly BindableProperty ColumnsProperty =
            BindableProperty.Create(nameof(Columns), typeof(KanbanColumnCollection), typeof(SfKanban), null, propertyChanged: OnColumnsPropertyChanged, defaultValueCreator: (x) => new KanbanColumnCollection());

        /// <summary>
        /// Using a <see cref="WorkflowsProperty"/> as a backing store for the <see cref="Workflows"/> property.
        /// </summary>
        public static readonly BindableProperty WorkflowsProperty =
            BindableProperty.Create(nameof(Workflows), typeof(List<KanbanWorkflow>), typeof(SfKanban), null, defaultValueCreator: (x) => new List<KanbanWorkflow>());

        /// <summary>
        /// Using a <see cref="ColumnWidthProperty"/> as a backing store for the <see cref="ColumnWidth"/> property.
        /// </summary>
        public static readonly BindableProperty ColumnWidthProperty =
            BindableProperty.Create(nameof(ColumnWidth), typeof(double), typeof(SfKanban), null, propertyChanged:OnColumnWidthChanged, defaultValueCreator: (x) => double.NaN);

        /// <summary>
        /// Using a <see cref="CardTemplateProperty"/> as a backing store for the <see cref="CardTemplate"/> property.
        /// </summary>
        public static readonly BindableProperty CardTemplateProperty =
            BindableProperty.Create(nameof(CardTemplate), typeof(DataTemplate), typeof(SfKanban), null, propertyChanged: OnCardTemplatePropertyChanged, defaultValueCreator: (x) => null);

        /// <summary>
        /// Using a <see cref="HeaderTemplateProperty"/> as a backing store for the <see cref="HeaderTemplate"/> property.
        /// </summary>
        public static readonly BindableProperty HeaderTemplateProperty =
            BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(SfKanban), null, propertyChanged: OnHeaderTemplatePropertyChanged, defaultValueCreator: (x) => null);

        /// <summary>
        /// Using a <see cref="SortingOrderProperty"/> as a backing store for the <see cref="SortingOrder"/> property.
        /// </summary>
        public static readonly BindableProperty SortingOrderProperty =
            BindableProperty.Create(nameof(SortingOrder), typeof(KanbanSortingOrder), typeof(SfKanban), null, propertyChanged: OnSortingPropertyChanged, defaultValueCreator: (x) => KanbanSortingOrder.Ascending);

        /// <summary>
        /// Using a <see cref="SortingMappingPathProperty"/> as a backing store for the <see cref="SortingMappingPath"/> property.
        /// </summary>
        public static readonly BindableProperty SortingMappingPathProperty =
            BindableProperty.Create(nameof(SortingMappingPath), typeof(string), typeof(SfKanban), null, propertyChanged: OnSortingPropertyChanged, defaultValueCreator: (x) => string.Empty);

        /// <summary>
        /// Using a <see cref="EnableLiquidGlassEffectProperty"/> as a backing store for the <see cref="EnableLiquidGlassEffect"/> property.
        /// </summary>
        public static readonly BindableProperty EnableLiquidGlassEffectProperty =
            BindableProperty.Create(nameof(EnableLiquidGlassEffect), typeof(bool), typeof(SfKanban), null, defaultValueCreator: (x) => false);

        /// <summary>
        /// Using a <see cref="ColorModelProperty"/> as a backing store for the <see cref="ColorModel"/> property.
        /// </summary>
        internal static readonly BindableProperty ColorModelProperty =
            BindableProperty.Create(nameof(ColorModel), typeof(List<KanbanColorMapping>), typeof(SfKanban), null, propertyChanged: OnColorModelChanged, defaultValueCreator: (x) => null);

        /// <summary>
        /// using a <see cref="HeaderStyleProperty"/> as a backing store for the <see cref="HeaderStyle"/> property.
        /// </summary>
        internal static readonly BindableProperty HeaderStyleProperty =
            BindableProperty.Create(nameof(HeaderStyle), typeof(KanbanHeaderStyle), typeof(SfKanban), null, propertyChanged: OnHeaderStyleChanged, defaultValueCreator: (x) => new KanbanHeaderStyle());
        #endregion

        #region DependencyProperty callback methods

        /// <summary>
        /// Rebuilds everything for the new key. The columns and their views are cleared before the
        /// records are rebuilt, so no column keeps cards grouped under the old key. The columns are
        /// then generated from the data, or taken from Columns. Nothing happens until the data
        /// manager exists.
        /// </summary>
        private static void OnColumnMappingPathPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not SfKanban kanban || kanban.dataManager == null || kanban.InternalActualColumns == null)
                return;

            // A null path stops the rebuild, and the old columns stay as they are.
            if (newValue is not string columnKey)
                return;

            kanban.InternalActualColumns.Clear();
            kanban.KanbanColumnLayout?.ClearKanbanColumnViews();
            kanban.dataManager.ColumnKey = columnKey;
            kanban.dataManager.CreateRecords();
            if (kanban.AutoGenerateColumns)
                kanban.GenerateAutoColumns();
            else
                kanban.GenerateCustomColumn();
        }

        /// <summary>
        /// Switching modes drops every column and rebuilds the records. The columns are then
        /// generated from the data, or taken from Columns.
        /// </summary>
        private static void OnAutoGenerateColumnsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not SfKanban kanban || kanban.dataManager == null || kanban.InternalActualColumns == null)
                return;

            kanban.InternalActualColumns.Clear();
            kanban.KanbanColumnLayout?.ClearKanbanColumnViews();
            kanban.dataManager.CreateRecords();
            if ((bool)newValue)
            {
                kanban.GenerateAutoColumns();
            }
            else
                kanban.GenerateCustomColumn();

        }

        private static void OnColumnWidthChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var kanban = bindable as SfKanban;
            if (kanban == null)
                return;

            kanban.SetWidthToKanban(kanban.actualWidth);
        }

        private static void OnMinimumColumnWidthChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var kanban = bindable as SfKanban;
            if (kanban == null)
                return;

            kanban.SetWidthToKanban(kanban.actualWidth);
        }

        private static void OnMaximumColumnWidthChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var kanban = bindable as SfKanban;
            if (kanban == null)
                return;

            kanban.SetWidthToKanban(kanban.actualWidth);
        }

        private static void OnMinimumHeaderHeightChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var kanban = bindable as SfKanban;
            if (kanban == null || kanban.KanbanColumnLayout == null)
                return;

            kanban.KanbanColumnLayout.UpdateColumnHeaderHeight();
            kanban.KanbanColumnLayout.UpdateColumnHeaderLayout();
        }

        private static void OnMaximumHeaderHeightChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var kanban = bindable as SfKanban;
            if (kanban == null || kanban.KanbanColumnLayout == null)
                return;

            kanban.KanbanColumnLayout.UpdateColumnHeaderHeight();
            kanban.KanbanColumnLayout.UpdateColumnHeaderLayout();
        }

        /// <summary>
        /// Moves the collection listener from the old Columns collection to the new one. The old
        /// columns have their BindingContext cleared so they no longer follow this control's
        /// binding.
        /// </summary>
        private static void OnColumnsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var kanban = bindable as SfKanban;
            if (kanban == null)
                return;

            // Handle old collection
            if (oldValue is ObservableCollection<KanbanColumn> oldColumns)
            {
                oldColumns.CollectionChanged -= kanban.OnColumnsCollectionChanged;

                foreach (var column in oldColumns)
                {
                    column.BindingContext = null;
                }
            }

            // Handle new collection
            if (newValue is ObservableCollection<KanbanColumn> newColumns)
            {
                newColumns.CollectionChanged += kanban.OnColumnsCollectionChanged;
                // Clears the current columns and views, so GenerateCustomColumn rebuilds them all
                // from the new collection.
                kanban.InternalActualColumns?.Clear();
                kanban.KanbanColumnLayout?.ClearKanbanColumnViews();
                kanban.GenerateCustomColumn();
            }
        }

        private static void OnColorModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // For internal use only, no need to implement this
        }

        /// <summary>
        /// Re-parents the header style and moves the property listener onto the new instance. This
        /// means only the current style's changes refresh the headers.
        /// </summary>
        private static void OnHeaderStyleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not SfKanban kanban)
                return;

            KanbanHelper.SetParent((Element?)oldValue, (Element?)newValue, kanban);
            if (oldValue is KanbanHeaderStyle styleOld)
            {
                styleOld.PropertyChanged -= kanban.OnHeaderStylePropertyChanged;
            }

            if (newValue is KanbanHeaderStyle styleNew)
            {
                styleNew.PropertyChanged += kanban.OnHeaderStylePropertyChanged;
            }

            kanban.KanbanColumnLayout?.InvalidateColumnHeaderViews();

        }

        /// <summary>
        /// Changes before the control is loaded are ignored, because the header views are built
        /// with the current style later.
        /// </summary>
        private void OnHeaderStylePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (KanbanColumnLayout == null || !IsLoaded)
                return;

            KanbanColumnLayout.InvalidateColumnHeaderViews();
        }

        /// <summary>
        /// Re-maps every column so its cards are put in order again. This is skipped while
        /// SortingMappingPath is empty, so changing only SortingOrder has no effect until a path is
        /// set.
        /// </summary>
        private static void OnSortingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not SfKanban kanban || kanban.InternalActualColumns == null || string.IsNullOrEmpty(kanban.SortingMappingPath))
                return;

            foreach (var column in kanban.InternalActualColumns)
            {
                kanban.MapColumnRecords(column);
            }
        }

        private static void OnHeaderTemplatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var kanban = bindable as SfKanban;
            if (kanban == null || kanban.KanbanColumnLayout == null)
                return;

            kanban.KanbanColumnLayout.RemoveColumnHeaderTemplateView();
            kanban.KanbanColumnLayout.UpdateColumnHeaderLayout();
        }

        private static void OnCardTemplatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var kanban = bindable as SfKanban;
            if (kanban == null)
                return;

            kanban.KanbanColumnLayout?.UpdateCardItemViews();
        }

        /// <summary>
        /// The order matters here. The old items are unwired and their cards cleared while the old
        /// records still exist. The new items are wired before the records are rebuilt and the
        /// columns generated. Per-item listeners are only attached when the collection raises
        /// change notifications.
        /// </summary>
        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var kanban = bindable as SfKanban;
            if (kanban == null)
                return;

            // Remove old collection changed listener
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                IEnumerable oldItemsSource = (IEnumerable)oldValue;

                foreach (var item in oldItemsSource)
                {
                    kanban.UnWireKanbanItemPropertyChanged(item);
                }

                kanban.ResetCard();
                oldCollection.CollectionChanged -= kanban.OnItemsSourceCollectionChanged;
            }

            // Add new collection changed listener
            if (newValue is INotifyCollectionChanged newCollection)
            {
                IEnumerable newItemsSource = (IEnumerable)newValue;

                foreach (var item in newItemsSource)
                {
                    kanban.WireKanbanItemPropertyChanged(item);
                }

                newCollection.CollectionChanged += kanban.OnItemsSourceCollectionChanged;
            }
            // A null source leaves the old records in the data manager, but the columns are still
            // regenerated.
            if (kanban.dataManager != null && newValue is IEnumerable newData)
            {
                kanban.dataManager.ItemsSource = newData;
                kanban.dataManager.CreateRecords();
            }

            // A null source always takes the custom-column path, even when AutoGenerateColumns is
            // true.
            if (newValue is IEnumerable && kanban.AutoGenerateColumns)
            {
                kanban.GenerateAutoColumns();
            }
            else
                kanban.GenerateCustomColumn();
        }

        /// <summary>
        /// Sends each column property change to the smallest matching refresh. A change to
        /// Categories also re-maps the cards, and may be followed by a header refresh in the same
        /// call.
        /// </summary>
        private void OnKanbanColumnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            var column = sender as KanbanColumn;

            if (column == null || propertyName == null)
                return;

            if (propertyName == nameof(KanbanColumn.Categories))
            {
                MapColumnRecords(column);
            }

            if (propertyName == nameof(KanbanColumn.MaximumLimit) || propertyName == nameof(KanbanColumn.MinimumLimit) || propertyName == nameof(KanbanColumn.Title))
            {
                KanbanColumnLayout?.UpdateColumnHeaderLayout();
            }
            else if (propertyName == nameof(KanbanColumn.IsExpanded))
            {
                KanbanColumnLayout?.UpdateColumnViewState(column);
            }
            else if (propertyName == nameof(KanbanColumn.ErrorBarSettings))
            {
                if (column.ErrorBarSettings != null)
                {
                    // Subscribes to the new error bar settings. Each change to this property adds
                    // one more subscription.
                    column.ErrorBarSettings.PropertyChanged += OnErrorBarSettingsPropertyChanged;
                }

                KanbanColumnLayout?.UpdateColumnHeaderLayout();
            }
            else if (propertyName == nameof(KanbanColumn.Background))
            {
                column.ApplyBackground();
            }
            else if (propertyName == nameof(KanbanColumn.NoCardTemplate))
            {
                column?.ColumnView?.ExpandedView?.UpdateNoCardTemplateView();
            }
        }


        private void OnErrorBarSettingsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            var errorBarSettings = sender as KanbanErrorBarSettings;

            if (errorBarSettings == null || propertyName == null)
                return;

            KanbanColumnLayout?.UpdateColumnHeaderLayout();
        }

        private void OnKanbanModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            var kanbanModel = sender as KanbanModel;

            if (propertyName == null || kanbanModel == null)
                return;

            // A category change is handled as a move: the card is removed from the old record and
            // then added under its new key, at the end of the column. The drag flag is cleared
            // afterwards, so the next plain property change updates the views again.
            if (e.PropertyName == "Category")
            {
                RemoveDataFromColumn(kanbanModel, true);
                AddDataToColumn(kanbanModel, -1);

                if (dragAndDropController == null || !dragAndDropController.IsCategoryChanged)
                    return;

                dragAndDropController.IsCategoryChanged = false;
            }
        }

        private void OnCustomModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;

            if (sender == null || string.IsNullOrEmpty(propertyName))
                return;

            // Both the mapped path and the literal "Category" trigger the move, so models that use
            // either name are tracked.
            string?[] propertyNames = { ColumnMappingPath, "Category" };
            if (!propertyNames.Contains(propertyName))
                return;

            RemoveDataFromColumn(sender, true);
            AddDataToColumn(sender, -1);

            // Clears the flag set by a drag. The remove and add above used it to skip view
            // updates, because the drop updates the views itself.
            if (dragAndDropController == null || !dragAndDropController.IsCategoryChanged)
                return;

            dragAndDropController.IsCategoryChanged = false;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SfKanban"/> class.
        /// </summary>
        public SfKanban()
        {
            LicenseHelper.ValidateLicense(this, false, Syncfusion.Licensing.Platform.MAUI, "");
            ThemeElement.InitializeThemeResources(this, "SfKanbanTheme");
            LocalizationResourceAccessor.InitializeDefaultResource("Syncfusion.Maui.Kanban.Resources.SfKanban", typeof(SfKanban));
            SetParentSettings();
            MinimumWidthRequest = 300;
            MinimumHeightRequest = 300;
            InitializeKanbanItems();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether to generate the Kanban columns automatically based on the unique data in the column mapping path.
        /// </summary>
        /// <remarks>
        /// Setting this property to true will override the custom columns defined in <see cref="SfKanban.Columns"/> property.
        /// </remarks>
        public bool AutoGenerateColumns
        {
            get { return (bool)GetValue(AutoGenerateColumnsProperty); }
            set { SetValue(AutoGenerateColumnsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the data source for the SfKanban. This is a bindable property.
        /// </summary>
        /// <remarks>
        /// This property represents the collection of items that will be displayed within the SfKanban.
        /// </remarks>
        public IEnumerable? ItemsSource
        {
            get { return (IEnumerable?)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the minimum width for the columns. This is a bindable property.
        /// </summary>
        /// <remarks>
        /// This property represents the minimum width that a user can customize for the columns.
        /// </remarks>
        public double MinimumColumnWidth
        {
            get { return (double)GetValue(MinimumColumnWidthProperty); }
            set { SetValue(MinimumColumnWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the width for the columns.
        /// </summary>
        /// <value>A double value that represents the width of the columns.</value>
        /// <remarks>
        /// If the ColumnWidth is not set by the user, the Kanban will calculate the column width based on the MaximumColumnWidth/MinimumColumnWidth properties.
        /// </remarks>
        public double ColumnWidth
        {
            get { return (double)GetValue(ColumnWidthProperty); }
            set { SetValue(ColumnWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the maximum width for the columns. This is a bindable property.
        /// </summary>
        /// <remarks>
        /// This property represents the largest width that can be used to display columns. Columns will not exceed this 
        /// width when the user customizes them.
        /// </remarks>
        public double MaximumColumnWidth
        {
            get { return (double)GetValue(MaximumColumnWidthProperty); }
            set { SetValue(MaximumColumnWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the maximum height for the column header. This is a bindable property.
        /// </summary>
        /// <remarks>
        /// This property represent the maximum height that user can customize for the column header.
        /// </remarks>
        public double MaximumHeaderHeight
        {
            get { return (double)GetValue(MaximumHeaderHeightProperty); }
            set { SetValue(MaximumHeaderHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the minimum height for the column header. This is a bindable property.
        /// </summary>
        /// <remarks>
        /// This property represent the minimum height that user can customize for the column header.
        /// </remarks>
        public double MinimumHeaderHeight
        {
            get { return (double)GetValue(MinimumHeaderHeightProperty); }
            set { SetValue(MinimumHeaderHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the collection that defines one or more <see cref="KanbanColumn"/> objects.
        /// </summary>
        /// <remarks>
        /// Gets or sets the collection of one or more <see cref="KanbanColumn"/> objects. This is a bindable property.
        /// </remarks>
        public KanbanColumnCollection? Columns
        {
            get => (KanbanColumnCollection?)GetValue(ColumnsProperty);
            set { SetValue(ColumnsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the column mapping path. This is a bindable property.
        /// </summary>
        /// <remarks>
        /// This property represents the property name in the data objects, which will be populated as the kanban columns title.
        /// For an example, when you set Category as column mapping path, the columns will get generated dynamically with the values of Category property in the data objects and the column title represents it.
        /// </remarks>
        public string? ColumnMappingPath
        {
            get { return (string?)GetValue(ColumnMappingPathProperty); }
            set { SetValue(ColumnMappingPathProperty, value); }
        }

        /// <summary>
        /// Gets or sets the collection of workflow defined for columns. This is a bindable property.
        /// </summary>
        /// <remarks>
        /// This property represents the collection of workflow category and its allowed transistions categories. When card moves to different column it only allowed within the mentioned transistions categories related to this category.
        /// </remarks>
        public List<KanbanWorkflow> Workflows
        {
            get => (List<KanbanWorkflow>)GetValue(WorkflowsProperty);
            set { SetValue(WorkflowsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <see cref="CardTemplate"/> for the SfKanban boards, enabling customization of card layouts and content presentation.
        /// </summary>
        /// <value>Object of <see cref="DataTemplate"/> instance. The default value is a null.</value>
        /// <remarks>
        /// The <see cref="CardTemplate"/> property represents the template for individual cards within the kanban board. 
        /// It allows you to define the layout and content of cards as a <see cref="DataTemplate"/>. 
        /// By customizing the template, you can control how card data is bound to the visual elements. 
        /// You can style card titles, descriptions, or other relevant content based on your data. 
        /// The ability to customize the card template empowers you to create a unique and user-friendly visual representation of individual cards.
        /// </remarks>
        public DataTemplate? CardTemplate
        {
            get => (DataTemplate?)GetValue(CardTemplateProperty);
            set => SetValue(CardTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="HeaderTemplate"/> for the SfKanban boards, allowing customization of column header layouts and content display.
        /// </summary>
        /// <value>An object of <see cref="DataTemplate"/> instance. The default value is a null.</value>
        /// <remarks>
        /// The <see cref="HeaderTemplate"/> property represents the template for column headers within the kanban board. 
        /// It allows you to define the layout and content of each column's header as a <see cref="DataTemplate"/>. 
        /// By customizing the template, you can control how column data is bound to the visual elements. 
        /// You can style column titles, categories, or other relevant header information to reflect your data structure. 
        /// The ability to customize the header template enables you to design a unique and cohesive user interface that aligns with your kanban board's requirements.
        /// </remarks>
        public DataTemplate? HeaderTemplate
        {
            get => (DataTemplate?)GetValue(HeaderTemplateProperty);
            set => SetValue(HeaderTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets a value of <see cref="KanbanSortingOrder"/> that defines the order in which items are sorted in the Kanban column.
        /// </summary>
        /// <value>An enum value of <see cref="KanbanSortingOrder"/>. The default value is a KanbanSortingOrder.Ascending.
        /// </value>
        /// <remarks>
        /// The SortingOrder property determines whether the items in the column should be sorted 
        /// in ascending or descending order based on the value of the SortingMappingPath.
        /// <para>List of supported values:</para>
        /// <para/>1. KanbanSortingOrder.Ascending
        /// <para/>2. KanbanSortingOrder.Descending
        /// </remarks>
        /// /// <example>
        /// <code language="x-kanban">
        /// <![CDATA[
        ///  <kanban:SfKanban SortingOrder="Descending" SortingMappingPath="Rank"/>
        /// ]]>
        /// </code>
        /// <code language="C#">
        /// <![CDATA[
        ///   SfKanban kanban = new SfKanban();
        ///   kanban.SortingOrder = KanbanSortingOrder.Descending;
        ///   this.Content = kanban;
        /// ]]>
        /// </code>
        /// </example>
        /// <figure>
        ///     <image src="KanbanImages/kanban_sortingorder.png" alt="Sorting in Kanban" width="300px" height="400px">
        ///          <figcaption>Kanban sorting</figcaption>
        ///     </image>
        /// </figure>
        public KanbanSortingOrder SortingOrder
        {
            get { return (KanbanSortingOrder)GetValue(SortingOrderProperty); }
            set { SetValue(SortingOrderProperty, value); }
        }

        /// <summary>
        /// Gets or sets the sorting mapping path.
        /// The Kanban column items will be sorted based on the property value of the SortingMappingPath. This is a bindable property.
        /// </summary>
        /// <remarks>
        /// This property represents the name of the property in the data objects to bind the sorting direction with the item property.
        /// The sorting direction of Kanban column items will be determined by this property based on the SortingOrder.
        /// </remarks>
        /// <example>
        /// <code language="x-kanban">
        /// <![CDATA[
        /// 
        ///  <kanban:SfKanban 
        ///             ColumnMappingPath="Category"
        ///             SortingMappingPath="Rank"
        ///             SortingOrder="Descending">
        ///        <kanban:SfKanban.Columns></kanban:SfKanban.Columns>
        ///  </kanban:SfKanban>
        /// ]]>
        /// </code>
        /// <code language="C#">
        /// <![CDATA[
        /// 
        /// SfKanban kanban = new SfKanban();
        /// kanban.ItemsSource = dataSource;
        /// kanban.ColumnMappingPath = "Category";
        /// kanban.SortingOrder = KanbanSortingOrder.Descending;
        /// kanban.SortingMappingPath = "Rank";
        /// 
        /// This.Content = kanban;
        /// ]]>
        /// </code>
        /// </example>
        /// <figure>
        ///     <image src="KanbanImages/Sorting_img.png" alt="Sorting in Kanban" width="300px" height="400px">
        ///          <figcaption>Kanban sorting</figcaption>
        ///      </image>
        /// </figure>
        public string? SortingMappingPath
        {
            get => (string?)GetValue(SortingMappingPathProperty);
            set => SetValue(SortingMappingPathProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether to enable or disable the liquid glass effect for the column header. This is a bindable property.
        /// </summary>
        /// <remarks>
        /// This property is applied from iOS 26 (Liquid Glass supported) for Appearance.BlurStyle [dark, light] and ReduceTransparency [OFF, ON] to achieve the specified blur effect.
        /// </remarks>
        public bool EnableLiquidGlassEffect
        {
            get => (bool)GetValue(EnableLiquidGlassEffectProperty);
            set  => SetValue(EnableLiquidGlassEffectProperty, value);
        }

        /// <summary>
        /// Gets a <see cref="KanbanColumn" />.A collection of the KanbanColumn objects visible to the user.
        /// </summary>
        /// <value>The default value is <see langword="null" />. This property gets the collection of <see cref="KanbanColumn" /> objects that are visible to the user.</value>
        /// <remarks>
        /// The <see cref="Columns"/> property allows you to retrieve a collection of <see cref="KanbanColumn"/> objects that are currently visible to the user.
        /// When the <see cref="AutoGenerateColumns"/> property is set to true, the SfKanban view automatically generates columns based on the items in the provided <see cref="ItemsSource"/> collection.
        /// Each column represents a distinct category and displays the corresponding items.
        /// Each <see cref="KanbanColumn"/> in the <see cref="Columns"/> collection contains two properties of type <see cref="ObservableCollection{T}"/>:
        /// <para>Categories - represents the category values assigned to the Kanban column.</para>
        /// </remarks>
        public ReadOnlyObservableCollection<KanbanColumn> ActualColumns
        {
            get => actualColumns!;
            internal set { actualColumns = value; OnPropertyChanged(); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the column width.
        /// </summary>
        /// <remarks>
        /// This property represents the column width which is determined based on MaximumColumnWidth/MinimumColumnWidth property
        /// or else this property value.
        /// </remarks>
        [Browsable(false)]
        public double InternalColumnWidth
        {
            // Setting the width always refreshes the layout, even when the value is unchanged.
            get => internalColumnWidth;
            set
            {
                internalColumnWidth = value;
                OnPropertyChanged();
                KanbanColumnLayout?.UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets the column header height
        /// </summary>
        internal double ActualColumnHeight { get; set; }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets or sets the key(in KanbanModel) with which the swimlane will be grouped.
        /// </summary>
        internal string? SwimlaneKey
        {
            // Kept in step with the data manager when it exists. Before that,
            // InitializeKanbanItems copies it.
            get => swimlaneKey;
            set
            {
                swimlaneKey = value!;
                if (dataManager != null)
                {
                    dataManager.SwimlaneKey = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the columns which will be used internally within this control.
        /// </summary>
        internal KanbanColumnCollection? InternalActualColumns
        {
            get => internalActualColumns;
            set { internalActualColumns = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Gets or sets the color model for column colors.
        /// </summary>
        internal List<KanbanColorMapping>? ColorModel
        {
            get => (List<KanbanColorMapping>?)GetValue(ColorModelProperty);
            set => SetValue(ColorModelProperty, value);
        }

        /// <summary>
        /// Gets or sets the KanbanColumnLayout object.
        /// </summary>
        internal KanbanColumnLayout? KanbanColumnLayout
        {
            // The layout is held weakly. Once it is collected this returns null, and every caller
            // skips its layout work.
            get
            {
                return kanbanColumnLayout != null && kanbanColumnLayout.TryGetTarget(out KanbanColumnLayout? target) ? target : null;
            }

            set => kanbanColumnLayout = value == null ? null : new WeakReference<KanbanColumnLayout>(value);
        }

        /// <summary>
        /// Gets or sets the Kanban header style.
        /// </summary>
        internal KanbanHeaderStyle HeaderStyle
        {
            get => (KanbanHeaderStyle)GetValue(HeaderStyleProperty);
            set => SetValue(HeaderStyleProperty, value);
        }

        #endregion

        #region Interface Implementations

        /// <inheritdoc />
        object IContentView.Content => grid!;

        /// <inheritdoc />
        IView? IContentView.PresentedContent => grid;
        
        /// <inheritdoc />
        Thickness IPadding.Padding => Thickness.Zero;
        
        /// <inheritdoc />
        double IKanbanInfo.InternalColumnWidth => InternalColumnWidth;

        /// <inheritdoc />
        string IKanbanInfo.SortingMappingPath => SortingMappingPath;

        /// <inheritdoc />
        KanbanSortingOrder IKanbanInfo.SortingOrder => SortingOrder;

        /// <inheritdoc />
        double IKanbanInfo.ActualColumnHeight => ActualColumnHeight;

        /// <inheritdoc />
        bool ICardViewInfo.IsRTL => KanbanHelper.GetEffectiveFlowDirection(this) == Microsoft.Maui.FlowDirection.RightToLeft;
        
        /// <inheritdoc />
        bool IKanbanInfo.EnableLiquidGlassEffect => EnableLiquidGlassEffect;
        
        /// <inheritdoc />
        DragAndDropController? IDragAndDropInfo.DragAndDropController => dragAndDropController;

        /// <inheritdoc />
        object? IDragAndDropInfo.PlatformView => grid?.Handler?.PlatformView;

        #endregion

        #region Methods

        /// <summary>
        /// Refreshes the kanban column.
        /// </summary>
        public void RefreshKanbanColumn()
        {
            if (dragAndDropController == null || !dragAndDropController.IsCardMoved)
                return;

            dragAndDropController.ShouldPerformSortingOnDrop = true;
        }

        /// <inheritdoc />
        ResourceDictionary IParentThemeElement.GetThemeDictionary()
        {
            return new SfKanbanStyles();
        }

        /// <inheritdoc />
        void IThemeElement.OnControlThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <inheritdoc />
        void IThemeElement.OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }
        
        /// <inheritdoc />
        void IDragAndDropInfo.AddDraggableCardView(DragCardView cardView)
        {
            if (grid == null || cardView == null || grid.Contains(dragCardLayout))
                return;

            // The overlay is input transparent so the drop gestures still reach the columns below
            // it.
            Dispatcher.Dispatch(() =>
            {
                dragCardLayout = new AbsoluteLayout { InputTransparent = true };
                dragCardLayout.Add(cardView);
                grid.Add(dragCardLayout);
            });
        }

        /// <inheritdoc />
        void IDragAndDropInfo.RemoveDraggableCardView(DragCardView cardView)
        {
            if (grid == null || dragCardLayout == null || cardView == null || !dragCardLayout.Children.Contains(cardView))
                return;

            dragCardLayout.Children.Remove(cardView);
            if (cardView.Handler != null && cardView.Handler.PlatformView != null)
            {
                cardView.Handler.DisconnectHandler();
            }

            grid.Children.Remove(dragCardLayout);
            if (dragCardLayout.Handler != null && dragCardLayout.Handler.PlatformView != null)
            {
                dragCardLayout.Handler.DisconnectHandler();
            }
        }

        /// <inheritdoc />
        void IDragAndDropInfo.UpdateScrollOnDrag(Rect cardViewRect, Point draggingPoint)
        {
            if (scrollView == null || draggingPoint == Point.Zero)
                return;

            var scrollX = scrollView.ScrollX;
            var scrollY = scrollView.ScrollY;
            double scrollViewWidth = scrollView.Frame.Width;
            var scrollThreshold = cardViewRect.Width / 5;

            if (draggingPoint.X <= scrollThreshold)
            {
                // Never scrolls past the left edge. The right edge is left to ScrollView to clamp.
                scrollX = Math.Max(scrollX - 10, 0);
                scrollView.ScrollToAsync(scrollX, scrollY, false);
            }
            else if (draggingPoint.X + scrollThreshold >= scrollViewWidth)
            {
                scrollView.ScrollToAsync(scrollX + 10, scrollY, false);
            }

            // Turns the point from viewport space to content space before the layout uses it.
            draggingPoint.X += scrollX;
            draggingPoint.Y += scrollY;
            KanbanColumnLayout?.UpdateScrollOnDrag(cardViewRect, draggingPoint);
        }

        /// <inheritdoc />
        void IDragAndDropInfo.UpdateDragCardLayout(Rect layoutRect)
        {
            dragCardLayout?.Measure(layoutRect.Width, layoutRect.Height);
            dragCardLayout?.Arrange(layoutRect);
        }

        /// <inheritdoc />
        Point IDragAndDropInfo.GetActualPosition(DragEventArgs e)
        {
            return e.GetPosition(grid) ?? Point.Zero;
        }

        /// <inheritdoc />
        Point IDragAndDropInfo.GetActualChildPosition(DragEventArgs e)
        {
            if (this.KanbanColumnLayout == null || grid == null || scrollView == null)
                return Point.Zero;

            // Adds the horizontal scroll offset, so the point is given in the space of the full
            // columns layout rather than the visible part.
            var dragParentPoint = e.GetPosition(grid) ?? Point.Zero;
            dragParentPoint.X += scrollView.ScrollX;

            var dragChildPoint = this.KanbanColumnLayout.GetActualChildPosition(e, dragParentPoint) ?? Point.Zero;
            return dragChildPoint;
        }

        /// <inheritdoc />
        Point IDragAndDropInfo.GetActualChildPosition(DragStartingEventArgs e)
        {
            if (this.KanbanColumnLayout == null || grid == null || scrollView == null)
                return Point.Zero;

            var dragParentPoint = e.GetPosition(grid) ?? Point.Zero;
            dragParentPoint.X += scrollView.ScrollX;

            var dragChildPoint = this.KanbanColumnLayout.GetActualChildPosition(e, dragParentPoint) ?? Point.Zero;
            return dragChildPoint;
        }

        /// <inheritdoc />
        void IDragAndDropInfo.RemoveCardItemView(CardItemView cardItemView, KanbanColumn targetColumn, Point dragChildPoint, bool isDrop)
        {
            if (this.KanbanColumnLayout == null || cardItemView == null || targetColumn == null || targetColumn.ColumnView == null)
                return;

            this.KanbanColumnLayout.RemoveCardView(cardItemView, targetColumn.ColumnView, dragChildPoint, isDrop);
        }

        /// <inheritdoc />
        void IDragAndDropInfo.RemovePlaceholderView()
        {
            this.KanbanColumnLayout?.RemovePlaceholderView();
        }

        /// <inheritdoc />
        void IDragAndDropInfo.AddCardItemView(CardItemView cardItemView, KanbanColumn kanbanColumn, Point dragChildPoint, bool isDrop)
        {
            if (this.KanbanColumnLayout == null || cardItemView == null || kanbanColumn == null || kanbanColumn.ColumnView == null)
                return;

            this.KanbanColumnLayout.AddCardView(cardItemView, kanbanColumn.ColumnView, dragChildPoint, isDrop);
        }

        /// <inheritdoc />
        void IDragAndDropInfo.UpdateMultiCategoryPlaceholderView(KanbanColumn kanbanColumn, bool isMultiCategory)
        {
            if (this.KanbanColumnLayout == null || kanbanColumn == null)
                return;

            this.KanbanColumnLayout.UpdateMultiCategoryPlaceholderView(kanbanColumn, isMultiCategory);
        }

        /// <inheritdoc />
        void IDragAndDropInfo.ResetCardItemView(CardItemView cardItemView, KanbanColumn sourceColumn, int sourceIndex)
        {
            if (this.KanbanColumnLayout == null || cardItemView == null || sourceColumn == null || sourceColumn.ColumnView == null)
                return;

            this.KanbanColumnLayout.ResetCardItemView(cardItemView, sourceColumn.ColumnView, sourceIndex);
        }

        /// <inheritdoc />
        void IDragAndDropInfo.ResetCardItemView()
        {
            this.KanbanColumnLayout?.ResetCardItemView();
        }

        /// <inheritdoc />
        bool IDragAndDropInfo.RaiseDragEnterEvent(KanbanDragEnterEventArgs dragEnterEventArgs)
        {
            DragEnter?.Invoke(this, dragEnterEventArgs);
            return dragEnterEventArgs.Cancel;
        }

        /// <inheritdoc />
        bool IDragAndDropInfo.RaiseDragStartEvent(KanbanDragStartEventArgs dragStartEventArgs)
        {
            DragStart?.Invoke(this, dragStartEventArgs);
            return dragStartEventArgs.Cancel;
        }

        /// <inheritdoc />
        bool IDragAndDropInfo.RaiseDragOverEvent(KanbanDragOverEventArgs dragOverEventArgs)
        {
            DragOver?.Invoke(this, dragOverEventArgs);
            return dragOverEventArgs.Cancel;
        }

        /// <inheritdoc />
        void IDragAndDropInfo.RaiseDragLeaveEvent(KanbanDragLeaveEventArgs dragLeaveEventArgs)
        {
            DragLeave?.Invoke(this, dragLeaveEventArgs);
        }

        /// <inheritdoc />
        bool IDragAndDropInfo.RaiseDragEndEvent(KanbanDragEndEventArgs dragEndEventArgs)
        {
            DragEnd?.Invoke(this, dragEndEventArgs);
            return dragEndEventArgs.Cancel;
        }

        /// <inheritdoc />
        void ICardViewInfo.RaiseCardTappedEvent(KanbanCardTappedEventArgs cardTappedEventArgs)
        {
            CardTapped?.Invoke(this, cardTappedEventArgs);
        }

        /// <inheritdoc />
        void IDragAndDropInfo.GetColumnAndCardIndex(Point dragParentPoint, Point dragChildPoint, out KanbanColumn? targetColumn, out int targetIndex)
        {
            if (this.KanbanColumnLayout == null || scrollView == null)
            {
                targetColumn = null;
                targetIndex = -1;

                return;
            }

            // The column lookup works in content space, so the horizontal scroll offset is added.
            // A miss returns a null column and an index of -1.
            dragParentPoint.X += scrollView.ScrollX;
            var targetColumnView = this.KanbanColumnLayout.GetKanbanColumnView(dragParentPoint);
            if (targetColumnView == null)
            {
                targetColumn = null;
                targetIndex = -1;

                return;
            }
            
            var currentCardIndex = this.KanbanColumnLayout.GetCurrentCardIndex(targetColumnView, dragChildPoint);
            targetColumn = targetColumnView.KanbanColumn;
            targetIndex = currentCardIndex;
        }

        /// <inheritdoc />
        void ICardViewInfo.GetTappedCardDetails(object cardDetails, out KanbanColumn? kanbanColumn, out int cardIndex)
        {
            if (this.KanbanColumnLayout == null)
            {
                kanbanColumn = null;
                cardIndex = -1;

                return;
            }

            this.KanbanColumnLayout.GetTappedCardDetails(cardDetails, out kanbanColumn, out cardIndex);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets the workflow values from key.
        /// </summary>
        /// <param name="card">The datasource object.</param>
        /// <param name="categories">Represents the column categories.</param>
        /// <returns></returns>
        [RequiresUnreferencedCode("The GetProperty method is not trim compatible")]
        internal List<object>? GetWorkFlowValuesFromKey(object card, List<object> categories)
        {
            if (card == null)
            {
                return null;
            }

            // Reads the mapped property through reflection, which is why the method is marked as
            // not trim compatible.
            var categoryValue = card.GetType()?.GetProperty(ColumnMappingPath)?.GetValue(card);
            if (categoryValue != null && Workflows != null)
            {
                foreach (var workflow in Workflows)
                {
                    if (Equals(workflow.Category, categoryValue))
                    {
                        return workflow.AllowedTransitions;
                    }
                }
            }

            return categories;
        }

        /// <summary>
        /// Gets list of allowed categories for multicategory card 
        /// </summary>
        /// <param name="card"></param>
        /// <param name="currentCategories"></param>
        /// <returns></returns>
        [UnconditionalSuppressMessage("Trimming", "IL2026:Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code", Justification = "<Pending>")]
        internal List<object> GetAllowedCategories(object card, List<object> currentCategories)
        {
            var categories = GetWorkFlowValuesFromKey(card, currentCategories);
            List<object> allowedCategories = new List<object>();
            if (categories != null)
            {
                foreach (var category in categories)
                {
                    if (currentCategories.Contains(category))
                    {
                        allowedCategories.Add(category);
                    }
                }
            }
            else
            {
                // Returns the caller's list itself, not a copy.
                allowedCategories = currentCategories;
            }

            return allowedCategories;
        }

        /// <summary>
        /// Rebuilds a column's card list from the first swimlane record. Keys and categories are
        /// compared by their ToString text, so a key of 1 matches a category of "1". A column with
        /// no categories ends up empty.
        /// </summary>
        internal void MapColumnRecords(KanbanColumn column)
        {
            if (dataManager == null || dataManager.Records == null)
                return;

            var records = dataManager.Records.FirstOrDefault();
            if (records?.ColumnRecords == null)
                return;

            var items = new ObservableCollection<object>();
            foreach (var record in records.ColumnRecords)
            {
                if (column.Categories == null)
                    continue;

                foreach (var category in column.Categories)
                {
                    if (record.Key != null && category != null && record.Key.ToString() == category.ToString() && record.CardCollection != null)
                    {
                        foreach (var item in record.CardCollection)
                        {
                            items.Add(item);
                        }
                    }
                }
            }

            // Pushes the new list into the column view and then refreshes the item count shown in
            // the header.
            column.UpdateColumnView(this, items);
            column.ColumnView?.ExpandedView?.UpdateColumnItemsCount();
        }

        internal void OnDragStart(KanbanDragStartEventArgs args)
        {
            if (DragStart != null)
            {
                DragStart(this, args);
            }
        }

        internal void OnDragEnter(KanbanDragEnterEventArgs args)
        {
            if (DragEnter != null)
            {
                DragEnter(this, args);
            }
        }

        internal void OnDragLeave(KanbanDragLeaveEventArgs args)
        {
            if (DragLeave != null)
            {
                DragLeave(this, args);
            }
        }

        internal void OnDragOver(KanbanDragOverEventArgs args)
        {
            if (DragOver != null)
            {
                DragOver(this, args);
            }
        }

        internal void OnDragEnd(KanbanDragEndEventArgs args)
        {
            if (DragEnd != null)
            {
                DragEnd(this, args);
            }
        }

        internal void OnColumnsGenerated(EventArgs args)
        {
            if (ColumnsGenerated != null)
            {
                ColumnsGenerated(this, args);
            }
        }

        #endregion

        #region Override Methods

        /// <inheritdoc />
        protected override Size ArrangeOverride(Rect bounds)
        {
            // Only keeps a real width. Bounds whose width or height equal maxSize are ignored, so
            // actualWidth keeps the last measured value. The width-related property callbacks read
            // that value.
            if (!actualWidth.Equals(bounds.Width) && bounds.Width != maxSize && (bounds.Height != maxSize))
            {
                actualWidth = bounds.Width;
            }

            return base.ArrangeOverride(bounds);
        }

        /// <inheritdoc />
        protected override void OnBindingContextChanged()
        {
            // Sends the binding context on to the header style and to every column and error bar
            // in both column lists. This lets bindings inside them resolve against the page's
            // data.
            base.OnBindingContextChanged();

            if (HeaderStyle != null)
            {
                HeaderStyle.BindingContext = BindingContext;
            }

            if (ActualColumns != null)
            {
                foreach (var column in ActualColumns)
                {
                    column.BindingContext = BindingContext;

                    if (column.ErrorBarSettings != null)
                    {
                        column.ErrorBarSettings.BindingContext = BindingContext;
                    }
                }
            }

            if (Columns != null)
            {
                foreach (var column in Columns)
                {
                    column.BindingContext = BindingContext;

                    if (column.ErrorBarSettings != null)
                    {
                        column.ErrorBarSettings.BindingContext = BindingContext;
                    }
                }
            }
        }

        #endregion

        #region IContentView implementation

        /// <inheritdoc />
        Size IContentView.CrossPlatformMeasure(double widthConstraint, double heightConstraint)
        {
            // Unbounded constraints, such as inside a scrolling parent, fall back to the minimum
            // requests (300 by default). This keeps the column width and height finite.
            var width = double.IsFinite(widthConstraint) ? widthConstraint : MinimumWidthRequest;
            var height = double.IsFinite(heightConstraint) ? heightConstraint : MinimumHeightRequest;
            // The column height follows the measure height. That is the whole height given to the
            // control.
            ActualColumnHeight = height;
            // Column width is recalculated on every measure, so a change in the available width
            // resizes the columns.
            SetWidthToKanban(width);

            return this.MeasureContent(width, height);
        }

        /// <inheritdoc />
        Size IContentView.CrossPlatformArrange(Rect bounds)
        {
            this.ArrangeContent(bounds);
            return bounds.Size;
        }

        #endregion

        #region Overridden Methods

        /// <inheritdoc />
        protected override void OnHandlerChanged()
        {
            if (Handler == null)
            {
                Dispose();
            }
        }

        /// <inheritdoc />
        protected override void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Flow direction is applied through the column layout, because the inner grid is kept
            // left to right.
            if (propertyName == "FlowDirection")
            {
                UpdateFlowDirection();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the grid, the horizontal scroll view and the column layout, wiring events last.
        /// The grid is forced left to right, and the direction is applied through the column layout
        /// instead.
        /// </summary>
        private void InitializeKanbanItems()
        {
            dataManager = new KanbanDataManager();
            dataManager.ColumnKey = ColumnMappingPath;
            dataManager.SwimlaneKey = SwimlaneKey;
            InternalActualColumns = new KanbanColumnCollection();
            grid = new Grid();
            // Only horizontal scrolling is set up here. The columns are aligned to the start so a
            // narrow board does not stretch.
            scrollView = new ScrollView { Orientation = ScrollOrientation.Horizontal, HorizontalScrollBarVisibility = ScrollBarVisibility.Default, HorizontalOptions = LayoutOptions.Start };
            grid.FlowDirection = FlowDirection.LeftToRight;
            grid.Parent = this;
            KanbanColumnLayout = new KanbanColumnLayout(this);
            dragAndDropController = new DragAndDropController(this);
            KanbanColumnLayout.HorizontalOptions = LayoutOptions.Start;
            grid.Children.Add(scrollView);
            scrollView.Content = KanbanColumnLayout;
            WireEvents();
        }

        /// <summary>
        /// Sets this control as the parent of the header style.
        /// </summary>
        private void SetParentSettings()
        {
            if (HeaderStyle != null)
            {
                HeaderStyle.Parent = this;
            }
        }

        /// <summary>
        /// Attaches collection event listeners.
        /// </summary>
        private void WireEvents()
        {
            if (InternalActualColumns != null)
            {
                InternalActualColumns.CollectionChanged += OnInternalActualColumnsCollectionChanged;
            }

            if (Columns != null)
            {
                Columns.CollectionChanged += OnColumnsCollectionChanged;
            }

            if (HeaderStyle != null)
            {
                HeaderStyle.PropertyChanged += OnHeaderStylePropertyChanged;
            }

            // The drop recognizer on the control sends drag-over events to the drag controller
            // wherever the pointer is.
            var dropGestureRecognizer = new DropGestureRecognizer();
            dropGestureRecognizer.DragOver += OnCardDragOver;
            GestureRecognizers.Add(dropGestureRecognizer);
        }

        /// <summary>
        /// Detaches collection event listeners.
        /// </summary>
        private void UnWireEvents()
        {
            if (ItemsSource != null)
            {
                foreach (var item in ItemsSource)
                {
                    UnWireKanbanItemPropertyChanged(item);
                }
            }

            if (InternalActualColumns != null)
            {
                InternalActualColumns.CollectionChanged -= OnInternalActualColumnsCollectionChanged;
            }

            if (Columns != null)
            {
                Columns.CollectionChanged -= OnColumnsCollectionChanged;
            }

            if (HeaderStyle != null)
            {
                HeaderStyle.PropertyChanged -= OnHeaderStylePropertyChanged;
            }

            foreach (DropGestureRecognizer dropGestureRecognizer in GestureRecognizers.OfType<DropGestureRecognizer>())
            {
                dropGestureRecognizer.DragOver -= OnCardDragOver;
            }
        }

        /// <summary>
        /// Attaches property change event listener for kanban item.
        /// </summary>
        /// <param name="kanbanItem"></param>
        private void WireKanbanItemPropertyChanged(object kanbanItem)
        {
            if (kanbanItem is KanbanModel model)
            {
                model.PropertyChanged += OnKanbanModelPropertyChanged;
            }
            else if (kanbanItem is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnCustomModelPropertyChanged;
            }
        }

        /// <summary>
        /// Detaches property change event listener for kanban item.
        /// </summary>
        /// <param name="kanbanItem"></param>
        private void UnWireKanbanItemPropertyChanged(object kanbanItem)
        {
            if (kanbanItem is KanbanModel model)
            {
                model.PropertyChanged -= OnKanbanModelPropertyChanged;
            }
            else if (kanbanItem is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnCustomModelPropertyChanged;
            }
        }

        private void OnCardDragOver(object? sender, DragEventArgs e)
        {
            dragAndDropController?.ProcessOnDragOver(this, e);
        }

        /// <summary>
        /// Add data object to the target column
        /// </summary>
        /// <param name="data"></param>
        private void AddDataToColumn(object data, int index)
        {
            if (dataManager == null || dataManager.Records == null || InternalActualColumns == null)
                return;

            // Re-wires the property listener. RemoveDataFromColumn unwires it, and the move on a
            // category change calls both in turn.
            WireKanbanItemPropertyChanged(data);

            var kanbanModel = KanbanHelper.GetActualKanbanModel(data);
            // A wrapped item is matched by its inner Data, and a plain KanbanModel by itself.
            var actualData = kanbanModel.Data ?? kanbanModel;
            var currentCardKey = dataManager.GetValueFromItem(actualData, ColumnMappingPath);

            foreach (var column in InternalActualColumns)
            {
                // If no swimlane record exists yet, a new one is created here and added to the
                // data manager below.
                var records = dataManager.Records.FirstOrDefault() ?? new SwimlaneRecord { ColumnRecords = new ObservableCollection<ColumnRecord>() };
                if (currentCardKey == null || column.Categories == null || !column.Categories.Contains(currentCardKey))
                    continue;

                // Reuses the record for this key, or creates one. The new record is attached only
                // after the checks below.
                var record = records.ColumnRecords.FirstOrDefault(record => (record.Key?.Equals(currentCardKey)) ?? false) ?? new ColumnRecord { Key = currentCardKey, CardCollection = new ObservableCollection<object>() };
                if (!records.ColumnRecords.Contains(record))
                {
                    records.ColumnRecords.Add(record);
                }

                if (!dataManager.Records.Contains(records))
                {
                    dataManager.Records.Add(records);
                }

                if (record.CardCollection == null)
                    continue;

                // Wrapped cards are compared by their Data so the same source item is not added
                // twice under a new wrapper.
                bool contains = kanbanModel.Data != null
                    ? record.CardCollection.OfType<KanbanModel>().Any(x => x.Data == actualData)
                    : record.CardCollection.Contains(kanbanModel);

                if (contains)
                    continue;

                if (index != -1 && index < record.CardCollection.Count)
                {
                    record.CardCollection.Insert(index, kanbanModel);
                }
                else
                {
                    record.CardCollection.Add(kanbanModel);
                    // After an append the view is told to append too. A stale index is not passed
                    // on.
                    index = -1;
                }

                // During a drag that changed the category, the drag-and-drop code updates the
                // views itself. Only the data record is updated here, and the loop stops after the
                // first matching column.
                if (dragAndDropController != null && dragAndDropController.IsCategoryChanged)
                    return;

                column.ColumnView?.UpdateCardItemView(kanbanModel, true, index);
            }
        }

        /// <summary>
        /// Update data object records
        /// </summary>
        /// <param name="data"></param>
        /// <param name="isCategoryChanged"></param>
        private void RemoveDataFromColumn(object data, bool isCategoryChanged = false)
        {
            if (dataManager == null || dataManager.Records == null)
                return;

            UnWireKanbanItemPropertyChanged(data);

            // Key read from the item as it is now. After a category change this is already the new
            // value, which is why the other path searches the other keys.
            var currentCardKeyValue = dataManager.GetValueFromItem(data, ColumnMappingPath);

            var records = dataManager.Records.FirstOrDefault();
            if (records?.ColumnRecords == null)
                return;

            if (isCategoryChanged)
            {
                RemoveCardsOnCategoryChange(records, currentCardKeyValue, data);
            }
            else
            {
                // The matches are copied to a list first, so the records can be changed while they
                // are walked.
                var columnRecords = records.ColumnRecords.Where(item => item.Key != null && item.Key.Equals(currentCardKeyValue)).ToList();
                foreach (var columnRecord in columnRecords)
                {
                    if (columnRecord.CardCollection != null && InternalActualColumns != null)
                    {
                        var kanbanModel = KanbanHelper.GetActualKanbanModel(data);
                        var itemToRemove = kanbanModel.Data != null
                            ? columnRecord.CardCollection.OfType<KanbanModel>().FirstOrDefault(x => Equals(x.Data, data))
                            : (object)data;
                        // Stops the whole removal when a wrapped item is not found in this record.
                        if (itemToRemove == null)
                            return;

                        columnRecord.CardCollection.Remove(itemToRemove);
                        foreach (var column in InternalActualColumns)
                        {
                            if (currentCardKeyValue != null && column.Categories != null && column.Categories.Contains(currentCardKeyValue))
                            {
                                column.ColumnView?.UpdateCardItemView(itemToRemove, false, -1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Remove cards part issue which are belongs to category which gets changed.
        /// </summary>
        /// <param name="swimlane"></param>
        /// <param name="currentCardKeyValue"></param>
        /// <param name="data"></param>
        private void RemoveCardsOnCategoryChange(SwimlaneRecord swimlane, object? currentCardKeyValue, object data)
        {
            if (InternalActualColumns == null || swimlane?.ColumnRecords == null || currentCardKeyValue == null)
                return;

            foreach (var column in swimlane.ColumnRecords)
            {
                // The record for the current key is skipped, so a card already moved there stays
                // in place.
                if (column == null || column.Key == null || column.CardCollection == null || object.Equals(column.Key, currentCardKeyValue))
                    continue;

                var tobeRemoved = column.CardCollection.FirstOrDefault(item =>
                {
                    return item is KanbanModel model && model.Data != null
                        ? model.Data == data
                        : item == data;
                });

                if (tobeRemoved == null)
                    continue;

                column.CardCollection.Remove(tobeRemoved);

                // During a drag that changed the category, the drag-and-drop code owns the view
                // update, so only the data record is changed.
                if (dragAndDropController != null && dragAndDropController.IsCategoryChanged)
                    return;

                foreach (var actualColumn in InternalActualColumns)
                {
                    if (actualColumn.Categories != null && actualColumn.Categories.Contains(column.Key))
                    {
                        actualColumn.ColumnView?.UpdateCardItemView(tobeRemoved, false, -1);
                    }
                }

                break;
            }
        }

        /// <summary>
        /// Handle Columns collection changes
        /// </summary>
        private void OnColumnsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (AutoGenerateColumns)
                return;

            e.Apply(
                (item, index, _) => UpdateCustomColumn(item, index),
                (item, _) => RemoveCustomColumn(item),
                () => ResetColumn());

            KanbanColumnLayout?.UpdateLayout();
        }

        /// <summary>
        /// Reset columns
        /// </summary>
        private void ResetColumn()
        {
            if (this.KanbanColumnLayout == null || InternalActualColumns == null)
                return;

            this.KanbanColumnLayout.Children.Clear();
            foreach (var column in InternalActualColumns)
            {
                column.PropertyChanged -= OnKanbanColumnPropertyChanged;
                if (column.ErrorBarSettings != null)
                {
                    column.ErrorBarSettings.PropertyChanged -= OnErrorBarSettingsPropertyChanged;
                }
            }

            InternalActualColumns.Clear();
        }

        /// <summary>
        /// Update column changes
        /// </summary>
        private void UpdateCustomColumn(object? item, int index)
        {
            var column = (KanbanColumn)item!;
            column.UpdateColumnView(this, null);
            column.PropertyChanged += OnKanbanColumnPropertyChanged;

            if (column.ErrorBarSettings != null)
            {
                column.ErrorBarSettings.PropertyChanged += OnErrorBarSettingsPropertyChanged;
            }

            column.Kanban = this;
            column.BindingContext = item;
            this.KanbanColumnLayout?.Children.Insert(index, column.ColumnView);
            InternalActualColumns?.Insert(index, column);
        }

        /// <summary>
        /// Remove column changes
        /// </summary>
        private void RemoveCustomColumn(object? item)
        {
            var column = (KanbanColumn)item!;
            column.PropertyChanged -= OnKanbanColumnPropertyChanged;
            if (column.ErrorBarSettings != null)
            {
                column.ErrorBarSettings.PropertyChanged -= OnErrorBarSettingsPropertyChanged;
            }

            this.KanbanColumnLayout?.Children.Remove(column.ColumnView);
            InternalActualColumns?.Remove(column);
        }

        /// <summary>
        /// Reset card
        /// </summary>
        private void ResetCard()
        {
            if (InternalActualColumns == null)
                return;

            foreach (var column in InternalActualColumns)
            {
                if (column == null || dataManager == null || dataManager.Records == null)
                    continue;

                var records = dataManager.Records.FirstOrDefault();

                if (records == null || records.ColumnRecords == null || column.Categories == null)
                    continue;

                // Every record that matches one of the column's categories is cleared, so a column
                // with several categories keeps no cards of any of its keys.
                foreach (var record in records.ColumnRecords.Where(r => r != null && r.Key != null && column.Categories != null && column.Categories.Contains(r.Key)))
                {
                    if (record.CardCollection == null)
                        continue;

                    // A card of the user's own class is held in a KanbanModel wrapper; the listener is on the item inside.
                    foreach (var cardItem in record.CardCollection)
                    {
                        UnWireKanbanItemPropertyChanged(KanbanHelper.GetCardData(cardItem)!);
                    }

                    record.CardCollection.Clear();
                    column.UpdateColumnView(this, record.CardCollection);
                }

                column.ColumnView?.ClearKanbanColumnViews();
            }
        }

        /// <summary>
        /// Handle ItemsSource collection changes
        /// </summary>
        private void OnItemsSourceCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            e.Apply(
               (obj, index, _) => InsertCard(obj, index),
               (obj, index) => RemoveDataFromColumn(obj),
               () => ResetCard());
        }

        /// <summary>
        /// Tracks the columns initialized as actual columns
        /// </summary>
        private void OnInternalActualColumnsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to the internal columns resizes the columns. ActualColumns is replaced
            // with a new read-only wrapper each time, so listeners bound to ActualColumns see the
            // new instance.
            SetWidthToKanban(Bounds.Width);
            if (InternalActualColumns != null)
                ActualColumns = new ReadOnlyObservableCollection<KanbanColumn>(InternalActualColumns);
        }

        /// <summary>
        /// Insert the new empty card if the AutoGenerateColumns is enabled
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="index"></param>
        private void InsertCard(object obj, int index)
        {
            if (AutoGenerateColumns && !IsExistingColumn(obj))
            {
                CreateNewColumn(obj, index);
            }
            else
                AddDataToColumn(obj, index);
        }

        /// <summary>
        /// Gets whether new Column is needed or not using key value
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool IsExistingColumn(object data)
        {
            if (dataManager == null || InternalActualColumns == null)
                return false;

            // Equals is used here, so a key matches only a category of the same type and value.
            var value = dataManager?.GetValueFromItem(data, ColumnMappingPath);
            foreach (var column in InternalActualColumns)
            {
                if (column.Categories != null)
                {
                    foreach (var category in column.Categories)
                    {
                        if (value != null && value.Equals(category))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Create a column using column key
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        private void CreateNewColumn(object data, int index)
        {
            if (dataManager == null || InternalActualColumns == null)
                return;

            WireKanbanItemPropertyChanged(data);

            var kanbanModel = KanbanHelper.GetActualKanbanModel(data);
            var records = dataManager.Records.FirstOrDefault() ?? new SwimlaneRecord { ColumnRecords = new ObservableCollection<ColumnRecord>() };
            var record = new ColumnRecord
            {
                Key = dataManager.GetValueFromItem(kanbanModel.Data ?? kanbanModel, ColumnMappingPath),
                CardCollection = new ObservableCollection<object> { kanbanModel },
            };
            if (!records.ColumnRecords.Contains(record))
            {
                records.ColumnRecords.Add(record);
            }

            if (!dataManager.Records.Contains(records))
            {
                dataManager.Records.Add(records);
            }

            var column = new KanbanColumn();
            column.UpdateColumnView(this, record.CardCollection);
            column.Kanban = this;
            if (record.CardCollection != null)
            {
                var dataValue = dataManager.GetValueFromItem(data, ColumnMappingPath);
                if (dataValue != null)
                {
                    column.Categories = new List<object> { dataValue };
                    column.Title = dataValue.ToString() ?? string.Empty;
                    column.ColumnView?.ExpandedView?.UpdateColumnItemsCount();
                }
            }

            // An index past the end appends the column. This covers the -1 case from an append
            // only if the count is 0; otherwise -1 reaches Insert.
            if (index < InternalActualColumns.Count)
            {
                InternalActualColumns.Insert(index, column);
            }
            else
            {
                InternalActualColumns.Add(column);
            }
        }

        /// <summary>
        /// Create column using columns with category specified in Columns collection. This method will be called on load when AutoGenerateColumns set to false.
        /// </summary>
        private void GenerateCustomColumn()
        {
            if (InternalActualColumns == null)
                return;

            if (!(Columns.Count == InternalActualColumns.Count))
            {
                foreach (var column in Columns)
                {
                    UpdateCustomColumn(column, Columns.IndexOf(column));
                }
            }

            foreach (var column in InternalActualColumns)
            {
                MapColumnRecords(column);
            }
        }

        /// <summary>
        /// Creates one column for each key in the first swimlane record that no column covers yet.
        /// Keys that are already covered only refresh the card list and the count of the matching
        /// column.
        /// </summary>
        private void GenerateAutoColumns()
        {
            if (dataManager == null || dataManager.Records == null || InternalActualColumns == null || dataManager.Records.Count == 0)
                return;

            var records = dataManager.Records.First();

            if (records == null || records.ColumnRecords == null)
                return;

            foreach (var item in records.ColumnRecords)
            {
                if (ShouldSkipColumn(item))
                {
                    // Refreshes the count for every column, not just the one matching this key.
                    foreach (var column in InternalActualColumns)
                    {
                        if (item.Key != null && column.Categories != null && column.Categories.Contains(item.Key))
                        {
                            column.UpdateColumnView(this, item.CardCollection);
                        }

                        if (item.CardCollection != null)
                        {
                            column.ColumnView?.ExpandedView?.UpdateColumnItemsCount();
                        }
                    }

                    continue;
                }

                var kanbanColumn = CreateKanbanColumn(item);

                kanbanColumn.PropertyChanged += OnKanbanColumnPropertyChanged;
                if (kanbanColumn.ErrorBarSettings != null)
                {
                    kanbanColumn.ErrorBarSettings.PropertyChanged += OnErrorBarSettingsPropertyChanged;
                }

                this.KanbanColumnLayout?.Children.Add(kanbanColumn.ColumnView);
                InternalActualColumns.Add(kanbanColumn);
            }
        }

        /// <summary>
        /// Null keys are treated as covered, so they never get a column of their own.
        /// </summary>
        private bool ShouldSkipColumn(ColumnRecord item)
        {
            if (InternalActualColumns == null || item == null || item.Key == null)
                return true;

            return InternalActualColumns.Any(existingColumn => existingColumn.Categories?.Contains(item.Key) ?? false);
        }

        private KanbanColumn CreateKanbanColumn(ColumnRecord item)
        {
            var kanbanColumn = new KanbanColumn();

            kanbanColumn.Kanban = this;
            kanbanColumn.UpdateColumnView(this, item.CardCollection);

            if (item.Key != null)
            {
                kanbanColumn.Categories = new List<object> { item.Key };
                kanbanColumn.Title = item.Key.ToString() ?? string.Empty;
            }

            if (item.CardCollection != null)
            {
                kanbanColumn.ColumnView?.ExpandedView?.UpdateColumnItemsCount();
            }

            return kanbanColumn;
        }

        /// <summary>
        /// Recomputes the column width. It does nothing when there are no columns yet, or when the
        /// width is NaN or negative. Setting InternalColumnWidth also refreshes the layout.
        /// </summary>
        private void SetWidthToKanban(double actualWidth)
        {
            if (InternalActualColumns?.Count > 0 && !double.IsNaN(actualWidth) && actualWidth >= 0)
            {
                // An unset ColumnWidth (NaN, the default) means the width is computed from the
                // bounds. Any other value is only clamped.
                if (double.IsNaN(ColumnWidth))
                {
                    SmartColumnWidth(actualWidth);
                }
                else
                {
                    // The maximum is applied first and the minimum last, so the minimum wins if
                    // the two overlap. For example, Min 300, Max 200 and ColumnWidth 250 give 300.
                    // ColumnWidth 600 with the defaults gives 450.
                    InternalColumnWidth = Math.Max(MinimumColumnWidth, Math.Min(MaximumColumnWidth, ColumnWidth));
                }
            }
        }

        /// <summary>
        /// Picks a column width from the device type and the available width. The result always
        /// lies between the smaller and larger of MinimumColumnWidth and MaximumColumnWidth, even
        /// if the two are set the wrong way round. Example with the defaults 250 and 450 on a
        /// tablet or desktop: the target is 250 + 200/2 = 350. With a width of 1000, 15% of 350
        /// (52.5) is held back, leaving 947.5. That gives 947.5 / 350 = 2.71, which rounds to 3
        /// columns in view. With 3 or fewer columns each gets 1000 / 3 = 333.3; with more columns
        /// each gets 947.5 / 3 = 315.8.
        /// </summary>
        private void SmartColumnWidth(double actualWidth)
        {
            // Takes the larger and smaller of the two bounds, so a MinimumColumnWidth above
            // MaximumColumnWidth still gives a valid range.
            double maxWidth = Math.Max(MaximumColumnWidth, MinimumColumnWidth);
            double minWidth = Math.Min(MaximumColumnWidth, MinimumColumnWidth);
            double diff = Math.Abs(maxWidth - minWidth);
            double columnWidth = 0;
            double newColumnWidth = 0;

            // Tablets and desktops aim for the midpoint of the range, and phones for a quarter of
            // the way up it. Any other idiom leaves the target at zero.
            if (DeviceInfo.Current.Idiom == DeviceIdiom.Tablet || DeviceInfo.Current.Idiom == DeviceIdiom.Desktop)
            {
                newColumnWidth = minWidth + (diff / 2);
            }
            else if (DeviceInfo.Current.Idiom == DeviceIdiom.Phone)
            {
                // Phone example with the defaults: 250 + 200/4 = 300.
                newColumnWidth = minWidth + (diff / 4);
            }

            // About 15% of one column is kept back so that, when the columns overflow, part of the
            // next column shows at the edge.
            double tempNewColumnWidth = newColumnWidth * 0.15;
            double tempActualWidth = actualWidth - tempNewColumnWidth;

            // Rounding can give zero when the available width is under about half a column. The
            // division that follows then yields an infinite value, and the final clamp turns it
            // into maxWidth.
            var columnsInView = Math.Round(tempActualWidth / newColumnWidth);

            // When every column fits, the full width is shared out and nothing is held back. When
            // they don't, the reduced width is used so a partial column stays visible.
            if (columnsInView >= InternalActualColumns?.Count)
            {
                columnWidth = actualWidth / columnsInView;
            }
            else
            {
                columnWidth = tempActualWidth / columnsInView;
            }

            // Clamps to the ordered range, so the result never goes below minWidth or above
            // maxWidth.
            columnWidth = Math.Max(minWidth, Math.Min(maxWidth, columnWidth));
            InternalColumnWidth = columnWidth;
        }

        /// <summary>
        /// Releases the views, the controller, the columns and the data in that order. The
        /// listeners come off first so the clearing below raises no callbacks into half-disposed
        /// state.
        /// </summary>
        private void Dispose()
        {
            UnWireEvents();

            if (scrollView != null)
            {
                scrollView.Handler?.DisconnectHandler();
                scrollView = null;
            }

            if (grid != null)
            {
                foreach (var view in grid.Children)
                {
                    view.Handler?.DisconnectHandler();
                }

                grid.Children.Clear();
                grid = null;
            }

            if (dragAndDropController != null)
            {
                dragAndDropController.Dispose();
                dragAndDropController = null;
            }

            if (KanbanColumnLayout != null)
            {
                KanbanColumnLayout.Dispose();
                KanbanColumnLayout.Handler?.DisconnectHandler();
                KanbanColumnLayout = null;
            }

            if (ActualColumns != null)
            {
                foreach (var column in ActualColumns)
                {
                    column.Dispose();
                }

                ActualColumns = null!;
            }

            if (InternalActualColumns != null)
            {
                foreach (var column in InternalActualColumns)
                {
                    column.Dispose();
                }

                InternalActualColumns.Clear();
                InternalActualColumns = null!;
            }

            if (Columns != null)
            {
                foreach (var column in Columns)
                {
                    column.Dispose();
                }

                Columns.Clear();
            }

            // Clearing ItemsSource runs its change callback, which regenerates columns against the
            // state already cleared above.
            if (ItemsSource != null)
            {
                ItemsSource = null;
            }

            if (GestureRecognizers != null && GestureRecognizers.Count > 0)
            {
                GestureRecognizers.Clear();
            }

            if (Workflows != null)
            {
                Workflows.Clear();
            }

            if (HeaderStyle != null)
            {
                HeaderStyle.Parent = null;
                HeaderStyle = null!;
            }

            if (ColorModel != null)
            {
                ColorModel.Clear();
                ColorModel = null;
            }

            if (dataManager != null)
            {
                dataManager.Dispose();
                dataManager = null;
            }

            if (dragCardLayout != null)
            {
                dragCardLayout.Handler?.DisconnectHandler();
                dragCardLayout = null;
            }
        }

        #endregion

        #region Flow Direction Methods

        private void UpdateFlowDirection()
        {
            this.KanbanColumnLayout?.UpdateFlowDirection();
        }

        #endregion
    }
}
