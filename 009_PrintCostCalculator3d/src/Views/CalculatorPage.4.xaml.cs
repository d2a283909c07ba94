/*
 * Builds four cost sections of the calculator page in code, for print sheet wear, gloves, resin
 * washing and resin filter. Each builder returns a vertical stack that follows one pattern: an
 * apply switch, a cost label, a button bound to the shared ShowProcedureSettingsCommand, a
 * show-settings switch and a nested settings stack. The settings stack's visibility is bound to
 * the same flag as that switch. All bindings are typed against CalculatorPageViewModel and resolve
 * against whatever BindingContext the returned view inherits once it is placed on the page.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using CommunityToolkit.Maui.Core.Extensions;
using PrintCostCalculator3d.Views;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

public partial class CalculatorPage : ContentPage
{
	#region PrintSheet

	/// <summary>
	/// Returns a fresh control tree on each call, so calling it twice yields two independent
	/// sections bound to the same view model properties.
	/// </summary>
	private View bind_GUI_PrintSheet()
	{
		Switch applySwitch = new();
		// Switch.IsToggled binds two-way by default, so toggling this switch writes
		// ApplyPrintSheetWearCosts back to the view model.
		applySwitch.SetBinding(Switch.IsToggledProperty, static (CalculatorPageViewModel vm) => vm.ApplyPrintSheetWearCosts);
		Label costsLabel = new();
		// Label.Text binds one-way, so this label only displays the computed per-job wear cost and
		// never writes to it.
		costsLabel.SetBinding(Label.TextProperty, static (CalculatorPageViewModel vm) => vm.PrintSheetWearCostsPerPrintJob);

		// Drucktönnchen
		Button procedureSettingsButton = new();
		// The button gets only a command and no Text here, and all four sections bind the same
		// command, so pressing it does the same thing regardless of which section it sits in.
		procedureSettingsButton.SetBinding(Button.CommandProperty, static (CalculatorPageViewModel vm) => vm.ShowProcedureSettingsCommand);
		Switch showSettingsSwitch = new();
		// This switch and the settings stack below read the same flag. Toggling the switch writes
		// ShowPrintSheetSettings, and the stack's IsVisible follows that property.
		showSettingsSwitch.SetBinding(Switch.IsToggledProperty, static (CalculatorPageViewModel vm) => vm.ShowPrintSheetSettings);
		VerticalStackLayout settingsLayout = new();
		// IsVisible binds one-way, so the stack only reacts to the flag. When it is false, its
		// three children are hidden along with it.
		settingsLayout.SetBinding(VisualElement.IsVisibleProperty, static (CalculatorPageViewModel vm) => vm.ShowPrintSheetSettings);
		Switch applySettingsSwitch = new();
		// This switch is bound to the same property as the first one, so either switch changes
		// whether wear costs apply.
		applySettingsSwitch.SetBinding(Switch.IsToggledProperty, static (CalculatorPageViewModel vm) => vm.ApplyPrintSheetWearCosts);
		Entry replacementCostsEntry = new() { Keyboard = Keyboard.Numeric };
		// Keyboard.Numeric only selects the on-screen keyboard. The entry text is still a string
		// that the two-way binding pushes into the view model property.
		replacementCostsEntry.SetBinding(Entry.TextProperty, static (CalculatorPageViewModel vm) => vm.PrintSheetReplacementCosts, mode: BindingMode.TwoWay);
		Entry wearFactorEntry = new() { Keyboard = Keyboard.Numeric };
		wearFactorEntry.SetBinding(Entry.TextProperty, static (CalculatorPageViewModel vm) => vm.PrintSheetWearFactorPerPrintJob, mode: BindingMode.TwoWay);

		// Children are added in display order: the apply switch first, then replacement costs,
		// then the wear factor.
		settingsLayout.Children.Add(applySettingsSwitch);
		settingsLayout.Children.Add(replacementCostsEntry);
		settingsLayout.Children.Add(wearFactorEntry);
		// The outer stack lists its five children top to bottom, with the collapsible settings
		// stack placed last.
		return new VerticalStackLayout
		{
			Children = { applySwitch, costsLabel, procedureSettingsButton, showSettingsSwitch, settingsLayout }
		};
	}

	#endregion PrintSheet

	#region Gloves

	/// <summary>
	/// Follows the print sheet layout but holds three entries: gloves per package, package price
	/// and gloves used per job.
	/// </summary>
	private View bind_GUI_Gloves()
	{
		Switch applySwitch = new();
		applySwitch.SetBinding(Switch.IsToggledProperty, static (CalculatorPageViewModel vm) => vm.ApplyResinGlovesCosts);
		Label costsLabel = new();
		costsLabel.SetBinding(Label.TextProperty, static (CalculatorPageViewModel vm) => vm.GloveCostsPerPrintJob);

		// Gloves
		Button procedureSettingsButton = new();
		procedureSettingsButton.SetBinding(Button.CommandProperty, static (CalculatorPageViewModel vm) => vm.ShowProcedureSettingsCommand);
		Switch showSettingsSwitch = new();
		showSettingsSwitch.SetBinding(Switch.IsToggledProperty, static (CalculatorPageViewModel vm) => vm.ShowGlovesSettings);
		VerticalStackLayout settingsLayout = new();
		// When ShowGlovesSettings is false, the switch and all three glove entries are hidden
		// together.
		settingsLayout.SetBinding(VisualElement.IsVisibleProperty, static (CalculatorPageViewModel vm) => vm.ShowGlovesSettings);
		Switch applySettingsSwitch = new();
		applySettingsSwitch.SetBinding(Switch.IsToggledProperty, static (CalculatorPageViewModel vm) => vm.ApplyResinGlovesCosts);
		// Like the other entries, this sets only the keyboard type. What happens to non-numeric
		// text depends on how the binding converts it to the property's type.
		Entry glovesInPackageEntry = new() { Keyboard = Keyboard.Numeric };
		glovesInPackageEntry.SetBinding(Entry.TextProperty, static (CalculatorPageViewModel vm) => vm.GlovesInPackage, mode: BindingMode.TwoWay);
		Entry packagePriceEntry = new() { Keyboard = Keyboard.Numeric };
		packagePriceEntry.SetBinding(Entry.TextProperty, static (CalculatorPageViewModel vm) => vm.GlovesPackagePrice, mode: BindingMode.TwoWay);
		Entry glovesPerPrintJobEntry = new() { Keyboard = Keyboard.Numeric };
		glovesPerPrintJobEntry.SetBinding(Entry.TextProperty, static (CalculatorPageViewModel vm) => vm.GlovesPerPrintJob, mode: BindingMode.TwoWay);

		settingsLayout.Children.Add(applySettingsSwitch);
		settingsLayout.Children.Add(glovesInPackageEntry);
		settingsLayout.Children.Add(packagePriceEntry);
		settingsLayout.Children.Add(glovesPerPrintJobEntry);
		return new VerticalStackLayout
		{
			Children = { applySwitch, costsLabel, procedureSettingsButton, showSettingsSwitch, settingsLayout }
		};
	}

	#endregion Gloves

	#region ResinWashing

	/// <summary>
	/// Builds the washing section with entries for isopropanol container content, container price
	/// and the amount used per job. The show flag is ShowIsopropanolSettings.
	/// </summary>
	private View bind_GUI_ResinWashing()
	{
		Switch applySwitch = new();
		applySwitch.SetBinding(Switch.IsToggledProperty, static (CalculatorPageViewModel vm) => vm.ApplyResinWashingCosts);
		Label costsLabel = new();
		costsLabel.SetBinding(Label.TextProperty, static (CalculatorPageViewModel vm) => vm.WashingCostsPerPrintJob);

		// Alkohol
		Button procedureSettingsButton = new();
		procedureSettingsButton.SetBinding(Button.CommandProperty, static (CalculatorPageViewModel vm) => vm.ShowProcedureSettingsCommand);
		Switch showSettingsSwitch = new();
		showSettingsSwitch.SetBinding(Switch.IsToggledProperty, static (CalculatorPageViewModel vm) => vm.ShowIsopropanolSettings);
		VerticalStackLayout settingsLayout = new();
		settingsLayout.SetBinding(VisualElement.IsVisibleProperty, static (CalculatorPageViewModel vm) => vm.ShowIsopropanolSettings);
		Switch applySettingsSwitch = new();
		applySettingsSwitch.SetBinding(Switch.IsToggledProperty, static (CalculatorPageViewModel vm) => vm.ApplyResinWashingCosts);
		Entry containerContentEntry = new() { Keyboard = Keyboard.Numeric };
		containerContentEntry.SetBinding(Entry.TextProperty, static (CalculatorPageViewModel vm) => vm.IsopropanolContainerContent, mode: BindingMode.TwoWay);
		Entry containerPriceEntry = new() { Keyboard = Keyboard.Numeric };
		containerPriceEntry.SetBinding(Entry.TextProperty, static (CalculatorPageViewModel vm) => vm.IsopropanolContainerPrice, mode: BindingMode.TwoWay);
		Entry perPrintJobEntry = new() { Keyboard = Keyboard.Numeric };
		perPrintJobEntry.SetBinding(Entry.TextProperty, static (CalculatorPageViewModel vm) => vm.IsopropanolPerPrintJob, mode: BindingMode.TwoWay);

		settingsLayout.Children.Add(applySettingsSwitch);
		settingsLayout.Children.Add(containerContentEntry);
		settingsLayout.Children.Add(containerPriceEntry);
		settingsLayout.Children.Add(perPrintJobEntry);
		return new VerticalStackLayout
		{
			Children = { applySwitch, costsLabel, procedureSettingsButton, showSettingsSwitch, settingsLayout }
		};
	}

	#endregion ResinWashingCosts

	#region ResinFilter

	/// <summary>
	/// The filter section has the same outer five children, but its settings stack holds only a
	/// duplicate apply switch and no entries.
	/// </summary>
	private View bind_GUI_ResinFilter()
	{
		Switch applySwitch = new();
		applySwitch.SetBinding(Switch.IsToggledProperty, static (CalculatorPageViewModel vm) => vm.ApplyResinFilterCosts);
		Label costsLabel = new();
		costsLabel.SetBinding(Label.TextProperty, static (CalculatorPageViewModel vm) => vm.FilterCostsPerPrintJob);

		// ResinFilter
		Button procedureSettingsButton = new();
		procedureSettingsButton.SetBinding(Button.CommandProperty, static (CalculatorPageViewModel vm) => vm.ShowProcedureSettingsCommand);
		Switch showSettingsSwitch = new();
		showSettingsSwitch.SetBinding(Switch.IsToggledProperty, static (CalculatorPageViewModel vm) => vm.ShowFilterSettings);
		VerticalStackLayout settingsLayout = new();
		settingsLayout.SetBinding(VisualElement.IsVisibleProperty, static (CalculatorPageViewModel vm) => vm.ShowFilterSettings);
		Switch applySettingsSwitch = new();
		applySettingsSwitch.SetBinding(Switch.IsToggledProperty, static (CalculatorPageViewModel vm) => vm.ApplyResinFilterCosts);

		// Showing the filter settings therefore reveals a single switch bound to
		// ApplyResinFilterCosts, the same property as the top switch.
		settingsLayout.Children.Add(applySettingsSwitch);
		return new VerticalStackLayout
		{
			Children = { applySwitch, costsLabel, procedureSettingsButton, showSettingsSwitch, settingsLayout }
		};
	}

	#endregion ResinFilter
}
