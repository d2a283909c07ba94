/*
 * Plain content view with no layout or bindings of its own.
 */
namespace Syncfusion.Maui.Chat;

public class IncomingMessageContentView : ContentView
{
    public IncomingMessageContentView()
    {
    }
}
