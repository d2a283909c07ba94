/*
 * Empty constructor; avatar styling is applied through SetStyle.
 */
namespace Syncfusion.Maui.Chat;

public partial class IncomingMessageAvatarView : ContentView
{
    public IncomingMessageAvatarView()
    {
    }
}
