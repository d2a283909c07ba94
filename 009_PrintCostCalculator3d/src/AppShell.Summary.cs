using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d;

/// <summary>
/// An shell object which let we define the routes of all Routing pots across the apìp. More or less in the style of the shell approach, but adjusted for the needs of this app
/// </summary>
public partial class AppShell : Shell {
}
