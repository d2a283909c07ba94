/*
 * Exposes this partial page's binding context as its calculator view model.
 */
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

public partial class CalculatorPage : ContentPage
{
    /// <summary>
    /// Null when no context is set; any other type throws InvalidCastException.
    /// </summary>
    public CalculatorPageViewModel? GetViewModel => (CalculatorPageViewModel?)this.BindingContext;
}
