using System;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// Provides data for the tap gesture event in the <see cref="SfAIAssistView"/> control.
    /// </summary>
    public class ItemTappedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemTappedEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message item that is tapped.</param>
        /// <param name="position">The relative position of the tap within the message item.</param>
        public ItemTappedEventArgs(IAssistItem message, Point position)
        {
            // The position is a Point value, so handlers get their own copy. Item and Position are
            // get-only, so they are fixed once the instance is built and no handler can change
            // what another handler sees.
            Item = message;
            Position = position;
        }

        /// <summary>
        /// Gets the message item that is tapped.
        /// </summary>
        /// <value>The <see cref="IAssistItem"/> object that represents the message item in which the item is tapped.</value>
        /// <example>
        /// <para>
        /// Example:
        /// <code language="xml">
        /// &lt;aiAssistView:SfAIAssistView Tapped="OnTapped"&gt; &lt;/aiAssistView:SfAIAssistView&gt;
        /// </code>
        /// </para>
        /// <para>
        /// Example:
        /// <code language="csharp">
        /// [XAML.MainPage.xaml.cs]
        /// public MainPage()
        /// {
        ///     InitializeComponent();
        ///     aiAssistView.Tapped += SfAIAssistView_Tapped;
        /// }
        /// private void SfAIAssistView_Tapped(object? sender, ItemTappedEventArgs e)
        /// {
        ///     System.Diagnostics.Debug.WriteLine(e.Item);
        /// }
        /// </code>
        /// </para>
        /// </example>
        public IAssistItem Item { get; }

        /// <summary>
        /// Gets the relative position of the tap within the message item.
        /// </summary>
        /// <value>The <see cref="Point"/> object that represents the relative position of the tap within the message item.</value>
        /// <example>
        /// <para>
        /// Example:
        /// <code language="xml">
        /// &lt;aiAssistView:SfAIAssistView Tapped="OnTapped"&gt; &lt;/aiAssistView:SfAIAssistView&gt;
        /// </code>
        /// </para>
        /// <para>
        /// Example:
        /// <code language="csharp">
        /// [XAML.MainPage.xaml.cs]
        /// public MainPage()
        /// {
        ///     InitializeComponent();
        ///     aiAssistView.Tapped += SfAIAssistView_Tapped;
        /// }
        /// private void SfAIAssistView_Tapped(object? sender, ItemTappedEventArgs e)
        /// {
        ///     System.Diagnostics.Debug.WriteLine(e.Position);
        /// }
        /// </code>
        /// </para>
        /// </example>
        public Point Position { get; }
    }
}
