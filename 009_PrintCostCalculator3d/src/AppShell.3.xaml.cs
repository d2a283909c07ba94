using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.Views;

namespace PrintCostCalculator3d;

public partial class AppShell : Shell
{
}
