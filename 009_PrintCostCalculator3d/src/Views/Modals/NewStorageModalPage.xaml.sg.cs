/*
 * Builds, in code, the content shown for a swiped row: a centered white delete icon on a red
 * background. One tap runs RemoveStorageLocationCommand from the nearest ancestor binding context
 * of type NewStorageModalPageViewModel. It passes the SelectedItem of the enclosing
 * SearchableListView as the parameter. The label's style and colors are looked up by key in the
 * application-wide resources.
 */
using TelmeNia.Shared.Syncfusion.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Controls;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals
{
    public partial class NewStorageModalPage : ContentPage
    {
        private sealed partial class DeleteSwipeTemplate
        {
            internal object LoadDataTemplate()
            {
                Label label = new();
                label.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Icon"));
                label.SetValue(Label.TextProperty, SyncfusionIcons.Delete);
                label.SetValue(Label.TextColorProperty, FindResource("White"));
                label.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
                label.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                label.SetValue(VisualElement.BackgroundProperty, FindResource("Red"));
                label.SetValue(View.MarginProperty, new Thickness(0));

                TapGestureRecognizer tapGestureRecognizer = new();
                tapGestureRecognizer.SetValue(TapGestureRecognizer.NumberOfTapsRequiredProperty, 1);
                // The ancestor level 1 picks the first matching binding context found walking up
                // the tree.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("RemoveStorageLocationCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(NewStorageModalPageViewModel), 1)));
                // The parameter is the list's selected item, not this template's own binding
                // context.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty,
                    new Binding("SelectedItem",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SearchableListView))));

                label.GestureRecognizers.Add(tapGestureRecognizer);
                return label;
            }

            static object FindResource(string key)
            {
                // Returns null when there is no current application or the key is absent, and
                // SetValue then receives that null.
                if (Application.Current?.Resources is ResourceDictionary resources && resources.TryGetValue(key, out object value))
                    return value;
                return null;
            }
        }
    }
}
