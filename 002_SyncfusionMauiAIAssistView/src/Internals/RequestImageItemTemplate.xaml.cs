using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.AIAssistView.Helpers;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.AIAssistView.Internals
{
    /// <summary>
    /// Represents a request image item template in the AI assist view.
    /// </summary>
    public partial class RequestImageItemTemplate : AssistRequestTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestImageItemTemplate"/> class.
        /// </summary>
        public RequestImageItemTemplate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the request item style customization properties in the AI assist view.
        /// </summary>
        protected override void SetStyle()
        {
            base.SetStyle();
            this.requestContentView.IsVisible = true;
            // Bound rather than assigned, so the bubble background follows later changes to
            // RequestItemBackground on the shared style. The path string must stay in step with
            // the getter lambda.
            this.requestMessageBorder.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding<AssistStyle, Brush>("RequestItemBackground", style => style.RequestItemBackground, source: AssistView.AssistStyle));
            this.requestAssistImageView.SetProperties(this.AssistView);
            // The caption gets the same request text styling as the text-only template.
            this.requestMessageLabel.SetRequestTextViewStyle(this.AssistView);
        }
    }
}
