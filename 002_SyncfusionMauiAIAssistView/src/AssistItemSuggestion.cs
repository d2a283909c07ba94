/*
 * Groups the suggestions shown in the assist view together with the spacing between them and their
 * orientation, each stored as a bindable property behind a typed CLR wrapper. The constructor
 * gives every instance its own empty observable list. Suggestions can therefore be added straight
 * to Items, in code or through XAML collection syntax, without creating a list first.
 */
using System.Collections.ObjectModel;

namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// The AssistItemSuggestion holds a collection of suggestions to display in the assist view.
    /// </summary>
    public class AssistItemSuggestion : BindableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssistItemSuggestion"/> class.
        /// </summary>
        public AssistItemSuggestion()
        {
            // The registered default for Items is null. A reference-type default would be shared
            // by every instance, so assigning a new collection here keeps each instance's list
            // separate and avoids a null Items on first use. Because ObservableCollection raises
            // CollectionChanged, adds and removes can be observed without replacing the list.
            Items = new ObservableCollection<ISuggestion>();
        }

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/AssistItemSuggestion/ItemsProperty/Documents/Document' />
        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/AssistItemSuggestion/ItemsProperty/Example[@Id="Count"]/*' />
        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(nameof(Items), typeof(IList<ISuggestion>), typeof(AssistItemSuggestion), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/AssistItemSuggestion/ItemSpacingProperty/Documents/Document' />
        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/AssistItemSuggestion/ItemSpacingProperty/Example[@Id="Count"]/*' />
        public static readonly BindableProperty ItemSpacingProperty =
            BindableProperty.Create(nameof(ItemSpacing), typeof(double), typeof(AssistItemSuggestion), defaultValue: 12.0, defaultBindingMode: BindingMode.TwoWay);

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/AssistItemSuggestion/OrientationProperty/Documents/Document' />
        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/AssistItemSuggestion/OrientationProperty/Example[@Id="Horizontal"]/*' />
        /// <value>The default value is <see cref="Syncfusion.Maui.AIAssistView.SuggestionsOrientation.Horizontal"/>.</value>
        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(SuggestionsOrientation), typeof(AssistItemSuggestion),
                                    defaultValue: SuggestionsOrientation.Horizontal, defaultBindingMode: BindingMode.TwoWay);

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/AssistItemSuggestion/Items[@BindableProperty="Items"]/*'/>
        public IList<ISuggestion> Items
        {
            // The setter can still replace Items with another list or with null, so readers of
            // this property must handle null and lists that raise no change notifications.
            get { return (IList<ISuggestion>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/AssistItemSuggestion/ItemSpacing[@BindableProperty="ItemSpacing"]/*'/>
        public double ItemSpacing
        {
            // The default is written as the double literal 12.0 because BindableProperty.Create
            // rejects a default whose type differs from the declared type. An int 12 would throw
            // when the class is first initialized.
            get { return (double)GetValue(ItemSpacingProperty); }
            set { SetValue(ItemSpacingProperty, value); }
        }

        /// <include file='../../../docs/Syncfusion.Maui.AIAssistView/AIAssistView.xml' path='AIAssistView/AssistItemSuggestion/Orientation[@BindableProperty="Orientation"]/*'/>
        public SuggestionsOrientation Orientation
        {
            // Defaults to Horizontal; the getter unboxes the stored value back to the enum.
            get { return (SuggestionsOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
    }
}
