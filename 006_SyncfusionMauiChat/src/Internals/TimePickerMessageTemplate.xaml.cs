/*
 * Code-behind for a time-picker message template: after the inherited styling, it shows the
 * message border, shapes and colours the text bubble as incoming, then styles the text and picker
 * views.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Chat.Internals
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TimePickerMessageTemplate : BaseMessageTemplate
	{
		public TimePickerMessageTemplate()
		{
			InitializeComponent();
		}

		protected override void SetStyle()
		{
			base.SetStyle();
			actualMessageBorder.IsVisible = true;
			textMessageBorder.StrokeShape = new RoundRectangle { CornerRadius = SfChatHelpers.GetBorderShape(Chat, "Incoming", 8) };
			// The binding to the chat style's incoming background is skipped when the helper,
			// keyed by this type's full name, reports that resources supply the background
			// instead.
			if (!SfChatHelpers.ShouldApplyBackgroundFromResources(GetType().ToString()))
			{
				this.textMessageContainer.SetBinding(Grid.BackgroundProperty, Core.Internals.BindingHelper.CreateBinding(nameof(ChatStyle.IncomingMessageBackground), (ChatStyle style) => style.IncomingMessageBackground, source: this.Chat.ChatStyle));
			}
			IncomingMessageTextView.SetStyle(Chat);
			IncomingTimePickerView.SetStyle(Chat);
		}
	}
}
