using System;

namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// Represents the event data for the <see cref="SfAIAssistView"/> request events such as <see cref="SfAIAssistView.SendPromptRequested"/> and <see cref="SfAIAssistView.SendImageRequested"/>,
    /// which are triggered when the request processed.
    /// </summary>
    public class RequestEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestEventArgs"/> class.
        /// </summary>
        /// <param name="requestItem">The request item being sent to the assist chat bot.</param>
        public RequestEventArgs(IAssistItem requestItem)
        {
            // The item is stored as given, with no null check, so handlers receive exactly what
            // the control passed in. Only the control can replace it later, because the setter is
            // internal. Handled starts false from its default, so a handler must set it to true to
            // stop the default action.
            RequestItem = requestItem;
        }

        /// <summary>
        /// Gets the request item associated with the event.
        /// </summary>
        /// <value>The <see cref="IAssistItem"/> object that represents the request item being processed.</value>
        /// <remarks> This property allows access to the specific request item that triggered the event,
        /// Depending on the type, you can perform actions or handle data accordingly.
        /// <para>
        /// Example:
        /// <code language="xml">
        /// &lt;aiAssistView:SfAIAssistView SendPromptRequested="SfAIAssistView_SendPromptRequested"&gt; &lt;/aiAssistView:SfAIAssistView&gt;
        /// </code>
        /// </para>
        /// <para>
        /// Example:
        /// <code language="csharp">
        /// [XAML.MainPage.xaml.cs]
        /// public MainPage()
        /// {
        ///     InitializeComponent();
        ///     aiAssistView.SendPromptRequested += SfAIAssistView_SendPromptRequested;
        /// }
        /// private void SfAIAssistView_SendPromptRequested(object? sender, Syncfusion.Maui.AIAssistView.RequestEventArgs e)
        /// {
        ///     aiAssistView.ShowMessageLoadingIndicator = true;
        /// }
        /// </code>
        /// </para>
        /// </remarks>
        public IAssistItem RequestItem { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether the processing of the request has been handled.
        /// When set to <c>true</c>, it indicates that the current request has been handled and no further default action is needed.
        /// </summary>
        /// <value>The default value is <see langword="false"/>.</value>
        /// <example>
        /// <para>
        /// Example:
        /// <code language="xml">
        /// &lt;aiAssistView:SfAIAssistView SendPromptRequested="SfAIAssistView_SendPromptRequested"&gt; &lt;/aiAssistView:SfAIAssistView&gt;
        /// </code>
        /// </para>
        /// <para>
        /// Example:
        /// <code language="csharp">
        /// [XAML.MainPage.xaml.cs]
        /// public MainPage()
        /// {
        ///     InitializeComponent();
        ///     aiAssistView.SendPromptRequested += SfAIAssistView_SendPromptRequested;
        /// }
        /// private void SfAIAssistView_SendPromptRequested(object? sender, Syncfusion.Maui.AIAssistView.RequestEventArgs e)
        /// {
        ///     e.Handled = true;
        /// }
        /// </code>
        /// </para>
        /// </example>
        public bool Handled { get; set; }
    }
}
