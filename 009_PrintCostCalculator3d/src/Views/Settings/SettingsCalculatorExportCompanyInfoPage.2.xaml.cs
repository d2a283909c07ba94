/*
 * Code-behind for a settings content page whose XAML layout is compiled at build time.
 */
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SettingsCalculatorExportCompanyInfoPage : ContentPage
{
    #region Constructor

    public SettingsCalculatorExportCompanyInfoPage()
    {
        // Builds the controls declared in XAML; named elements are null until this runs.
        InitializeComponent();
    }

    #endregion
}
