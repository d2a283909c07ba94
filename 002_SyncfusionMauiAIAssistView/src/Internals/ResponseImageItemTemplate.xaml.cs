using System.Net.Http;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Chat;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.AIAssistView.Helpers;

#if WINDOWS
#endif

#if ANDROID || IOS || MACCATALYST || WINDOWS
using Grid = Syncfusion.Maui.ListView.Helpers.SfGrid;
#endif
namespace Syncfusion.Maui.AIAssistView.Internals
{
    /// <summary>
    /// Represents the response image item template.
    /// </summary>
    public partial class ResponseImageItemTemplate: AssistResponseTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResponseImageItemTemplate"/> class.
        /// </summary>
        public ResponseImageItemTemplate()
        {
            InitializeComponent();
        }

        /// <inheritdoc/>
        protected override void SetStyle()
        {
            base.SetStyle();
            reponseMessageBorder.SetBinding(Border.BackgroundProperty, BindingHelper.CreateBinding(nameof(AssistStyle.ResponseItemBackground), (AssistStyle style) => style.ResponseItemBackground, source: AssistView.AssistStyle));
            responseAssistImageView.SetProperties(AssistView);
            responseMessageLabel.SetResponseTextViewStyle(AssistView);
        }
    }
}
