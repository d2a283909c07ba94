using System;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// Event arguments for the long press gesture event in the <see cref="SfAIAssistView"/> control.
    /// </summary>
    public class ItemLongPressedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemLongPressedEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message item that is long pressed.</param>
        /// <param name="position">The relative position of the long press within the message item.</param>
        public ItemLongPressedEventArgs(IAssistItem message, Point position)
        {
            // This has the same shape as ItemTappedEventArgs, but the two stay separate types so
            // tap and long-press handlers cannot be swapped. Both properties are get-only, and the
            // Point is held by value.
            Item = message;
            Position = position;
        }

        /// <summary>
        /// Gets the message item that is long pressed.
        /// </summary>
        /// <value>The <see cref="IAssistItem"/> object that represents the message item in which the item is long pressed.</value>
        /// <example>
        /// <para>
        /// Example:
        /// <code language="xml">
        /// &lt;aiAssistView:SfAIAssistView LongPressed="OnLongPressed"&gt; &lt;/aiAssistView:SfAIAssistView&gt;
        /// </code>
        /// </para>
        /// <para>
        /// Example:
        /// <code language="csharp">
        /// [XAML.MainPage.xaml.cs]
        /// public MainPage()
        /// {
        ///     InitializeComponent();
        ///     aiAssistView.LongPressed += SfAIAssistView_LongPressed;
        /// }
        /// private void SfAIAssistView_LongPressed(object? sender, ItemLongPressedEventArgs e)
        /// {
        ///     System.Diagnostics.Debug.WriteLine(e.Item);
        /// }
        /// </code>
        /// </para>
        /// </example>
        public IAssistItem Item { get; }

        /// <summary>
        /// Gets the relative position of the long press within the message item.
        /// </summary>
        /// <value>The <see cref="Point"/> object that represents the relative position of the long press within the message item.</value>
        /// <example>
        /// <para>
        /// Example:
        /// <code language="xml">
        /// &lt;aiAssistView:SfAIAssistView LongPressed="OnLongPressed"&gt; &lt;/aiAssistView:SfAIAssistView&gt;
        /// </code>
        /// </para>
        /// <para>
        /// Example:
        /// <code language="csharp">
        /// [XAML.MainPage.xaml.cs]
        /// public MainPage()
        /// {
        ///     InitializeComponent();
        ///     aiAssistView.LongPressed += SfAIAssistView_LongPressed;
        /// }
        /// private void SfAIAssistView_LongPressed(object? sender, ItemLongPressedEventArgs e)
        /// {
        ///     System.Diagnostics.Debug.WriteLine(e.Position);
        /// }
        /// </code>
        /// </para>
        /// </example>
        public Point Position { get; }
    }
}
