/*
 * Code-behind for the outgoing date-time input message template; its style step runs the inherited
 * outgoing styling first, then hands the owning chat to the date-time input view.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Chat.Internals
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OutgoingDateTimeInputMessageTemplate : OutgoingMessageTemplate
	{
		public OutgoingDateTimeInputMessageTemplate()
		{
			InitializeComponent();
		}

		protected override void SetStyle()
		{
			base.SetStyle();
			OutgoingDateTimeInputView.SetStyle(Chat);
		}
	}
}
