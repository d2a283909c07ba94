// Stand-in for the control vendor's SfChipGroup (Syncfusion.Maui.Core): makes one chip per item of ItemsSource
// (text from DisplayMemberPath, or the ItemTemplate's view), lays them out in ChipLayout and selects on a click:
// a Choice group holds the clicked item in SelectedItem; a Filter group, or any group whose SelectedItem is a
// list, adds the item to that list or takes it out.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Syncfusion.Maui.Core;

public enum SfChipsType { Input, Choice, Filter, Action }

public class SfChipGroup : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = Prop.Of<SfChipGroup, IList?>(nameof(ItemsSource), null, changed: (g, o, n) => g.OnItemsSourceChanged(o, n));
    public static readonly BindableProperty SelectedItemProperty = Prop.Of<SfChipGroup, object?>(nameof(SelectedItem), null, BindingMode.TwoWay, (g, o, n) => g.OnSelectedItemChanged(o, n));
    public static readonly BindableProperty DisplayMemberPathProperty = Prop.Of<SfChipGroup, string?>(nameof(DisplayMemberPath), null, changed: (g, _, _) => g.Rebuild());
    public static readonly BindableProperty ItemTemplateProperty = Prop.Of<SfChipGroup, DataTemplate?>(nameof(ItemTemplate), null, changed: (g, _, _) => g.Rebuild());
    public static readonly BindableProperty ChipLayoutProperty = Prop.Of<SfChipGroup, Layout?>(nameof(ChipLayout), null, changed: (g, _, _) => g.Rebuild());
    public static readonly BindableProperty ChipTypeProperty = Prop.Of<SfChipGroup, SfChipsType>(nameof(ChipType), SfChipsType.Input, changed: (g, _, _) => g.UpdateSelection());
    public static readonly BindableProperty ChipStrokeProperty = Prop.Of<SfChipGroup, Brush?>(nameof(ChipStroke));
    public static readonly BindableProperty ChipStrokeThicknessProperty = Prop.Of<SfChipGroup, double>(nameof(ChipStrokeThickness), 1d);
    public static readonly BindableProperty ChipPaddingProperty = Prop.Of<SfChipGroup, Thickness>(nameof(ChipPadding));
    /// <summary>
    /// ChipCornerRadius is stored but never bound to the chips, so in this stub it has no effect on
    /// them, unlike the vendor's control, which rounds each chip by it.
    /// </summary>
    public static readonly BindableProperty ChipCornerRadiusProperty = Prop.Of<SfChipGroup, CornerRadius>(nameof(ChipCornerRadius), new CornerRadius(8));

    public SfChipGroup() => ChipLayout = new FlexLayout { Wrap = Microsoft.Maui.Layouts.FlexWrap.Wrap };

    public IList? ItemsSource { get => (IList?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public string? DisplayMemberPath { get => (string?)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
    public DataTemplate? ItemTemplate { get => (DataTemplate?)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public Layout? ChipLayout { get => (Layout?)GetValue(ChipLayoutProperty); set => SetValue(ChipLayoutProperty, value); }
    public SfChipsType ChipType { get => (SfChipsType)GetValue(ChipTypeProperty); set => SetValue(ChipTypeProperty, value); }
    public Brush? ChipStroke { get => (Brush?)GetValue(ChipStrokeProperty); set => SetValue(ChipStrokeProperty, value); }
    public double ChipStrokeThickness { get => (double)GetValue(ChipStrokeThicknessProperty); set => SetValue(ChipStrokeThicknessProperty, value); }
    public Thickness ChipPadding { get => (Thickness)GetValue(ChipPaddingProperty); set => SetValue(ChipPaddingProperty, value); }
    public CornerRadius ChipCornerRadius { get => (CornerRadius)GetValue(ChipCornerRadiusProperty); set => SetValue(ChipCornerRadiusProperty, value); }

    /// <summary>Raised with the clicked <see cref="SfChip"/> as sender.</summary>
    public event EventHandler<EventArgs>? ChipClicked;

    readonly List<SfChip> chips = new();

    void OnItemsSourceChanged(IList? oldItems, IList? newItems)
    {
        if (oldItems is INotifyCollectionChanged o) o.CollectionChanged -= OnItemsChanged;
        if (newItems is INotifyCollectionChanged n) n.CollectionChanged += OnItemsChanged;
        Rebuild();
    }

    void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs e) => Rebuild();

    void OnSelectedItemChanged(object? oldValue, object? newValue)
    {
        if (oldValue is INotifyCollectionChanged o) o.CollectionChanged -= OnSelectionListChanged;
        if (newValue is INotifyCollectionChanged n) n.CollectionChanged += OnSelectionListChanged;
        UpdateSelection();
    }

    void OnSelectionListChanged(object? sender, NotifyCollectionChangedEventArgs e) => UpdateSelection();

    void Rebuild()
    {
        var layout = ChipLayout;
        if (layout is null) return;
        foreach (var chip in chips) chip.Clicked -= OnChipClicked;
        chips.Clear();
        layout.Children.Clear();
        if (Content != layout) Content = layout;
        if (ItemsSource is null) return;
        foreach (var item in ItemsSource)
        {
            var content = ItemTemplate is { } template ? (template is DataTemplateSelector s ? s.SelectTemplate(item, this) : template).CreateContent() as View : null;
            var chip = content as SfChip ?? new SfChip();
            chip.BindingContext = item;
            if (content is not null && content != chip) chip.Content = content;
            else if (content is null)
            {
                if (string.IsNullOrEmpty(DisplayMemberPath)) chip.Text = item?.ToString();
                else chip.SetBinding(ButtonBase.TextProperty, new Binding(DisplayMemberPath));
            }
            chip.SetBinding(ButtonBase.StrokeProperty, new Binding(nameof(ChipStroke), source: this));
            chip.SetBinding(ButtonBase.StrokeThicknessProperty, new Binding(nameof(ChipStrokeThickness), source: this));
            chip.SetBinding(MarginProperty, new Binding(nameof(ChipPadding), source: this));
            chip.Clicked += OnChipClicked;
            chips.Add(chip);
            layout.Children.Add(chip);
        }
        UpdateSelection();
    }

    /// <summary>
    /// Input and Action chips change nothing here unless SelectedItem is already a list, and no
    /// chip gets a close button, unlike the vendor's Input chips, whose close button takes the item
    /// out of ItemsSource.
    /// </summary>
    void OnChipClicked(object? sender, EventArgs e)
    {
        var item = ((SfChip)sender!).BindingContext;
        if (SelectedItem is IList list)
        {
            if (list.Contains(item)) list.Remove(item); else list.Add(item);
            if (list is not INotifyCollectionChanged) UpdateSelection();
        }
        else if (ChipType == SfChipsType.Filter)
            SelectedItem = new ObservableCollection<object?> { item };
        else if (ChipType == SfChipsType.Choice)
            SelectedItem = item;
        ChipClicked?.Invoke(sender, e);
    }

    void UpdateSelection()
    {
        foreach (var chip in chips)
            chip.IsSelected = SelectedItem is IList list ? list.Contains(chip.BindingContext) : Equals(SelectedItem, chip.BindingContext) && SelectedItem is not null;
    }
}
