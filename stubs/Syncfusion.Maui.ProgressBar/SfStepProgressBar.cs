// Stand-in for the control vendor's SfStepProgressBar and StepProgressBarItem (Syncfusion.Maui.ProgressBar): lists
// the steps of ItemsSource in a row or column; steps before ActiveStepIndex are completed, the active step shows
// ActiveStepProgressValue (percent), later steps are not started.
using System.Collections;
using System.Collections.Specialized;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.ProgressBar;

public enum StepProgressBarOrientation { Horizontal, Vertical }

public class StepProgressBarItem : BindableObject
{
    public static readonly BindableProperty PrimaryTextProperty = Prop.Of<StepProgressBarItem, string?>(nameof(PrimaryText));

    public string? PrimaryText { get => (string?)GetValue(PrimaryTextProperty); set => SetValue(PrimaryTextProperty, value); }
}

public class SfStepProgressBar : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = Prop.Of<SfStepProgressBar, IEnumerable?>(nameof(ItemsSource), null, changed: (b, o, n) => b.OnItemsSourceChanged(o, n));
    public static readonly BindableProperty ActiveStepIndexProperty = Prop.Of<SfStepProgressBar, int>(nameof(ActiveStepIndex), 0, BindingMode.TwoWay, (b, _, _) => b.Update());
    public static readonly BindableProperty ActiveStepProgressValueProperty = Prop.Of<SfStepProgressBar, double>(nameof(ActiveStepProgressValue), 0d, BindingMode.TwoWay, (b, _, _) => b.Update());
    public static readonly BindableProperty OrientationProperty = Prop.Of<SfStepProgressBar, StepProgressBarOrientation>(nameof(Orientation), StepProgressBarOrientation.Horizontal, changed: (b, _, n) => b.steps.Orientation = n == StepProgressBarOrientation.Horizontal ? StackOrientation.Horizontal : StackOrientation.Vertical);

    readonly StackLayout steps = new() { Orientation = StackOrientation.Horizontal, Spacing = 8 };

    public SfStepProgressBar() => Content = steps;

    public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public int ActiveStepIndex { get => (int)GetValue(ActiveStepIndexProperty); set => SetValue(ActiveStepIndexProperty, value); }
    public double ActiveStepProgressValue { get => (double)GetValue(ActiveStepProgressValueProperty); set => SetValue(ActiveStepProgressValueProperty, value); }
    public StepProgressBarOrientation Orientation { get => (StepProgressBarOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }

    void OnItemsSourceChanged(IEnumerable? oldItems, IEnumerable? newItems)
    {
        if (oldItems is INotifyCollectionChanged o) o.CollectionChanged -= OnItemsChanged;
        if (newItems is INotifyCollectionChanged n) n.CollectionChanged += OnItemsChanged;
        Update();
    }

    void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs e) => Update();

    void Update()
    {
        steps.Children.Clear();
        int i = 0;
        foreach (var item in ItemsSource ?? Array.Empty<object>())
        {
            string text = (item as StepProgressBarItem)?.PrimaryText ?? item?.ToString() ?? "";
            // Each step is only a text label marked [done], [NN%] or [ ], with the active one in
            // bold, unlike Syncfusion's control, which draws step markers joined by progress
            // lines.
            string state = i < ActiveStepIndex ? "[done]" : i == ActiveStepIndex ? $"[{ActiveStepProgressValue:0}%]" : "[ ]";
            steps.Children.Add(new Label { Text = $"{state} {text}", FontAttributes = i == ActiveStepIndex ? FontAttributes.Bold : FontAttributes.None });
            i++;
        }
    }
}
