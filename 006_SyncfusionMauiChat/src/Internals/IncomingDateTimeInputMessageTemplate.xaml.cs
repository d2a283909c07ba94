using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Chat.Helpers;

namespace Syncfusion.Maui.Chat.Internals
{
    /// <summary>
    /// A custom view for incoming DateTimeInput message.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncomingDateTimeInputMessageTemplate : BaseMessageTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingDateTimeInputMessageTemplate"/> class. 
        /// </summary>
        public IncomingDateTimeInputMessageTemplate()
        {
            InitializeComponent();
        }

        /// <inheritdoc/>
        protected override void SetStyle()
        {
            // Base styling runs first. The input view then styles itself from the same chat
            // control, and no border or background is set here.
            base.SetStyle();

            this.IncomingDateTimeInputView.SetStyle(this.Chat);
        }
    }
}
