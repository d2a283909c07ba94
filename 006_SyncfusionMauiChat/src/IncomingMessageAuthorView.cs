/*
 * Empty constructor; the author label's styling comes from SetStyle.
 */
namespace Syncfusion.Maui.Chat;

public partial class IncomingMessageAuthorView : ContentView
{
    public IncomingMessageAuthorView()
    {
    }
}
