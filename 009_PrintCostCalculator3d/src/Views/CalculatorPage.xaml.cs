/*
 * Page code-behind that only builds the XAML-defined UI and sets no binding context.
 */
using PrintCostCalculator3d.Views;
namespace PrintCostCalculator3d.Views;

public partial class CalculatorPage : ContentPage
{
    #region Constructor
    public CalculatorPage()
    {
        InitializeComponent();
    }
    #endregion
}
