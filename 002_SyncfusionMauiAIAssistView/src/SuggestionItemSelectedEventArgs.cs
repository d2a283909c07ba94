using System;

namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// Represents the event data for the suggestion item selected in the input view of the <see cref="SfAIAssistView"/> control.
    /// </summary>
    public class SuggestionItemSelectedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SuggestionItemSelectedEventArgs"/> class.
        /// </summary>
        /// <param name="selectedItem">The selected suggestion item.</param>
        /// <param name="requestItem">The request item associated with the suggestion item.</param>
        /// <param name="cancelRequest">Determines if the request is able to be send when the suggestion item is tapped.</param>
        public SuggestionItemSelectedEventArgs(object selectedItem, IAssistItem requestItem, bool cancelRequest)
        {
            // All three values are stored as given, with no null checks. SelectedItem is typed as
            // object, so handlers must test its type before using it, as the example does with
            // AssistSuggestion.
            SelectedItem = selectedItem;
            RequestItem = requestItem;
            // CancelRequest can be preset by the caller and stays settable, so a handler may turn
            // a pending send on or off. Whatever value is left after the handlers run is the one
            // the control sees.
            CancelRequest = cancelRequest;
        }

        /// <summary>
        /// Gets the selected suggestion item.
        /// </summary>
        /// <value>An object representing the suggestion.</value>
        /// <example>
        /// <para>
        /// Example:
        /// <code language="xml">
        /// &lt;aiAssistView:SfAIAssistView SuggestionItemSelected="SfAIAssistView_SuggestionItemSelected"&gt; &lt;/aiAssistView:SfAIAssistView&gt;
        /// </code>
        /// </para>
        /// <para>
        /// Example:
        /// <code language="csharp">
        /// [XAML.MainPage.xaml.cs]
        /// public MainPage()
        /// {
        ///     InitializeComponent();
        ///     aiAssistView.SuggestionItemSelected += SfAIAssistView_SuggestionItemSelected;
        /// }
        /// private void SfAIAssistView_SuggestionItemSelected(object? sender, Syncfusion.Maui.AIAssistView.SuggestionItemSelectedEventArgs e)
        /// {
        ///     if (e.SelectedItem is AssistSuggestion selectedItem)
        ///     {
        ///        System.Diagnostics.Debug.WriteLine(selectedItem.Text);
        ///     }
        /// }
        /// </code>
        /// </para>
        /// </example>
        public object SelectedItem { get; internal set; }

        /// <summary>
        /// Gets the request item associated with the selected suggestion item.
        /// </summary>
        /// <example>
        /// <para>
        /// Example:
        /// <code language="xml">
        /// &lt;aiAssistView:SfAIAssistView SuggestionItemSelected="SfAIAssistView_SuggestionItemSelected"&gt; &lt;/aiAssistView:SfAIAssistView&gt;
        /// </code>
        /// </para>
        /// <para>
        /// Example:
        /// <code language="csharp">
        /// [XAML.MainPage.xaml.cs]
        /// public MainPage()
        /// {
        ///     InitializeComponent();
        ///     aiAssistView.SuggestionItemSelected += SfAIAssistView_SuggestionItemSelected;
        /// }
        /// private void SfAIAssistView_SuggestionItemSelected(object? sender, Syncfusion.Maui.AIAssistView.SuggestionItemSelectedEventArgs e)
        /// {
        ///     if (e.RequestItem is AssistRequestItem requestItem)
        ///     {
        ///         viewModel.Messages.Add(requestItem);
        ///     }
        /// }
        /// </code>
        /// </para>
        /// </example>
        /// <value>An object representing the suggestion.</value>
        public IAssistItem RequestItem { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether to cancel sending the request that is associated with the SuggestionItemSelected event.
        /// </summary>
        /// <value>The value of CancelRequest is <see langword="true"/> if the request that is associated with the event is cancelled; otherwise, <see langword="false"/>.</value>
        /// <example>
        /// <para>
        /// Example:
        /// <code language="xml">
        /// &lt;aiAssistView:SfAIAssistView SuggestionItemSelected="SfAIAssistView_SuggestionItemSelected"&gt; &lt;/aiAssistView:SfAIAssistView&gt;
        /// </code>
        /// </para>
        /// <para>
        /// Example:
        /// <code language="csharp">
        /// [XAML.MainPage.xaml.cs]
        /// public MainPage()
        /// {
        ///     InitializeComponent();
        ///     aiAssistView.SuggestionItemSelected += SfAIAssistView_SuggestionItemSelected;
        /// }
        /// private void SfAIAssistView_SuggestionItemSelected(object? sender, Syncfusion.Maui.AIAssistView.SuggestionItemSelectedEventArgs e)
        /// {
        ///     if (e.SelectedItem is AssistSuggestion selectedSuggestion)
        ///     {
        ///         if (selectedSuggestion.Text == "Search")
        ///         {
        ///             if (e.RequestItem is AssistRequestItem requestItem)
        ///             {
        ///                 aiAssistView.SearchText(requestItem.Text);
        ///             }
        ///             e.CancelRequest= true;
        ///         }
        ///     }
        /// }
        /// 
        /// protected override void OnHandlerChanged()
        /// {
        ///     base.OnHandlerChanged();
        ///     if (Handler is not null)
        ///     {
        ///         DomainService domainService = new();
        ///         viewModel = new ViewModel(domainService);
        ///         aiAssistView.BindingContext = viewModel;
        ///     }
        /// }
        /// </code>
        /// </para>
        /// </example>
        public bool CancelRequest { get; set; }
    }
}
