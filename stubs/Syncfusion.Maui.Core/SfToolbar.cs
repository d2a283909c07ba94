// Stand-in for the control vendor's SfToolbar and SfToolbarItem (Syncfusion.Maui.Toolbar): a row of items, each
// shown by its View (or its LabelText) and marked when selected.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Toolbar;

public class SfToolbarItem : BindableObject
{
    public static readonly BindableProperty ViewProperty = Prop.Of<SfToolbarItem, View?>(nameof(View));
    public static readonly BindableProperty LabelTextProperty = Prop.Of<SfToolbarItem, string?>(nameof(LabelText));
    public static readonly BindableProperty IsSelectedProperty = Prop.Of<SfToolbarItem, bool>(nameof(IsSelected));

    public View? View { get => (View?)GetValue(ViewProperty); set => SetValue(ViewProperty, value); }
    public string? LabelText { get => (string?)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }
    public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
}

public class SfToolbar : ContentView
{
    readonly HorizontalStackLayout row = new();

    public SfToolbar()
    {
        Content = row;
        Items = new ObservableCollection<SfToolbarItem>();
    }

    ObservableCollection<SfToolbarItem>? items;

    /// <summary>The items, shown in order.</summary>
    public ObservableCollection<SfToolbarItem>? Items
    {
        get => items;
        set
        {
            if (items is not null) items.CollectionChanged -= OnItemsChanged;
            items = value;
            if (items is not null) items.CollectionChanged += OnItemsChanged;
            OnItemsChanged(null, null);
        }
    }

    void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs? e)
    {
        row.Children.Clear();
        // Items are plain views with no tap handling or selection here; Syncfusion's SfToolbar
        // reacts to taps on its items.
        foreach (var item in items ?? [])
            row.Children.Add(item.View ?? new Label { Text = item.LabelText });
    }
}
