/*
 * Builds the row template for a list of Repetier clients: a selection bar, the server name and API
 * path, and a status slot. The status slot holds a spinner while connecting and a coloured dot
 * otherwise. Data triggers recolour the dot from gray according to the client's flags.
 */
#nullable disable
using TelmeNia.API.Repetier;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Themes.ItemTemplates;
public partial class ListViewItemTemplates : ResourceDictionary
{
    /// <summary>
    /// The factory runs once for each realized item, so every row gets its own controls, bound to
    /// the client in its BindingContext.
    /// </summary>
    private DataTemplate CreateRepetierClientTemplate() => new(() =>
    {
        BoxView selectionIndicator = new() { WidthRequest = 4, Color = Colors.DodgerBlue };
        // The source is the enclosing ListViewItem rather than the data item, so the blue bar
        // shows only on the selected row.
        selectionIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding(
            nameof(ListViewItem.IsSelected),
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem))));

        Label serverName = new() { FontAttributes = FontAttributes.Bold };
        serverName.SetBinding(Label.TextProperty, new Binding(nameof(RepetierClient.ServerName)));

        Label apiTargetPath = new() { FontSize = 12 };
        apiTargetPath.SetBinding(Label.TextProperty, new Binding(nameof(RepetierClient.ApiTargetPath)));

        ActivityIndicator connecting = new() { WidthRequest = 20, HeightRequest = 20 };
        connecting.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(nameof(RepetierClient.IsConnecting)));
        connecting.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(RepetierClient.IsConnecting)));

        Ellipse state = new() { WidthRequest = 12, HeightRequest = 12, Fill = Colors.Gray };
        state.Triggers.Add(CreateStateTrigger(nameof(RepetierClient.AuthenticationFailed), Colors.OrangeRed));
        state.Triggers.Add(CreateStateTrigger(nameof(RepetierClient.IsOnline), Colors.LimeGreen));
        // IsConnecting is inverted here, so the dot hides exactly while the spinner shows.
        state.SetBinding(VisualElement.IsVisibleProperty, new Binding(
            nameof(RepetierClient.IsConnecting),
            converter: new InvertedBoolConverter()));

        VerticalStackLayout texts = new() { Spacing = 2, VerticalOptions = LayoutOptions.Center };
        texts.Children.Add(serverName);
        texts.Children.Add(apiTargetPath);

        Grid grid = new()
        {
            Padding = new Thickness(4),
            ColumnSpacing = 8,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
            },
        };
        grid.Add(selectionIndicator, 0, 0);
        grid.Add(texts, 1, 0);
        grid.Add(connecting, 2, 0);
        // The dot shares the spinner's cell, and their opposite visibility keeps only one of them
        // on screen.
        grid.Add(state, 2, 0);
        return grid;
    });

    /// <summary>
    /// The path resolves against the row's BindingContext. While it equals true, Fill becomes a
    /// solid brush of the given colour, and once it stops matching the setter is undone and Fill
    /// reverts to gray.
    /// </summary>
    private static DataTrigger CreateStateTrigger(string path, Color color) => new(typeof(Ellipse))
    {
        Binding = new Binding(path),
        Value = true,
        Setters = { new Setter { Property = Shape.FillProperty, Value = new SolidColorBrush(color) } },
    };
}
