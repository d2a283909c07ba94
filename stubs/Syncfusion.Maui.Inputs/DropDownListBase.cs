// Stand-in for the control vendor's drop-down inputs (Syncfusion.Maui.Inputs: SfComboBox, SfAutocomplete): a text
// field over ItemsSource. Typing filters the items whose display text (DisplayMemberPath, else ToString) starts with
// the text (FilteredItems, the drop-down's content) and selects the item whose display text equals it; selecting an
// item shows its display text.
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Inputs;

public class DropDownListBase : Entry
{
    public static readonly BindableProperty ItemsSourceProperty = Prop.Of<DropDownListBase, IEnumerable?>(nameof(ItemsSource), null, changed: (d, o, n) => d.OnItemsSourceChanged(o, n));
    public static readonly BindableProperty SelectedItemProperty = Prop.Of<DropDownListBase, object?>(nameof(SelectedItem), null, BindingMode.TwoWay, (d, _, n) => { d.OnSelectedItemChanged(n); d.SelectionChanged?.Invoke(d, EventArgs.Empty); });
    public static readonly BindableProperty DisplayMemberPathProperty = Prop.Of<DropDownListBase, string?>(nameof(DisplayMemberPath), null, changed: (d, _, _) => d.OnSelectedItemChanged(d.SelectedItem));
    public static readonly BindableProperty ItemTemplateProperty = Prop.Of<DropDownListBase, DataTemplate?>(nameof(ItemTemplate));
    public static readonly BindableProperty IsClearButtonVisibleProperty = Prop.Of<DropDownListBase, bool>(nameof(IsClearButtonVisible), true,
        changed: (d, _, n) => d.ClearButtonVisibility = n ? ClearButtonVisibility.WhileEditing : ClearButtonVisibility.Never);
    public static readonly BindableProperty ClearButtonIconColorProperty = Prop.Of<DropDownListBase, Color?>(nameof(ClearButtonIconColor));

    bool settingText, typing;

    public DropDownListBase() => ClearButtonVisibility = ClearButtonVisibility.WhileEditing;

    public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public string? DisplayMemberPath { get => (string?)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
    public DataTemplate? ItemTemplate { get => (DataTemplate?)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public bool IsClearButtonVisible { get => (bool)GetValue(IsClearButtonVisibleProperty); set => SetValue(IsClearButtonVisibleProperty, value); }
    public Color? ClearButtonIconColor { get => (Color?)GetValue(ClearButtonIconColorProperty); set => SetValue(ClearButtonIconColorProperty, value); }

    /// <summary>The member of the selected item that stands for its value (kept; the app reads no selected value).</summary>
    public string? SelectedValuePath { get; set; }

    /// <summary>Raised after SelectedItem changed (picked, typed or set).</summary>
    public event EventHandler? SelectionChanged;

    /// <summary>The items the drop-down lists for the typed text (all items when the text shows the selection).</summary>
    public IReadOnlyList<object?> FilteredItems { get; private set; } = [];

    /// <summary>The text shown for <paramref name="item"/>: the value at DisplayMemberPath, else the item itself.</summary>
    public string DisplayText(object? item)
    {
        object? value = item;
        if (!string.IsNullOrEmpty(DisplayMemberPath))
            foreach (var part in DisplayMemberPath.Split('.'))
                value = value?.GetType().GetProperty(part)?.GetValue(value);
        return Convert.ToString(value, CultureInfo.CurrentCulture) ?? "";
    }

    void OnItemsSourceChanged(IEnumerable? oldItems, IEnumerable? newItems)
    {
        if (oldItems is INotifyCollectionChanged o) o.CollectionChanged -= OnItemsChanged;
        if (newItems is INotifyCollectionChanged n) n.CollectionChanged += OnItemsChanged;
        OnItemsChanged(null, null);
    }

    void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs? e) => Filter(SelectedItem is null ? Text : "");

    void OnSelectedItemChanged(object? item)
    {
        if (typing) return;
        settingText = true;
        Text = item is null ? "" : DisplayText(item);
        settingText = false;
        Filter("");
    }

    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName != nameof(Text) || settingText) return;
        var text = Text ?? "";
        Filter(text);
        var match = FilteredItems.FirstOrDefault(i => string.Equals(DisplayText(i), text, StringComparison.CurrentCultureIgnoreCase));
        typing = true;
        SelectedItem = match;
        typing = false;
    }

    void Filter(string? text) =>
        FilteredItems = (ItemsSource ?? Array.Empty<object>()).Cast<object?>()
            .Where(i => string.IsNullOrEmpty(text) || DisplayText(i).StartsWith(text, StringComparison.CurrentCultureIgnoreCase)).ToList();
}

/// <summary>A drop-down list to pick one item from.</summary>
public class SfComboBox : DropDownListBase { }

/// <summary>A text field that suggests matching items while typing.</summary>
public class SfAutocomplete : DropDownListBase { }
