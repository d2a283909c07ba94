using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.AIAssistView.Helpers;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.AIAssistView.Internals
{
    /// <summary>
    /// Represents a request item template in the AI assist view.
    /// </summary>
    public partial class RequestItemTemplate : AssistRequestTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestItemTemplate"/> class.
        /// </summary>
        public RequestItemTemplate()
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
            // Thickness runs left, top, right, bottom, so the top inset is 4 and the other sides
            // are 8. The image template pads its inner grid in markup instead.
            this.requestMessageBorder.Padding = new Thickness(8, 4, 8, 8);
            // Background takes precedence over the Transparent BackgroundColor set in markup, so
            // this binding sets the visible bubble colour.
            this.requestMessageBorder.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding<AssistStyle, Brush>("RequestItemBackground", style => style.RequestItemBackground, source: AssistView.AssistStyle));
            this.requestMessageLabel.SetRequestTextViewStyle(this.AssistView);
        }
    }
}
