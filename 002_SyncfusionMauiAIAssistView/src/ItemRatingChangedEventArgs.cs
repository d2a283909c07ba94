using System;

namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// Provides data for the event that is raised when an item's rating is changed in the <see cref="SfAIAssistView"/> control.
    /// </summary>
    public class ItemRatingChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemRatingChangedEventArgs"/> class.
        /// </summary>
        /// <param name="responseItem">The item that has been rated.</param>
        /// <param name="isLiked">Indicates whether the item has been liked.</param>
        public ItemRatingChangedEventArgs(IAssistItem responseItem, bool isLiked)
        {
            // The rating comes as one bool, so true means liked and false means disliked. This
            // type has no third state for a cleared rating. Both values are stored unchecked and
            // can only be changed later from inside the assembly.
            ResponseItem = responseItem;
            IsLiked = isLiked;
        }

        /// <summary>
        /// Gets the item that has been rated.
        /// </summary>
        /// <value>An object representing the item that has been rated.</value>
        /// <example>
        /// <para>
        /// Example:
        /// <code language="xml">
        /// &lt;aiAssistView:SfAIAssistView ItemRatingChanged="SfAIAssistView_ItemRatingChanged"&gt; &lt;/aiAssistView:SfAIAssistView &gt;
        /// </code>
        /// </para>
        /// <para>
        /// Example:
        /// <code language="csharp">
        /// [XAML.MainPage.xaml.cs]
        /// public MainPage()
        /// {
        ///     aiAssistView.ItemRatingChanged += SfAIAssistView_ItemRatingChanged;
        /// }
        /// private void SfAIAssistView_ItemRatingChanged(object? sender, Syncfusion.Maui.AIAssistView.ItemRatingChangedEventArgs e)
        /// {
        ///     System.Diagnostics.Debug.WriteLine(e.ResponseItem);
        /// }
        /// </code>
        /// </para>
        /// </example>
        public IAssistItem ResponseItem { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the item has been liked.
        /// </summary>
        /// <value>True if the item has been liked; otherwise, false.</value>
        /// <example>
        /// <para>
        /// Example:
        /// <code language="xml">
        /// &lt;aiAssistView:SfAIAssistView ItemRatingChanged="SfAIAssistView_ItemRatingChanged"&gt; &lt;/aiAssistView:SfAIAssistView &gt;
        /// </code>
        /// </para>
        /// <para>
        /// Example:
        /// <code language="csharp">
        /// [XAML.MainPage.xaml.cs]
        /// public MainPage()
        /// {
        ///     aiAssistView.ItemRatingChanged += SfAIAssistView_ItemRatingChanged;
        /// }
        /// private void SfAIAssistView_ItemRatingChanged(object? sender, Syncfusion.Maui.AIAssistView.ItemRatingChangedEventArgs e)
        /// {
        ///     if (e.IsLiked)
        ///     {
        ///         System.Diagnostics.Debug.WriteLine("You liked the response");
        ///     }
        ///     else
        ///     {
        ///         System.Diagnostics.Debug.WriteLine("You disliked the response");
        ///     }
        /// }
        /// </code>
        /// </para>
        /// </example>
        public bool IsLiked { get; internal set; }
    }
}
