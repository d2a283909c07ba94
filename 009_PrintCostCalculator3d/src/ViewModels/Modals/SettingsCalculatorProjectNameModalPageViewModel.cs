/*
 * Edits the calculator's default project-name settings and shows a preview of the resulting name.
 * LoadSettings copies each observable property from SettingsApp while IsLoading is set. Each
 * generated change handler writes its value back to SettingsApp and saves that one setting, but
 * only when IsLoading is false, so loading never triggers saves. The handlers for the name parts
 * also rebuild PreviewProjectName, including during loading. OnAppearing reloads the values on
 * every appearance after the first, because the constructor already loaded them.
 */
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Views;
using System.Diagnostics.CodeAnalysis;

namespace PrintCostCalculator3d.ViewModels.Modals;
public partial class SettingsCalculatorProjectNameModalPageViewModel : BaseViewModel
{
	#region Properties

	[ObservableProperty]
	public partial string ProjectName { get; set; } = string.Empty;

	[ObservableProperty]
	public partial string PreviewProjectName { get; set; } = string.Empty;

	[ObservableProperty]
	public partial bool AutosetProjectNameToDefault { get; set; } = false;

	[ObservableProperty]
	public partial bool AddIncrementalNumber { get; set; } = true;

	[ObservableProperty]
	public partial int IncrementalNumber { get; set; } = 1;

	[ObservableProperty]
	public partial bool AddTimeStamp { get; set; } = true;
	#endregion

	#region Constructor
	public SettingsCalculatorProjectNameModalPageViewModel(
		IDispatcher dispatcher,
		IServiceProvider provider
		) : base(dispatcher, provider)
	{
		Dispatcher = dispatcher;
		Provider = provider;
		LoadSettings();
	}

	/// <summary>
	/// IsLoading wraps the assignments so the change handlers skip saving values that were just
	/// read, while the preview is still rebuilt by those handlers.
	/// </summary>
	private void LoadSettings()
	{
		base.LoadSettings();
		IsLoading = true;
		ProjectName = SettingsApp.Calculator_DefaultPrintJobName;
		AddIncrementalNumber = SettingsApp.Calculator_AddIncrementalNumber;
		AutosetProjectNameToDefault = SettingsApp.Calculator_AutosetProjectNameToDefault;
		IncrementalNumber = SettingsApp.Calculator_IncrementalNumber;
		AddTimeStamp = SettingsApp.Calculator_AddTimeStamp;
		IsLoading = false;
	}
	#endregion

	#region Commands

	[RelayCommand]
	private Task<bool> GoBack() => Back();

	/// <summary>
	/// Shows the busy state and asks for confirmation, and restores defaults only if the reset
	/// button is chosen. Busy is cleared after the catch, so it is reset even when the dialog or
	/// the reset throws.
	/// </summary>
	[RelayCommand]
	private async Task ClearAllSettings()
	{

		try
		{
			await SetBusyAsync(true, Dispatcher);
			if (await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogResetHeadline, Strings.DialogResetContent, Strings.Reset, Strings.Close))
				SettingsApp.LoadDefaultSettings();
		}
		catch (Exception exc)
		{
			EventManager.Instance.LogError(exc);
		}
		await SetBusyAsync(false, Dispatcher);
	}

	private void UpdatePreviewProjectName()
	{
		try
		{
			// Builds the name, then a space and the number when enabled, then " - " and the local
			// time as month.day.year - hours:minutes on a 12-hour clock when enabled. For example,
			// "Job" with number 3 and the timestamp on gives "Job 3 - " followed by the formatted
			// time.
			PreviewProjectName = $"{ProjectName}" +
				$"{(AddIncrementalNumber ? $" {IncrementalNumber.ToString()}" : " ")}" +
				$"{(AddTimeStamp ? $" - {DateTime.Now.ToString("MM.dd.yyyy - hh\\:mm")}" : "")}";
		}
		catch (Exception exc)
		{
			PreviewProjectName = string.Empty;
			EventManager.Instance.LogError(exc);
		}
	}

	#endregion

	#region Delegates and Events
	public void OnAppearing()
	{
		try
		{
			base.OnAppearing();
			SetBusy(true, Dispatcher);
			// The constructor already loaded the settings, so the reload is skipped on the first
			// appearance.
			if (!IsStartUp)
				LoadSettings();
		}
		catch (Exception exc)
		{
			EventManager.Instance.LogError(exc);
		}
		// Runs outside the try, so IsStartUp is cleared and busy is reset even when loading threw.
		DispatchManager.Instance.Dispatch(() => { IsStartUp = false; SetBusy(false); });
	}

	partial void OnProjectNameChanged(string value)
	{
		if (!IsLoading)
		{
			SettingsApp.Calculator_DefaultPrintJobName = value;
			SettingsApp.SaveSetting(setting => SettingsApp.Calculator_DefaultPrintJobName);
		}
		UpdatePreviewProjectName();
	}

	partial void OnAutosetProjectNameToDefaultChanged(bool value)
	{
		if (!IsLoading)
		{
			SettingsApp.Calculator_AutosetProjectNameToDefault = value;
			SettingsApp.SaveSetting(setting => SettingsApp.Calculator_AutosetProjectNameToDefault);
		}
	}

	partial void OnAddIncrementalNumberChanged(bool value)
	{
		if (!IsLoading)
		{
			SettingsApp.Calculator_AddIncrementalNumber = value;
			SettingsApp.SaveSetting(setting => SettingsApp.Calculator_AddIncrementalNumber);
		}
		UpdatePreviewProjectName();
	}

	partial void OnIncrementalNumberChanged(int value)
	{
		if (!IsLoading)
		{
			SettingsApp.Calculator_IncrementalNumber = value;
			SettingsApp.SaveSetting(setting => SettingsApp.Calculator_IncrementalNumber);
		}
		UpdatePreviewProjectName();
	}

	partial void OnAddTimeStampChanged(bool value)
	{
		if (!IsLoading)
		{
			SettingsApp.Calculator_AddTimeStamp = value;
			SettingsApp.SaveSetting(setting => SettingsApp.Calculator_AddTimeStamp);
		}
		UpdatePreviewProjectName();
	}
	#endregion
}
