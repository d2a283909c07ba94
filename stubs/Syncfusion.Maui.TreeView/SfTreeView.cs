// Stand-in for the control vendor's SfTreeView (Syncfusion.Maui.TreeView). The app names the type only (as the
// ancestor type of a relative binding in an item template), so the stand-in is a plain view with no members.
namespace Syncfusion.Maui.TreeView;

public class SfTreeView : View
{
}
