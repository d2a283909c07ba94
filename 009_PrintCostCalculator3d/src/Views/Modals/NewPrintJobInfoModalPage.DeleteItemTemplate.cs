/*
 * Builds a template for a red delete icon whose single tap runs the page view model's delete
 * command on the list's selected item. GetResource looks up its styles and colors.
 */
using TelmeNia.Shared.Syncfusion.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Controls;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class NewPrintJobInfoModalPage : ContentPage
{
#region Methods
    DataTemplate CreateDeleteItemTemplate() => new(() =>
    {
        Label label = new()
        {
            Text = SyncfusionIcons.Delete,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            Margin = new Thickness(0),
        };
        // Resources are looked up each time the template creates a label, and a missing key sets
        // null.
        label.SetValue(VisualElement.StyleProperty, GetResource("Style.Core.Label.Icon"));
        label.SetValue(Label.TextColorProperty, GetResource("White"));
        label.SetValue(VisualElement.BackgroundProperty, GetResource("Red"));

        TapGestureRecognizer tap = new() { NumberOfTapsRequired = 1 };
        // Level 1 picks the nearest ancestor whose binding context is the page view model, not the
        // row's own item.
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
            "DeleteItemFromListCommand",
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(NewPrintJobInfoModalPageViewModel), 1)));
        // The parameter is the enclosing SearchableListView's SelectedItem, not the row this label
        // belongs to.
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(
            "SelectedItem",
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SearchableListView))));
        label.GestureRecognizers.Add(tap);
        return label;
    });

    object GetResource(string key)
    {
        // Page resources take precedence over application resources with the same key.
        if (Resources is not null && Resources.TryGetValue(key, out object value))
            return value;
        if (Application.Current?.Resources is not null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }
    #endregion
}
