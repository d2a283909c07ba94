/*
 * Incoming card row that uses CardMessageView's layout and bindings unchanged.
 */
namespace Syncfusion.Maui.Chat;

internal class IncomingMessageCardView : CardMessageView
{
    public IncomingMessageCardView()
    {
    }
}
