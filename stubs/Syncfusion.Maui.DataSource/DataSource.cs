// Stand-in for the vendor's Syncfusion.Maui.DataSource.DataSource: a live view over a source collection
// that filters, groups and sorts it into DisplayItems and follows the source's changes.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using Syncfusion.Maui.DataSource.Extensions;

namespace Syncfusion.Maui.DataSource;

/// <summary>A filtered, grouped and sorted view of <see cref="Source"/>.</summary>
public class DataSource
{
    readonly DisplayCollection display = new();
    IEnumerable? source;
    int initCount;
    bool dirty;
    Predicate<object>? filter;
    readonly HashSet<INotifyPropertyChanged> watched = new();

    public DataSource()
    {
        SortDescriptors.CollectionChanged += (s, e) => Refresh();
        GroupDescriptors.CollectionChanged += (s, e) => Refresh();
    }

    /// <summary>The items shown, in view order (group by group when grouped).</summary>
    public ObservableCollection<object> DisplayItems => display;

    /// <summary>The groups of the view, in order; empty when not grouped.</summary>
    public List<GroupResult> Groups { get; } = new();

    public ObservableCollection<SortDescriptor> SortDescriptors { get; } = new();
    public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new();
    public LiveDataUpdateMode LiveDataUpdateMode { get; set; }

    /// <summary>Items for which the predicate is false are hidden.</summary>
    public Predicate<object>? Filter { get => filter; set { filter = value; Refresh(); } }

    /// <summary>Raised after the view changed.</summary>
    public event EventHandler? Refreshed;

    public IEnumerable? Source
    {
        get => source;
        set
        {
            if (source is INotifyCollectionChanged old) old.CollectionChanged -= OnSourceCollectionChanged;
            source = value;
            if (source is INotifyCollectionChanged now) now.CollectionChanged += OnSourceCollectionChanged;
            Refresh(true);
        }
    }

    /// <summary>Suspends updates until the matching <see cref="EndInit"/>.</summary>
    public void BeginInit() => initCount++;

    /// <summary>Ends a batch; changes made meanwhile are shown as one reset.</summary>
    public void EndInit()
    {
        if (initCount > 0 && --initCount == 0 && dirty) Refresh(true);
    }

    public void RefreshFilter() => Refresh();

    void OnSourceCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Replace && e.OldItems != null && e.NewItems != null && initCount == 0)
        {
            for (int i = 0; i < e.OldItems.Count && i < e.NewItems.Count; i++)
            {
                int index = display.IndexOf(e.OldItems[i]!);
                if (index >= 0 && Passes(e.NewItems[i]!)) display[index] = e.NewItems[i]!;
            }
        }
        Refresh(e.Action == NotifyCollectionChangedAction.Reset);
    }

    void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (LiveDataUpdateMode == LiveDataUpdateMode.OnDataChanges && (filter != null
            || SortDescriptors.Any(d => d.Comparer != null || d.PropertyName == e.PropertyName)
            || GroupDescriptors.Any(d => d.KeySelector != null || d.PropertyName == e.PropertyName)))
            Refresh();
    }

    bool Passes(object item) => filter == null || filter(item);

    /// <summary>Recomputes the view; a reset replaces the items at once, otherwise single changes are raised.</summary>
    void Refresh(bool reset = false)
    {
        if (initCount > 0) { dirty = true; return; }
        dirty = false;
        var items = source?.Cast<object>().Where(Passes).ToList() ?? new List<object>();
        Watch(items);
        Groups.Clear();
        // Only the first GroupDescriptor is used, so the view has one flat level of groups. The
        // vendor's DataSource nests groups, one level for each descriptor.
        var group = GroupDescriptors.FirstOrDefault();
        if (group != null)
        {
            foreach (var item in items)
            {
                var key = group.KeySelector != null ? group.KeySelector(item) : GetValue(item, group.PropertyName);
                var result = Groups.FirstOrDefault(g => Equals(g.Key, key));
                if (result == null) Groups.Add(result = new GroupResult { Key = key });
                result.Items.Add(item);
            }
            var groupSort = SortDescriptors.FirstOrDefault(d => d.PropertyName == group.PropertyName);
            StableSort(Groups, (x, y) => Direction(groupSort, groupSort?.Comparer != null ? groupSort.Comparer.Compare(x, y) : Comparer<object>.Default.Compare(x.Key, y.Key)));
            foreach (var g in Groups) StableSort(g.Items, CompareItems);
            items = Groups.SelectMany(g => g.Items).ToList();
        }
        else
            StableSort(items, CompareItems);

        if (reset) display.ResetTo(items);
        else Sync(items);
        Refreshed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Brings DisplayItems to the given order with single remove, insert and move changes.</summary>
    void Sync(List<object> view)
    {
        for (int i = display.Count - 1; i >= 0; i--)
            if (!view.Contains(display[i])) display.RemoveAt(i);
        for (int i = 0; i < view.Count; i++)
        {
            if (i < display.Count && Equals(display[i], view[i])) continue;
            int at = display.IndexOf(view[i]);
            if (at > i) display.Move(at, i);
            else display.Insert(i, view[i]);
        }
    }

    int CompareItems(object x, object y)
    {
        foreach (var d in SortDescriptors)
        {
            int r = Direction(d, d.Comparer != null ? d.Comparer.Compare(x, y) : Comparer<object>.Default.Compare(GetValue(x, d.PropertyName), GetValue(y, d.PropertyName)));
            if (r != 0) return r;
        }
        return 0;
    }

    static int Direction(SortDescriptor? d, int r) => d?.Direction == ListSortDirection.Descending ? -r : r;

    void Watch(List<object> items)
    {
        foreach (var n in watched) n.PropertyChanged -= OnItemPropertyChanged;
        watched.Clear();
        foreach (var n in items.OfType<INotifyPropertyChanged>())
            if (watched.Add(n)) n.PropertyChanged += OnItemPropertyChanged;
    }

    static object? GetValue(object item, string? path)
    {
        if (string.IsNullOrEmpty(path)) return item;
        object? value = item;
        foreach (var part in path.Split('.'))
            value = value?.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance)?.GetValue(value);
        return value;
    }

    /// <summary>Insertion sort that keeps equal items in source order.</summary>
    static void StableSort<T>(List<T> list, Comparison<T> compare)
    {
        for (int i = 1; i < list.Count; i++)
        {
            var x = list[i];
            int lo = 0, hi = i;
            while (lo < hi) { int m = (lo + hi) / 2; if (compare(x, list[m]) < 0) hi = m; else lo = m + 1; }
            if (lo != i) { list.RemoveAt(i); list.Insert(lo, x); }
        }
    }

    sealed class DisplayCollection : ObservableCollection<object>
    {
        internal void ResetTo(IEnumerable<object> items)
        {
            CheckReentrancy();
            Items.Clear();
            foreach (var item in items) Items.Add(item);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
