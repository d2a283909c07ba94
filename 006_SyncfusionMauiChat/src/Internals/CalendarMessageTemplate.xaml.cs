using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Chat.Internals
{
    /// <summary>
    /// Represents the calendar message view.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    
    public partial class CalendarMessageTemplate : BaseMessageTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarMessageTemplate"/> class.
        /// </summary>
        public CalendarMessageTemplate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set the default style for common properties.
        /// </summary>
        protected override void SetStyle()
        {
            if (this.Chat == null)
            {
                return;
            }

            // The base style runs first so the settings below take precedence over it.
            base.SetStyle();

            this.actualMessageBorder.IsVisible = true;
            // The corner shape is taken from the chat's incoming style.
            this.textMessageBorder.StrokeShape = new RoundRectangle()
            {
                CornerRadius = SfChatHelpers.GetBorderShape(this.Chat, "Incoming", 8),
            };

            // Skip setting the Background if the existing value is set from resources; otherwise, apply the value from chat style. 
            if (!SfChatHelpers.ShouldApplyBackgroundFromResources(this.GetType().ToString()))
            {
                // Binding to the ChatStyle instance lets later changes to
                // IncomingMessageBackground repaint the bubble; a replaced ChatStyle object needs
                // SetStyle to run again.
                this.textMessageBorder.SetBinding(Border.BackgroundProperty, BindingHelper.CreateBinding<ChatStyle, Brush>(nameof(this.Chat.ChatStyle.IncomingMessageBackground), (style) => style.IncomingMessageBackground, source: this.Chat.ChatStyle));
            }

            // Declared in XAML, so it exists once InitializeComponent has run.
            this.IncomingMessageTextView!.SetStyle(Chat);

            this.calendarMessageView?.SetStyle(Chat);
        }
    }
}
