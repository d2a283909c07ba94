/*
 * Binds ten clear buttons to matching commands of the page's view model with typed bindings set in
 * code. No source is given, so each button's Command comes from the page's BindingContext.
 */
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsCalculatorClearPage : ContentPage
{
    public SettingsCalculatorClearPage()
    {
	    // Must run before the bindings, because it creates the named buttons from the markup;
	    // otherwise those fields would still be null.
	    InitializeComponent();

	    // The static lambda is a typed path that reads ClearAllSettingsCommand from the
	    // BindingContext, which must be a SettingsCalculatorClearPageViewModel.
	    ClearAllButton.SetBinding(Button.CommandProperty, static (SettingsCalculatorClearPageViewModel viewModel) => viewModel.ClearAllSettingsCommand);
	    ClearCustomersButton.SetBinding(Button.CommandProperty, static (SettingsCalculatorClearPageViewModel viewModel) => viewModel.ClearCustomersCommand);
	    ClearPrintersButton.SetBinding(Button.CommandProperty, static (SettingsCalculatorClearPageViewModel viewModel) => viewModel.ClearPrintersCommand);
	    ClearMaterialsButton.SetBinding(Button.CommandProperty, static (SettingsCalculatorClearPageViewModel viewModel) => viewModel.ClearMaterialsCommand);
	    ClearWorkstepsButton.SetBinding(Button.CommandProperty, static (SettingsCalculatorClearPageViewModel viewModel) => viewModel.ClearWorkstepsCommand);
	    ClearWorkstepCategoriesButton.SetBinding(Button.CommandProperty, static (SettingsCalculatorClearPageViewModel viewModel) => viewModel.ClearWorkstepCategoriesCommand);
	    ClearCalculationsButton.SetBinding(Button.CommandProperty, static (SettingsCalculatorClearPageViewModel viewModel) => viewModel.ClearCalculationsCommand);
	    ClearCustomAdditionsButton.SetBinding(Button.CommandProperty, static (SettingsCalculatorClearPageViewModel viewModel) => viewModel.ClearCustomAdditionsCommand);
	    ClearManufacturersButton.SetBinding(Button.CommandProperty, static (SettingsCalculatorClearPageViewModel viewModel) => viewModel.ClearManufacturersCommand);
	    // Each added clear button needs its own line that pairs it with its command.
	    ClearMachineHourRatesButton.SetBinding(Button.CommandProperty, static (SettingsCalculatorClearPageViewModel viewModel) => viewModel.ClearMachineHourRatesCommand);
    }
}
