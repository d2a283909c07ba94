// Stand-in for the control vendor's SfTabView and SfTabItem (Syncfusion.Maui.TabView): a bar of item headers and the
// selected item's content; tapping an enabled header selects its item (SelectedIndex), and only that content shows.
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.TabView;

public enum TabBarPlacement { Top, Bottom }

public enum TabWidthMode { Default, SizeToContent }

/// <summary>A tab: its header text and content (placed in the tab view, so IsEnabled only governs the header).</summary>
[ContentProperty(nameof(Content))]
public class SfTabItem : VisualElement
{
    public static readonly BindableProperty HeaderProperty = Prop.Of<SfTabItem, string?>(nameof(Header));
    public static readonly BindableProperty ContentProperty = Prop.Of<SfTabItem, View?>(nameof(Content), null, changed: (i, _, _) => (i.Parent as SfTabView)?.Rebuild());

    public string? Header { get => (string?)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
}

[ContentProperty(nameof(Items))]
public class SfTabView : ContentView
{
    public static readonly BindableProperty SelectedIndexProperty = Prop.Of<SfTabView, int>(nameof(SelectedIndex), 0, BindingMode.TwoWay, (t, _, _) => t.ShowSelected());
    public static readonly BindableProperty TabBarHeightProperty = Prop.Of<SfTabView, double>(nameof(TabBarHeight), 48d, changed: (t, _, n) => t.bar.HeightRequest = n);
    public static readonly BindableProperty TabBarPlacementProperty = Prop.Of<SfTabView, TabBarPlacement>(nameof(TabBarPlacement), TabBarPlacement.Top, changed: (t, _, _) => t.Rebuild());
    public static readonly BindableProperty TabWidthModeProperty = Prop.Of<SfTabView, TabWidthMode>(nameof(TabWidthMode), TabWidthMode.Default, changed: (t, _, _) => t.Rebuild());
    public static readonly BindableProperty IndicatorBackgroundProperty = Prop.Of<SfTabView, Brush?>(nameof(IndicatorBackground));

    readonly Grid root = new(), bar = new() { HeightRequest = 48 }, pages = new();
    readonly BoxView indicator = new() { HeightRequest = 2, VerticalOptions = LayoutOptions.End };

    public SfTabView()
    {
        Items = new ElementCollection<SfTabItem>(this, Rebuild);
        indicator.SetBinding(BackgroundProperty, new Binding(nameof(IndicatorBackground), source: this));
        Content = root;
    }

    /// <summary>The tabs, in order.</summary>
    public IList<SfTabItem> Items { get; }

    public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
    public double TabBarHeight { get => (double)GetValue(TabBarHeightProperty); set => SetValue(TabBarHeightProperty, value); }
    public TabBarPlacement TabBarPlacement { get => (TabBarPlacement)GetValue(TabBarPlacementProperty); set => SetValue(TabBarPlacementProperty, value); }
    public TabWidthMode TabWidthMode { get => (TabWidthMode)GetValue(TabWidthModeProperty); set => SetValue(TabWidthModeProperty, value); }
    public Brush? IndicatorBackground { get => (Brush?)GetValue(IndicatorBackgroundProperty); set => SetValue(IndicatorBackgroundProperty, value); }

    internal void Rebuild()
    {
        root.Children.Clear(); bar.Children.Clear(); pages.Children.Clear();
        bar.ColumnDefinitions.Clear();
        bool bottom = TabBarPlacement == TabBarPlacement.Bottom;
        root.RowDefinitions = bottom ? [new(GridLength.Star), new(GridLength.Auto)] : [new(GridLength.Auto), new(GridLength.Star)];
        for (int i = 0; i < Items.Count; i++)
        {
            var item = Items[i];
            int index = i;
            bar.ColumnDefinitions.Add(new ColumnDefinition(TabWidthMode == TabWidthMode.SizeToContent ? GridLength.Auto : GridLength.Star));
            // Each header is a plain MAUI Button whose command sets SelectedIndex, not
            // Syncfusion's own tab header view.
            var header = new Button { Command = new Command(() => SelectedIndex = index) };
            header.SetBinding(Button.TextProperty, new Binding(nameof(SfTabItem.Header), source: item));
            header.SetBinding(IsEnabledProperty, new Binding(nameof(SfTabItem.IsEnabled), source: item));
            bar.Add(header, i, 0);
            if (item.Content is { } page) pages.Children.Add(page);
        }
        bar.Children.Add(indicator);
        root.Add(bar, 0, bottom ? 1 : 0);
        root.Add(pages, 0, bottom ? 0 : 1);
        ShowSelected();
    }

    /// <summary>
    /// Switches pages only by toggling IsVisible, with no swipe or slide, whereas Syncfusion's tab
    /// view can move between items by swiping, with an animated change.
    /// </summary>
    void ShowSelected()
    {
        for (int i = 0; i < Items.Count; i++)
            if (Items[i].Content is { } page) page.IsVisible = i == SelectedIndex;
        indicator.IsVisible = SelectedIndex >= 0 && SelectedIndex < Items.Count;
        Grid.SetColumn(indicator, Math.Max(0, SelectedIndex));
    }
}
