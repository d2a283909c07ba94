using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class LicenseDetailsModalPage : ContentPage
{
}
