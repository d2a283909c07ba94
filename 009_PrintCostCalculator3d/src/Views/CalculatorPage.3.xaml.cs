using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

public partial class CalculatorPage : ContentPage
{
    public CalculatorPage(CalculatorPageViewModel viewModel)
    {
        InitializeComponent();
        // The page's bindings resolve against this view model.
        BindingContext = viewModel;
    }

    /// <summary>
    /// Returns null while no context is set; throws if another type is assigned.
    /// </summary>
    public CalculatorPageViewModel? GetViewModel => (CalculatorPageViewModel?)this.BindingContext;
}
