namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// AssistSuggestion represents a suggestion displayed in the assist view.
    /// Supports text and icon content.
    /// </summary>
    public class AssistSuggestion : BindableObject, ISuggestion
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssistSuggestion"/> class.
        /// </summary>
        public AssistSuggestion()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssistSuggestion"/> class with specified text and image.
        /// </summary>
        /// <param name="text">The text content of the suggestion item.</param>
        /// <param name="image">The image source of the suggestion item.</param>
        public AssistSuggestion(string text, ImageSource image)
        {
            // The two-argument constructor sets both values through the bindable properties, so it
            // behaves like setting them afterwards. Either argument may be null. The empty
            // constructor leaves both at their null defaults.
            Text = text;
            ImageSource = image;
        }

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/AssistSuggestion/TextProperty/Documents/Document' />
        /// <example>
        /// <para>
        /// <b>XAML</b>  
        /// <code language="xml">  
        /// &lt;aiAssistView:SfAIAssistView  
        /// xmlns:aiAssistView="clr-namespace:Syncfusion.Maui.AIAssistView;assembly=Syncfusion.Maui.AIAssistView">  
        ///  &lt;aiAssistView:SfAIAssistView.SuggestionItem>
        ///     &lt;aiAssistView:AssistItemSuggestion>
        ///         &lt;aiAssistView:AssistItemSuggestion.Items>  
        ///             &lt;aiAssistView:AssistSuggestion Text="Suggestion" />
        ///         &lt;/aiAssistView:AssistItemSuggestion.Items>
        ///     &lt;/aiAssistView:AssistItemSuggestion>
        /// &lt;/aiAssistView:SfAIAssistView.SuggestionItem>
        /// &lt;/aiAssistView:SfAIAssistView>   
        /// </code>  
        /// </para>
        /// <para>
        /// <b>C#</b>
        /// <code language="csharp">  
        /// AssistSuggestion suggestion = new AssistSuggestion()
        /// {
        ///  Text = "Suggestion",
        ///  ImageSource = "send"
        /// };
        /// AssistItemSuggestion itemSuggestion = new AssistItemSuggestion();
        /// itemSuggestion.Items.Add(suggestion);
        /// aiAssistView.SuggestionItem = itemSuggestion;
        /// </code>  
        /// </para> 
        /// </example>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(AssistSuggestion), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/AssistSuggestion/ImageSourceProperty/Documents/Document' />
        /// <example>
        /// <para>
        /// <b>XAML</b>  
        /// <code language="xml">  
        /// &lt;aiAssistView:SfAIAssistView  
        /// xmlns:aiAssistView="clr-namespace:Syncfusion.Maui.AIAssistView;assembly=Syncfusion.Maui.AIAssistView">  
        ///  &lt;aiAssistView:SfAIAssistView.SuggestionItem>
        ///     &lt;aiAssistView:AssistItemSuggestion>
        ///         &lt;aiAssistView:AssistItemSuggestion.Items>  
        ///             &lt;aiAssistView:AssistSuggestion Text="Suggestion" ImageSource="image.png" />
        ///         &lt;/aiAssistView:AssistItemSuggestion.Items>
        ///     &lt;/aiAssistView:AssistItemSuggestion>
        /// &lt;/aiAssistView:SfAIAssistView.SuggestionItem>
        /// &lt;/aiAssistView:SfAIAssistView>   
        /// </code>  
        /// </para>
        /// <para>
        /// <b>C#</b>
        /// <code language="csharp">  
        /// AssistSuggestion suggestion = new AssistSuggestion()
        /// {
        ///  Text = "Suggestion",
        ///  ImageSource = "image.png"
        /// };
        /// AssistItemSuggestion itemSuggestion = new AssistItemSuggestion();
        /// itemSuggestion.Items.Add(suggestion);
        /// aiAssistView.SuggestionItem = itemSuggestion;
        /// </code>  
        /// </para> 
        /// </example>
        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(AssistSuggestion), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/AssistSuggestion/Text/*' />
        public string Text
        {
            // Text defaults to null, so a suggestion made with the empty constructor has no text
            // until one is set. Handlers comparing Text, as in the selection example, must allow
            // for that.
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/AssistSuggestion/ImageSource/*' />
        public ImageSource ImageSource
        {
            // The property shares its name with the ImageSource type. This works because the
            // member's type is written first, and nameof(ImageSource) in the registration resolves
            // to this property.
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }
    }
}
