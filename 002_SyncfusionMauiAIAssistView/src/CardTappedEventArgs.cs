using System;

namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// Event arguments for the card tapped event in the <see cref="SfAIAssistView"/>.
    /// </summary>
    public class CardTappedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CardTappedEventArgs"/> class.
        /// </summary>
        /// <param name="card">The card data of the tapped view.</param>
        /// <param name="action">The button on the card to which the tapped view belongs.</param>
        /// <param name="cardItem">The card item of the tapped view.</param>
        public CardTappedEventArgs(Card card, CardButton action, AssistCardItem cardItem)
        {
            // Card, the pressed button and the owning card item are stored as given, with no null
            // checks. Their setters stay internal, so only the control can change them.
            Card = card;
            Action = action;
            CardItem = cardItem;
            // The explicit false only restates the bool default. Handled is the one member that
            // handlers can write, and the control can read it after the event to decide whether
            // its own action still runs.
            Handled = false;
        }

        /// <summary>
        /// Gets the card data of the tapped view.
        /// </summary>
        /// <value>An object representing the tapped card.</value>
        /// <example>  
        /// <para>  
        /// <b>XAML.MainPage.xaml</b> 
        /// <code language="xml">  
        /// &lt;aiAssistView:SfAIAssistView CardTapped="SfAIAssistView_CardTapped"&gt; &lt;/aiAssistView:SfAIAssistView &gt;   
        /// </code>  
        /// </para>
        /// <para>  
        /// <b>XAML.MainPage.xaml.cs</b>  
        /// <code language="csharp">  
        /// public MainPage()  
        /// {  
        ///    aiAssistView.CardTapped += SfAIAssistView_CardTapped;  
        /// }  
        /// private void SfAIAssistView_CardTapped(object? sender, CardTappedEventArgs e)  
        /// {  
        ///     System.Diagnostics.Debug.WriteLine(e.Card);  
        /// }  
        /// </code>  
        /// </para>  
        /// </example> 
        public Card Card { get; internal set; }

        /// <summary>
        /// Gets the button on the card to which the tapped view belongs.
        /// </summary>
        /// <value>An object representing the card action.</value>
        /// <example>  
        /// <para>  
        /// <b>XAML.MainPage.xaml</b> 
        /// <code language="xml">  
        /// &lt;aiAssistView:SfAIAssistView CardTapped="SfAIAssistView_CardTapped"&gt; &lt;/aiAssistView:SfAIAssistView &gt;   
        /// </code>  
        /// </para>
        /// <para>  
        /// <b>XAML.MainPage.xaml.cs</b>  
        /// <code language="csharp">  
        /// public MainPage()  
        /// {  
        ///    aiAssistView.CardTapped += SfAIAssistView_CardTapped;  
        /// }  
        /// private void SfAIAssistView_CardTapped(object? sender, CardTappedEventArgs e)  
        /// {  
        ///     System.Diagnostics.Debug.WriteLine(e.Action);  
        /// }  
        /// </code>  
        /// </para>  
        /// </example> 
        public CardButton Action { get; internal set; }

        /// <summary>
        /// Gets the card item of the <see cref="SfAIAssistView.CardTapped"/> event.
        /// </summary>
        /// <value>An object representing the tapped card item.</value>
        public AssistCardItem CardItem { get; internal set; }

        /// <summary>
        /// Gets or sets the value indicating whether the event is handled.
        /// </summary>
        /// <value>true if an event is handled; otherwise, false.</value>
        public bool Handled { get; set; }
    }
}
