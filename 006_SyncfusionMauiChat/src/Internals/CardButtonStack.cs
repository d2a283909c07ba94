namespace Syncfusion.Maui.Chat.Internals
{
    /// <summary>
    /// Stacks the action buttons of the card it is bound to (the card's <see cref="Card.Buttons"/>).
    /// </summary>
    internal class CardButtonStack : StackLayout
    {
        public CardButtonStack()
        {
            Spacing = 8;
            SetBinding(BindableLayout.ItemsSourceProperty, new Binding(nameof(Card.Buttons)));
        }
    }
}
