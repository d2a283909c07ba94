using System;

namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// Provides data for the ImageTapped event of the <see cref="SfAIAssistView"/> control.
    /// This event occurs when an image is tapped.
    /// </summary>
    public class ImageTappedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageTappedEventArgs"/> class.
        /// </summary>
        /// <param name="imageItem">The image data associated with the event.</param>
        public ImageTappedEventArgs(AssistImageItem imageItem)
        {
            // The image item is stored without a null check. It has no Handled flag, so handlers
            // can only observe the tap and cannot suppress whatever the control does next.
            ImageItem = imageItem;
        }

        /// <summary>
        /// Gets the reference to the image data associated with the event.
        /// </summary>
        /// <value>An object representing the tapped image.</value>
        /// <example>  
        /// <para>  
        /// <b>XAML.MainPage.xaml</b> 
        /// <code language="xml">  
        /// &lt;aiAssistView:SfAIAssistView ImageTapped="SfAIAssistView_ImageTapped"&gt; &lt;/aiAssistView:SfAIAssistView &gt;   
        /// </code>  
        /// </para>
        /// <para>  
        /// <b>XAML.MainPage.xaml.cs</b>  
        /// <code language="csharp">  
        /// public MainPage()  
        /// {  
        ///    aiAssistView.ImageTapped += SfAIAssistView_ImageTapped;  
        /// }  
        /// private void SfAIAssistView_ImageTapped(object? sender, ImageTappedEventArgs e)  
        /// {  
        ///     System.Diagnostics.Debug.WriteLine(e.ImageItem);  
        /// }  
        /// </code>  
        /// </para>  
        /// </example> 
        public AssistImageItem ImageItem { get; internal set; }
    }
}
