using System;
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.AIAssistView
{
    /// <summary>
    /// Represents an item in the <see cref="P:Syncfusion.Maui.AIAssistView.SfAIAssistView.AssistItems" /> collection.
    /// An assist item provides the text content, a flag to determine whether the item is a request from the user or a response from AI Assist, the date and time the item was created, and the profile of the item creator.
    /// </summary>
    public class AssistItem : BindableObject, IAssistItem
    {
        /// <summary>
        /// Identifies the <see cref="P:Syncfusion.Maui.AIAssistView.AssistItem.Text" /> bindable property.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof (Text), typeof (string), typeof (AssistItem), (object) string.Empty, BindingMode.TwoWay);
        /// <summary>
        /// Identifies the <see cref="P:Syncfusion.Maui.AIAssistView.AssistItem.Profile" /> bindable property.
        /// </summary>
        public static readonly BindableProperty ProfileProperty = BindableProperty.Create(nameof (Profile), typeof (Profile), typeof (AssistItem), (object) null, BindingMode.TwoWay);
        /// <summary>
        /// Identifies the <see cref="P:Syncfusion.Maui.AIAssistView.AssistItem.DateTime" /> bindable property.
        /// </summary>
        public static readonly BindableProperty DateTimeProperty = BindableProperty.Create(nameof (DateTime), typeof (DateTime), typeof (AssistItem), (object) null, BindingMode.TwoWay);
        /// <summary>
        /// Identifies the <see cref="P:Syncfusion.Maui.AIAssistView.AssistItem.IsRequested" /> bindable property.
        /// </summary>
        public static readonly BindableProperty IsRequestedProperty = BindableProperty.Create(nameof (IsRequested), typeof (bool), typeof (AssistItem), (object) false, BindingMode.TwoWay);
        /// <summary>
        /// Identifies the <see cref="P:Syncfusion.Maui.AIAssistView.AssistItem.Suggestion" /> bindable property.
        /// </summary>
        public static readonly BindableProperty SuggestionProperty = BindableProperty.Create(nameof (Suggestion), typeof (AssistItemSuggestion), typeof (AssistItem), (object) null, BindingMode.TwoWay);
        /// <summary>
        /// Identifies the <see cref="P:Syncfusion.Maui.AIAssistView.AssistItem.RequestItem" /> bindable property.
        /// </summary>
        public static readonly BindableProperty RequestItemProperty = BindableProperty.Create(nameof (RequestItem), typeof (object), typeof (AssistItem), (object) null, BindingMode.TwoWay);
        /// <summary>
        /// Identifies the <see cref="P:Syncfusion.Maui.AIAssistView.AssistItem.IsLiked" /> bindable property.
        /// </summary>
        public static readonly BindableProperty IsLikedProperty = BindableProperty.Create(nameof (IsLiked), typeof (bool?), typeof (AssistItem), (object) null, BindingMode.TwoWay);
        /// <summary>
        /// Identifies the <see cref="P:Syncfusion.Maui.AIAssistView.AssistItem.ShowAssistItemFooter" /> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowAssistItemFooterProperty = BindableProperty.Create(nameof (ShowAssistItemFooter), typeof (bool), typeof (AssistItem), (object) true);
        /// <summary>
        /// Identifies the <see cref="P:Syncfusion.Maui.AIAssistView.IAssistItem.Data" /> bindable property.
        /// </summary>
        public static readonly BindableProperty DataProperty = BindableProperty.Create(nameof (Data), typeof (object), typeof (IAssistItem));
        /// <summary>
        /// Identifies the <see cref="P:Syncfusion.Maui.AIAssistView.AssistItem.ErrorMessage" /> bindable property.
        /// </summary>
        public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create(nameof (ErrorMessage), typeof (string), typeof (AssistItem), (object) string.Empty);
        /// <summary>
        /// Identifies the <see cref="P:Syncfusion.Maui.AIAssistView.AssistItem.SuggestionHeaderText" /> bindable property.
        /// </summary>
        public static readonly BindableProperty SuggestionHeaderTextProperty = BindableProperty.Create(nameof (SuggestionHeaderText), typeof (string), typeof (AssistItem), (object) string.Empty);

        /// <summary>
        /// Gets or sets the text in the assist item.
        /// </summary>
        public string Text
        {
            // An unset item reads as an empty string, not null. The property is two-way, so a
            // bound editor writes edited text back into the item.
            get => (string) this.GetValue(AssistItem.TextProperty);
            // BindableObject raises PropertyChanged only when the stored value actually changes.
            // Assigning the same text again sends no notification.
            set => this.SetValue(AssistItem.TextProperty, (object) value);
        }

        /// <summary>
        /// Gets or sets the profile of the assist item creator.
        /// </summary>
        public Profile Profile
        {
            // Defaults to null. An item with no creator profile returns null here, so check it
            // before using its members.
            get => (Profile) this.GetValue(AssistItem.ProfileProperty);
            set => this.SetValue(AssistItem.ProfileProperty, (object) value);
        }

        /// <summary>
        /// Gets or sets the date and time the assist item is shown in the footer.
        /// </summary>
        public DateTime DateTime
        {
            get => (DateTime) this.GetValue(AssistItem.DateTimeProperty);
            set => this.SetValue(AssistItem.DateTimeProperty, (object) value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the assist item is a request from the user or a response from AI Assist.
        /// </summary>
        public bool IsRequested
        {
            // Defaults to false, so an item counts as a response unless it is explicitly marked as
            // the user's request.
            get => (bool) this.GetValue(AssistItem.IsRequestedProperty);
            set => this.SetValue(AssistItem.IsRequestedProperty, (object) value);
        }

        /// <summary>
        /// Gets or sets the suggestion for the assist item. Suggestions can be interactive options that can be shown below the assist item.
        /// </summary>
        public AssistItemSuggestion Suggestion
        {
            // Defaults to null when no suggestion has been set. The property is two-way, like
            // Text.
            get => (AssistItemSuggestion) this.GetValue(AssistItem.SuggestionProperty);
            set => this.SetValue(AssistItem.SuggestionProperty, (object) value);
        }

        /// <summary>
        /// Gets or sets the request item associated with the assist item. This item is typically used to provide context or additional information related to the assist item, such as the original request made by the user.
        /// </summary>
        public object RequestItem
        {
            // Typed as object, so any value can be attached. Readers must cast it back to the type
            // that was stored.
            get => this.GetValue(AssistItem.RequestItemProperty);
            set => this.SetValue(AssistItem.RequestItemProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the assist item has been liked by the user.
        /// </summary>
        public bool? IsLiked
        {
            // Holds three states: null (the default), true and false. Null stays distinct from
            // false, so an item that has received no feedback is never read as an explicit false.
            get => (bool?) this.GetValue(AssistItem.IsLikedProperty);
            set => this.SetValue(AssistItem.IsLikedProperty, (object) value);
        }

        /// <summary>
        /// Gets or sets whether to show the footer for the assist item.
        /// </summary>
        /// Default value: <see langword="true" />.
        /// <remarks>If <see cref="P:Syncfusion.Maui.AIAssistView.AssistItem.ShowAssistItemFooter" />  is <see langword="false" />, <see cref="P:Syncfusion.Maui.AIAssistView.AssistItem.DateTime" />, <see cref="P:Syncfusion.Maui.AIAssistView.SfAIAssistView.CopyText" />, <see cref="P:Syncfusion.Maui.AIAssistView.SfAIAssistView.LikeText" />, <see cref="P:Syncfusion.Maui.AIAssistView.SfAIAssistView.ResubmitText" />and <see  cref="P:Syncfusion.Maui.AIAssistView.SfAIAssistView.DislikeText" /> not shown.</remarks>
        public bool ShowAssistItemFooter
        {
            // Defaults to true. This property, unlike the two-way item fields, is created with the
            // default one-way mode. A binding flows only from source to item and never writes
            // back.
            get => (bool) this.GetValue(AssistItem.ShowAssistItemFooterProperty);
            set => this.SetValue(AssistItem.ShowAssistItemFooterProperty, (object) value);
        }

        /// <summary>
        /// Gets or sets a value that holds the data value.
        /// </summary>
        public object Data
        {
            // No default value is given, so this reads null until set. The property uses the
            // default one-way binding mode.
            get => this.GetValue(AssistItem.DataProperty);
            set => this.SetValue(AssistItem.DataProperty, value);
        }

        /// <summary>
        /// Gets or sets the error message corresponding to the assist item.
        /// </summary>
        public string ErrorMessage
        {
            // Defaults to an empty string, not null. A check for whether an error is present
            // should test for empty, and binding this property does not write back to the source.
            get => (string) this.GetValue(AssistItem.ErrorMessageProperty);
            set => this.SetValue(AssistItem.ErrorMessageProperty, (object) value);
        }

        /// <summary>
        /// Gets or sets the header text for the suggestion.
        /// </summary>
        public string SuggestionHeaderText
        {
            // Also defaults to an empty string. Test for empty rather than null when deciding
            // whether a header has been set.
            get => (string) this.GetValue(AssistItem.SuggestionHeaderTextProperty);
            set => this.SetValue(AssistItem.SuggestionHeaderTextProperty, (object) value);
        }
    }
}
