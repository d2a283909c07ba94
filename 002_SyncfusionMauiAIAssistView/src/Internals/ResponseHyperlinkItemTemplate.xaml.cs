/*
 * Builds the view for an assist response that carries a hyperlink, and ties its border, message
 * text, link text and description panel to the owning view's AssistStyle. SetStyle sets up the
 * style bindings, and OnBindingContextChanged gives the description frame to the link label each
 * time a new item is bound.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.AIAssistView.Internals
{
    /// <summary>
    /// Represents a template for hyperlink response items.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResponseHyperlinkItemTemplate : AssistResponseTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResponseHyperlinkItemTemplate"/> class.
        /// </summary>
        public ResponseHyperlinkItemTemplate()
        {
            // Creates the named elements from the compiled XAML, which SetStyle and
            // OnBindingContextChanged then use.
            this.InitializeComponent();
        }

        /// <inheritdoc/>
        protected override void SetStyle()
        {
            base.SetStyle();
            // The owning view's AssistStyle is the binding source, so later changes to
            // ResponseItemBackground update the border without calling SetStyle again.
            this.reponseMessageBorder.SetBinding(Border.BackgroundProperty, BindingHelper.CreateBinding<AssistStyle, Brush>(nameof(AssistStyle.ResponseItemBackground), (style) => style.ResponseItemBackground, source: this.AssistView.AssistStyle));
            this.responseMessageLabel.SetResponseTextViewStyle(this.AssistView);
            this.hyperlinkurl.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<AssistStyle, Color>(nameof(AssistStyle.ResponseHyperlinkColor), (style) => style.ResponseHyperlinkColor, source: this.AssistView.AssistStyle));
            this.hyperlinkDetailsFrame.SetBinding(Border.BackgroundProperty, BindingHelper.CreateBinding<AssistStyle, Brush>(nameof(AssistStyle.AssistViewHyperlinkDescriptionBackground), (style) => style.AssistViewHyperlinkDescriptionBackground, source: this.AssistView.AssistStyle));
            hyperlinkDetailsFrame.SetHyperlinkContentStyle(AssistView);
        }
        /// <inheritdoc/>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Runs after the base handler, so the new binding context is in place before the link
            // label receives the details frame.
            this.hyperlinkurl.GetDetailsFrame(hyperlinkDetailsFrame);
        }
    }
}
