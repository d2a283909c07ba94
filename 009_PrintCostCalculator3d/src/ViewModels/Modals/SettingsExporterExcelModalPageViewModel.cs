/*
 * Edits calculator and general behaviour flags held in SettingsApp and opens the project-name and
 * print-file settings pages. LoadSettings copies the four flags from SettingsApp into observable
 * properties with IsLoading set. Each generated change handler writes its value back and saves
 * that single setting, but only while IsLoading is false. OnAppearing reloads the flags on every
 * appearance after the first, because the constructor already loaded them.
 */
using PrintCostCalculator3d.Views.Modals;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Views;
using System.Diagnostics.CodeAnalysis;

namespace PrintCostCalculator3d.ViewModels.Modals;
public partial class SettingsExporterExcelModalPageViewModel : BaseViewModel
{
	#region Properties

	[ObservableProperty]
	public partial bool RefreshOnPageAppearing { get; set; } = true;

	[ObservableProperty]
	public partial bool SaveLastState { get; set; } = true;

	[ObservableProperty]
	public partial bool UseAutoCompleteControls { get; set; } = true;

	[ObservableProperty]
	public partial bool UseVolumeForCalculation { get; set; } = true;

	#endregion

	#region Constructor
	public SettingsExporterExcelModalPageViewModel(
		IDispatcher dispatcher,
		IServiceProvider provider
		) : base(dispatcher, provider)
	{
		Dispatcher = dispatcher;
		Provider = provider;
		LoadSettings();
	}

	private void LoadSettings()
	{
		base.LoadSettings();
		// Set before the assignments so the change handlers below do not save values that were
		// just read.
		IsLoading = true;
		RefreshOnPageAppearing = SettingsApp.General_RefreshOnPageAppearing;
		SaveLastState = SettingsApp.Calculator_AutomaticallySaveLastState;
		UseAutoCompleteControls = SettingsApp.Calculator_UseAutoCompleteControls;
		UseVolumeForCalculation = SettingsApp.General_UseVolumeInsteadOfWeight;
		base.LoadSettings();
	}
	#endregion

	#region Commands

	[RelayCommand]
	private Task<bool> GoBack() => Back();

	/// <summary>
	/// Navigates by using the page type's name as the route.
	/// </summary>
	[RelayCommand]
	private Task<bool> OpenProjectNamePage() => ShellNavigator.Instance.GoToAsync(nameof(SettingsCalculatorProjectNameModalPage));

	[RelayCommand]
	private Task<bool> OpenCalculatorPrintFilePage() => ShellNavigator.Instance.GoToAsync(nameof(SettingsCalculatorPrintFileModalPage));

	#endregion

	#region Delegates and Events
	public void OnAppearing()
	{
		try
		{
			base.OnAppearing();
			SetBusy(true, Dispatcher);
			// The first appearance skips the reload because the constructor already ran
			// LoadSettings.
			if (!IsStartUp)
				LoadSettings();
		}
		catch (Exception exc)
		{
			EventManager.Instance.LogError(exc);
		}
		// Placed after the catch so IsStartUp is cleared and busy is reset even when loading
		// threw.
		DispatchManager.Instance.Dispatch(() => { IsStartUp = false; SetBusy(false); });
	}

	partial void OnRefreshOnPageAppearingChanged(bool value)
	{
		if (!IsLoading)
		{
			SettingsApp.General_RefreshOnPageAppearing = value;
			SettingsApp.SaveSetting(setting => SettingsApp.General_RefreshOnPageAppearing);
		}
	}

	partial void OnSaveLastStateChanged(bool value)
	{
		if (!IsLoading)
		{
			SettingsApp.Calculator_AutomaticallySaveLastState = value;
			SettingsApp.SaveSetting(setting => SettingsApp.Calculator_AutomaticallySaveLastState);
		}
	}

	partial void OnUseAutoCompleteControlsChanged(bool value)
	{
		if (!IsLoading)
		{
			SettingsApp.Calculator_UseAutoCompleteControls = value;
			SettingsApp.SaveSetting(setting => SettingsApp.Calculator_UseAutoCompleteControls);
		}
	}

	/// <summary>
	/// UseVolumeForCalculation is stored as the general UseVolumeInsteadOfWeight setting, not as a
	/// calculator setting.
	/// </summary>
	partial void OnUseVolumeForCalculationChanged(bool value)
	{
		if (!IsLoading)
		{
			SettingsApp.General_UseVolumeInsteadOfWeight = value;
			SettingsApp.SaveSetting(setting => SettingsApp.General_UseVolumeInsteadOfWeight);
		}
	}
	#endregion
}
