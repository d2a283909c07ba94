using Syncfusion.Maui.Core;
namespace Syncfusion.Maui.Chat;

public class ChatImageView : ContentView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ChatImageView"/> class.
    /// </summary>
    public ChatImageView()
    {
    }
}
