// Stand-in for the control vendor's SfCircularChart (Syncfusion.Maui.Charts). The app only keeps a reference to one
// (a field handed to its PDF export), so the stand-in is a plain view with no members of its own.
namespace Syncfusion.Maui.Charts;

public class SfCircularChart : View
{
}
