/*
 * Avatar view that sets a screen-reader description of "Avatar" and makes its stroke and
 * background transparent.
 */
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Chat
{
    public class AvatarView : SfAvatarView
    {
        public AvatarView()
        {
            SemanticProperties.SetDescription(this, "Avatar");
            Stroke = Colors.Transparent;
            Background = Colors.Transparent;
        }
    }
}
