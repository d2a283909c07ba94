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
    /// Represents the response item template.
    /// </summary>
    public partial class ResponseItemTemplate: AssistResponseTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResponseItemTemplate"/> class.
        /// </summary>
        public ResponseItemTemplate()
        {
            InitializeComponent();
        }

        /// <inheritdoc/>
        protected override void SetStyle()
        {
            base.SetStyle();
            reponseMessageBorder.Padding = new Thickness(8, 4, 8, 8);
            reponseMessageBorder.SetBinding(Border.BackgroundProperty, BindingHelper.CreateBinding(nameof(AssistStyle.ResponseItemBackground), (AssistStyle style) => style.ResponseItemBackground, source: AssistView.AssistStyle));
            responseMessageLabel.SetResponseTextViewStyle(AssistView);
        }
    }
}
