using Microsoft.Maui.Controls;
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsSynchronizationLexOfficePage : ContentPage
{
}
