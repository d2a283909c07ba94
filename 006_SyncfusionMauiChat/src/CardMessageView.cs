/*
 * A horizontally scrolling row of cards whose items come from the Cards list of the ICardMessage
 * in its BindingContext, laid out with 16 units of spacing inside a grid.
 */
namespace Syncfusion.Maui.Chat;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Chat.Helpers;
using SfGridHelper = Syncfusion.Maui.Chat.Helpers.SfGrid;

internal class CardMessageView : ContentView
{
    internal readonly SfGridHelper ContainerGrid;
    internal readonly ScrollView CardScrollView;
    internal readonly SfStackLayout CardStackView;
    
/// <summary>
/// Initializes a new instance of the <see cref="CardMessageView"/> class.
/// </summary>
    public CardMessageView()
    {
        ContainerGrid = new SfGridHelper();
        this.CardScrollView = new ScrollView() { Orientation = ScrollOrientation.Horizontal };
        this.CardStackView = new SfStackLayout()
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 16
        };

        // BindableLayout adds one child per card in Cards; this constructor sets no item template.
        this.CardStackView.SetBinding(BindableLayout.ItemsSourceProperty, Syncfusion.Maui.Core.Internals.BindingHelper.CreateBinding<ICardMessage, IList<Card>>("Cards", message => message.Cards));
        this.CardScrollView.Content = CardStackView;
        ContainerGrid.Add(this.CardScrollView);
        Content = ContainerGrid;
    }
}
