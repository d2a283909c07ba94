using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.ListView;

namespace TelmeNia.Shared.Syncfusion.Controls
{
    /// <summary>
    /// A list view for the data pages. It keeps a view model's selection list (<see cref="SelectedItemsList"/>) in step
    /// with its selection, sorts its items by <see cref="DefaultSortDescriptor"/>, and carries the commands and the
    /// filter state (<see cref="IsFiltered"/>) that its header template binds to. Filtering itself is done by the
    /// predicate a subclass puts into <see cref="SfListView.DataSource"/>.
    /// </summary>
    public class EnhancedListView : SfListView
    {
        #region Bindable properties
        static BindableProperty Create<T>(string name, T value = default!, BindingMode mode = BindingMode.OneWay, BindableProperty.BindingPropertyChangedDelegate? changed = null)
            => BindableProperty.Create(name, typeof(T), typeof(EnhancedListView), value, mode, propertyChanged: changed);

        public static readonly BindableProperty SelectedItemsListProperty = Create<IList?>(nameof(SelectedItemsList), null, BindingMode.TwoWay, (b, o, n) => ((EnhancedListView)b).OnSelectedItemsListChanged());
        public static readonly BindableProperty DefaultSortDescriptorProperty = Create<SortDescriptor?>(nameof(DefaultSortDescriptor), null, changed: (b, o, n) => ((EnhancedListView)b).ApplySort(o as SortDescriptor, n as SortDescriptor));
        public static readonly BindableProperty SortCommandProperty = Create<ICommand?>(nameof(SortCommand));
        public static readonly BindableProperty SortCommandParameterProperty = Create<object?>(nameof(SortCommandParameter));
        public static readonly BindableProperty FilterCommandProperty = Create<ICommand?>(nameof(FilterCommand));
        public static readonly BindableProperty FilterCommandParameterProperty = Create<object?>(nameof(FilterCommandParameter));
        public static readonly BindableProperty ClearFilterCommandProperty = Create<ICommand?>(nameof(ClearFilterCommand));
        public static readonly BindableProperty ClearFilterCommandParameterProperty = Create<object?>(nameof(ClearFilterCommandParameter));
        public static readonly BindableProperty IsFilteredProperty = Create(nameof(IsFiltered), false, BindingMode.TwoWay);

        /// <summary>The selected items, as a list the view model owns; replaced with a new list on every selection change.</summary>
        public IList? SelectedItemsList { get => (IList?)GetValue(SelectedItemsListProperty); set => SetValue(SelectedItemsListProperty, value); }
        /// <summary>The order of the items; a new descriptor replaces the current order.</summary>
        public SortDescriptor? DefaultSortDescriptor { get => (SortDescriptor?)GetValue(DefaultSortDescriptorProperty); set => SetValue(DefaultSortDescriptorProperty, value); }
        public ICommand? SortCommand { get => (ICommand?)GetValue(SortCommandProperty); set => SetValue(SortCommandProperty, value); }
        public object? SortCommandParameter { get => GetValue(SortCommandParameterProperty); set => SetValue(SortCommandParameterProperty, value); }
        public ICommand? FilterCommand { get => (ICommand?)GetValue(FilterCommandProperty); set => SetValue(FilterCommandProperty, value); }
        public object? FilterCommandParameter { get => GetValue(FilterCommandParameterProperty); set => SetValue(FilterCommandParameterProperty, value); }
        public ICommand? ClearFilterCommand { get => (ICommand?)GetValue(ClearFilterCommandProperty); set => SetValue(ClearFilterCommandProperty, value); }
        public object? ClearFilterCommandParameter { get => GetValue(ClearFilterCommandParameterProperty); set => SetValue(ClearFilterCommandParameterProperty, value); }
        /// <summary>Whether a filter hides items at the moment (the header then offers to clear it).</summary>
        public bool IsFiltered { get => (bool)GetValue(IsFilteredProperty); set => SetValue(IsFilteredProperty, value); }
        #endregion

        ObservableCollection<object>? watchedSelection;
        bool syncing;

        #region Constructor
        public EnhancedListView()
        {
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(SelectedItems)) WatchSelection();
            };
            WatchSelection();
        }
        #endregion

        #region Methods
        /// <summary>Puts <paramref name="sort"/> in place of the previous default order (all sorting when there was none).</summary>
        void ApplySort(SortDescriptor? previous, SortDescriptor? sort)
        {
            var descriptors = DataSource.SortDescriptors;
            if (previous is not null && descriptors.Contains(previous)) descriptors.Remove(previous);
            else descriptors.Clear();
            if (sort is not null) descriptors.Insert(0, sort);
        }

        void WatchSelection()
        {
            if (watchedSelection is not null) watchedSelection.CollectionChanged -= OnSelectionChanged;
            watchedSelection = SelectedItems;
            if (watchedSelection is not null) watchedSelection.CollectionChanged += OnSelectionChanged;
            OnSelectionChanged(null, null);
        }

        /// <summary>Hands the view model a new list holding the current selection.</summary>
        void OnSelectionChanged(object? sender, NotifyCollectionChangedEventArgs? e)
        {
            if (syncing) return;
            var selected = SelectedItems ?? [];
            if (SelectedItemsList is null && selected.Count == 0) return;
            if (SelectedItemsList is { } current && current.Count == selected.Count && selected.All(current.Contains)) return;
            syncing = true;
            SelectedItemsList = new ArrayList(selected);
            syncing = false;
        }

        /// <summary>Selects what the view model's list holds when the view model changes it (e.g. clears it after deleting).</summary>
        void OnSelectedItemsListChanged()
        {
            if (syncing || SelectedItems is not { } selected) return;
            var wanted = SelectedItemsList?.Cast<object>().ToList() ?? [];
            if (wanted.Count == selected.Count && wanted.All(selected.Contains)) return;
            syncing = true;
            selected.Clear();
            foreach (var item in wanted) selected.Add(item);
            if (SelectionMode != SelectionMode.Multiple) SelectedItem = wanted.LastOrDefault();
            syncing = false;
        }
        #endregion
    }
}
