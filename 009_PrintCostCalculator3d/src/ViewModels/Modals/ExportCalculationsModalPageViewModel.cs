/*
 * Backs a modal page that exports a chosen set of 3D print cost calculations as a PDF or Excel
 * report. The page's export options and company details are read from the static
 * Models.Settings.SettingsApp in LoadSettings, and each later edit is written back and saved by a
 * generated property-changed handler. IsLoading keeps that write-back from running while
 * LoadSettings fills the properties. The calculations arrive through ApplyQueryAttributes, can be
 * trimmed with DeleteSelection, and are handed by Save to the Syncfusion PDF or Excel handler
 * along with a settings object built from the current toggles.
 */
using TelmeNia.Maui;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Dispatching;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class ExportCalculationsModalPageViewModel : AppViewModel, IQueryAttributable
{
	#region Properties
	/// <summary>
	/// Save can only run while this holds at least one calculation. The generated setter
	/// re-evaluates that only when the whole collection is replaced, not when items are added or
	/// removed, so code that changes the list assigns a new collection.
	/// </summary>
	[ObservableProperty]
	[NotifyCanExecuteChangedFor(nameof(SaveCommand))]
	ObservableCollection<TelmeNia.Print3d.SQLite.Calculation3dEnhanced> selectedCalculations = [];

	/// <summary>
	/// One declaration with two fields, so the toolkit generates two separate properties,
	/// HasChanges and IsEdit.
	/// </summary>
	[ObservableProperty]
	bool hasChanges = false, isEdit = false;

	[ObservableProperty]
	bool askOnLeaving = true;

	[ObservableProperty]
	string companyName = string.Empty;

	[ObservableProperty]
	string companyAddress = string.Empty;

	[ObservableProperty]
	string companyCity = string.Empty;

	[ObservableProperty]
	string companyZip = string.Empty;

	[ObservableProperty]
	string companyPhone = string.Empty;

	[ObservableProperty]
	string companyFax = string.Empty;

	[ObservableProperty]
	string companyMail = string.Empty;

	[ObservableProperty]
	string companyVat = string.Empty;

	[ObservableProperty]
	string companyWebsite = string.Empty;

	[ObservableProperty]
	bool addCompanyInfo = true;

	[ObservableProperty]
	bool addPhoneNumber = true;

	[ObservableProperty]
	bool addFaxNumber = true;

	[ObservableProperty]
	bool addVatId = true;

	[ObservableProperty]
	bool addEmail = true;

	/// <summary>
	/// Default width of 250 that LoadSettings replaces with the stored value; Save passes it to the
	/// PDF export as LogoWidth.
	/// </summary>
	[ObservableProperty]
	int companyLogoWidth = 250;

	[ObservableProperty]
	bool addWebsite = true;

	[ObservableProperty]
	bool addLogo = true;

	[ObservableProperty]
	bool addDetailedCostBreakdown = true;

	[ObservableProperty]
	bool addExtendedCalcReportPage = true;

	[ObservableProperty]
	bool addFileList = true;

	[ObservableProperty]
	bool addAttribution = true;

	[ObservableProperty]
	bool showMarginOnCustomerExports = true;

	/// <summary>
	/// A new random id is created for each view model instance.
	/// </summary>
	[ObservableProperty]
	Guid id = Guid.NewGuid();

	[ObservableProperty]
	[NotifyCanExecuteChangedFor(nameof(SaveCommand))]
	string name = string.Empty;

	[ObservableProperty]
	bool addDate = true;

	[ObservableProperty]
	bool addDiagram = true;

	[ObservableProperty]
	bool addCustomer = true;

	/// <summary>
	/// Kept equal to AddDate by OnAddDateChanged, including while settings are loading.
	/// </summary>
	[ObservableProperty]
	bool showDatePicker = true;

	/// <summary>
	/// Passed to the PDF export as the report date; this class never reloads it from settings, so
	/// each instance starts at the time it was created.
	/// </summary>
	[ObservableProperty]
	[NotifyCanExecuteChangedFor(nameof(SaveCommand))]
	DateTime date = DateTime.Now;

	[ObservableProperty]
	[NotifyCanExecuteChangedFor(nameof(SaveCommand))]
	TelmeNia.Print3d.SQLite.Customer3d selectedCustomer;

	[ObservableProperty]
	ObservableCollection<TelmeNia.Print3d.Core.Utilities.Calculation3dChartItem> costs = [];

	/// <summary>
	/// Non-generic list of the items marked for removal; DeleteSelection copies it, keeps only
	/// entries that are Calculation3dEnhanced, and then clears it.
	/// </summary>
	[ObservableProperty]
	IList selectedCalculationList = new ArrayList();
	#endregion
	public Syncfusion.Maui.Charts.SfCircularChart Chart;

	#region Constructor
	public ExportCalculationsModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        // Runs once here. OnAppearing loads again only after the first appearance, when IsStartUp
        // has been cleared.
        LoadSettings();
    }
	#endregion

	#region Methods

	private void LoadSettings()
    {
		// IsLoading is set before any property is assigned because every assignment below can run
		// a partial On...Changed handler. Those handlers skip persisting while IsLoading is true,
		// so loading does not save each value straight back.
		base.LoadSettings();
		IsLoading = true;
		AddDate = Models.Settings.SettingsApp.Calculator_Export_AddDate;
		AddDetailedCostBreakdown = Models.Settings.SettingsApp.Calculator_Export_AddDetailedCostBreakdown;
		AddFileList = Models.Settings.SettingsApp.Calculator_Export_AddFileList;
		AddDiagram = Models.Settings.SettingsApp.Calculator_Export_AddDiagram;
		AddCustomer = Models.Settings.SettingsApp.Calculator_Export_AddCustomer;
		AddAttribution = Models.Settings.SettingsApp.Calculator_Export_AddAttribution;
		ShowMarginOnCustomerExports = Models.Settings.SettingsApp.Calculator_Export_ShowMarginOnCustomerExports;
		AddExtendedCalcReportPage = Models.Settings.SettingsApp.Calculator_Export_AddExtendedCalcReportPage;
		// Company Settings
		AddCompanyInfo = Models.Settings.SettingsApp.Calculator_Export_AddCompanyInfo;
		AddPhoneNumber = Models.Settings.SettingsApp.Calculator_Export_CompanyAddPhoneNumber;
		AddFaxNumber = Models.Settings.SettingsApp.Calculator_Export_CompanyAddFaxNumber;
		AddEmail = Models.Settings.SettingsApp.Calculator_Export_CompanyAddEmail;
		AddVatId = Models.Settings.SettingsApp.Calculator_Export_CompanyAddVatId;
		AddWebsite = Models.Settings.SettingsApp.Calculator_Export_CompanyAddWebsite;
		AddLogo = Models.Settings.SettingsApp.Calculator_Export_CompanyAddLogo;
		CompanyName = Models.Settings.SettingsApp.Calculator_Export_CompanyName;
		CompanyAddress = Models.Settings.SettingsApp.Calculator_Export_CompanyAddress;
		CompanyCity = Models.Settings.SettingsApp.Calculator_Export_CompanyCity;
		CompanyZip = Models.Settings.SettingsApp.Calculator_Export_CompanyZipCode;
		CompanyPhone = Models.Settings.SettingsApp.Calculator_Export_CompanyPhone;
		CompanyFax = Models.Settings.SettingsApp.Calculator_Export_CompanyFax;
		CompanyMail = Models.Settings.SettingsApp.Calculator_Export_CompanyMail;
		CompanyVat = Models.Settings.SettingsApp.Calculator_Export_CompanyVAT;
		CompanyWebsite = Models.Settings.SettingsApp.Calculator_Export_CompanyWebsite;
		CompanyLogoWidth = Models.Settings.SettingsApp.Calculator_Export_CompanyLogoWidth;
		// Cleared only after the last assignment. From here on, edits made in the page are
		// persisted.
		IsLoading = false;
	}

	#region Commands

	/// <summary>
	/// Delegates to the base class's Back navigation.
	/// </summary>
	[RelayCommand]
	Task GoBack() => Back();

    /// <summary>
    /// Only checks that the collection exists and is not empty; Name, Date and SelectedCustomer
    /// also trigger a re-check but are not tested here.
    /// </summary>
    bool SaveCommand_CanExcecute()
	{
		return (SelectedCalculations != null && SelectedCalculations.Count > 0);
	}
	[RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
	async Task Save()
	{
		try
		{
			// Busy is cleared after the try/catch, so an exception is logged and the page still
			// leaves the busy state.
			await SetBusyAsync(true, Dispatcher);
			// The culture is always built from the currency culture setting, but the PDF path
			// below only passes it when the overwrite flag is set, while the Excel path always
			// passes it.
			CultureInfo culture = new(Models.Settings.SettingsApp.Calculator_OverwriteCurrencyCulture);
			// Snapshot of the current selection, so the PDF export works on a fixed list even if
			// SelectedCalculations changes while the dialog is open or the export is awaited.
			List<TelmeNia.Print3d.SQLite.Calculation3dEnhanced> calculations = [.. SelectedCalculations];
			// Cancel is given as both the cancel and the destructive button. Dismissing the sheet
			// or choosing Cancel matches neither branch below, so nothing is exported.
			string action = await TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.DisplayActionSheetAsync(Resources.Localization.Strings.DialogExportCalculationReportAsHeadline, Resources.Localization.Strings.Cancel, Resources.Localization.Strings.Cancel,
				Resources.Localization.Strings.AsPdf, Resources.Localization.Strings.AsExcel);

			if (action == Resources.Localization.Strings.AsPdf)
			{
				// Copies the current toggles and company fields into the exporter settings.
				// AddDiagram is passed as AddChart and CompanyLogoWidth as LogoWidth.
				Models.Exporter.CalculationExporterSettings settings = new()
				{
					Type = Enums.PdfExportType.Default,
					AddCompanyInfo = AddCompanyInfo,
					AddLogo = AddLogo,
					AddVatId = AddVatId,
					AddPhoneNumber = AddPhoneNumber,
					AddFaxNumber = AddFaxNumber,
					AddEmail = AddEmail,
					AddWebsite = AddWebsite,
					AddCustomer = AddCustomer,
					AddDate = AddDate,
					AddDetailedCostBreakdown = AddDetailedCostBreakdown,
					AddFileList = AddFileList,
					AddChart = AddDiagram,
					AddAttribution = AddAttribution,
					ShowMarginOnCustomerExports = ShowMarginOnCustomerExports,
					AddExtendedCalcReportPage = AddExtendedCalcReportPage,
					CompanyName = CompanyName,
					CompanyAddress = CompanyAddress,
					CompanyZip = CompanyZip,
					CompanyCity = CompanyCity,
					CompanyVat = CompanyVat,
					CompanyFax = CompanyFax,
					CompanyPhone = CompanyPhone,
					CompanyMail = CompanyMail,
					CompanyWebsite = CompanyWebsite,
					LogoWidth = CompanyLogoWidth,
					Date = Date,
				};


				// With the overwrite flag off, the culture argument is null.
				if (Models.Settings.SettingsApp.Calculator_OverwriteCurrencySymbol)
				{
					await Models.Syncfusion.PdfHandler.ExportToPdfAsync(calculations, $"{Resources.Localization.Strings.CalculationReport}.pdf", settings, culture);
				}
				else
				{
					await Models.Syncfusion.PdfHandler.ExportToPdfAsync(calculations, $"{Resources.Localization.Strings.CalculationReport}.pdf", settings, null);
				}
			}
			else if (action == Resources.Localization.Strings.AsExcel)
			{
				// Excel receives the observable collection itself rather than the snapshot taken
				// above.
				await Models.Syncfusion.ExcelHandler.ExportCaclulationsAsync(SelectedCalculations, $"{Resources.Localization.Strings.CalculationReport}.xlsx", culture);
			}
		}
		catch (Exception ex)
		{
			Models.EventLogger.EventManager.Instance.LogError(ex);
		}
		await SetBusyAsync(false, Dispatcher);
	}
	bool RefreshCommand_CanExcecute()
	{
		// The refresh command stays disabled while a refresh is in progress.
		return !IsRefreshing;
	}

	[RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
	async Task Refresh()
	{
		try
		{
			await SetBusyAsync(true, Dispatcher);
			// Only a short delay happens between setting and clearing the busy state; nothing is
			// reloaded here.
			await Task.Delay(100);
		}
		catch (Exception ex)
		{
			Models.EventLogger.EventManager.Instance.LogError(ex);
		}
		// Busy and IsRefreshing are reset on the dispatcher after the try/catch, so both are
		// cleared even when an error was logged.
		await TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(() =>
		{
			SetBusy(false);
			IsRefreshing = false;
		});
	}

	[RelayCommand]
	async Task DeleteSelection()
	{
		try
		{
			await SetBusyAsync(true, Dispatcher);
			// A null or empty selection skips the dialog, and only the busy state is toggled.
			if (SelectedCalculationList != null && SelectedCalculationList.Count > 0)
			{
				// Items are removed only when the user confirms with OK; Close leaves both lists
				// untouched.
				if (await TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(Resources.Localization.Strings.DialogRemoveItemsFromListHeadline,
					Resources.Localization.Strings.DialogRemoveItemsFromListContent,
					Resources.Localization.Strings.OK,
					Resources.Localization.Strings.Close))
				{
					// Works on a copy so the bound collection is not changed until it is replaced
					// in one step below.
					List<TelmeNia.Print3d.SQLite.Calculation3dEnhanced> items = [.. SelectedCalculations];
					// The selection is copied before it is cleared, so the loop below does not
					// read a list that is being emptied.
					IList itemsToRemove = new ArrayList(SelectedCalculationList);
					for (int i = 0; i < itemsToRemove.Count; i++)
					{
						if (itemsToRemove[i] is TelmeNia.Print3d.SQLite.Calculation3dEnhanced item)
						{
							// Removes the first matching entry only. Example: with [A, B, C] and
							// B, C marked, items becomes [A]; a marked entry that is no longer in
							// the list is ignored.
							items.Remove(item);
						}
					}

					//Needed otherwise an exception is thrown because the SelectedItems where left in the list, despite the fact we delete them beforehand
					await TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(() =>
					{
						// The UI-bound selection is emptied and announced on the dispatcher before
						// the calculations are replaced.
						SelectedCalculationList.Clear();
						OnPropertyChanged(nameof(SelectedCalculationList));
						ObservableCollection<TelmeNia.Print3d.SQLite.Calculation3dEnhanced> calculations = [];
						foreach (TelmeNia.Print3d.SQLite.Calculation3dEnhanced item in items)
						{
							calculations.Add(item);
						}
						// Assigning a new collection, rather than editing the old one, raises the
						// property change and re-evaluates Save. If every calculation was removed,
						// Save becomes disabled.
						SelectedCalculations = calculations;
					});
				}
			}
		}
		catch (Exception ex)
		{
			Models.EventLogger.EventManager.Instance.LogError(ex);
		}
		// Reached after success, cancellation or a logged error alike.
		await SetBusyAsync(false, Dispatcher);
	}

	void LoadItem()
	{

	}

	void LoadItemForEdit()
	{

	}

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Only a collection of calculations under the key "calculations" is accepted. A
        // missing key or any other type leaves the current selection unchanged.
        if (query.TryGetValue("calculations", out var value) && value is IEnumerable<TelmeNia.Print3d.SQLite.Calculation3dEnhanced> calculations)
        {
            // Copies the incoming sequence into a new collection, so later changes to the caller's
            // sequence do not show up here.
            SelectedCalculations = [.. calculations];
            // Raises the change notification for SelectedCalculations explicitly after the
            // assignment.
            OnPropertyChanged(nameof(SelectedCalculations));
        }
    }
    #endregion

    #region Events
    public void OnAppearing()
	{
		try
		{
			base.OnAppearing();
			SetBusy(true, Dispatcher);
			// The constructor has already loaded settings for the first appearance; each later
			// appearance reads SettingsApp again.
			if (!IsStartUp)
			{
				LoadSettings();
			}
		}
		catch (Exception e)
		{
			Models.EventLogger.EventManager.Instance.LogError(e);
		}
		// Dispatch is not awaited, so IsStartUp and the busy state are reset on the dispatcher
		// after this method returns.
		TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
		{
			IsStartUp = false;
			SetBusy(false);
		});
	}

	/// <summary>
	/// Each handler follows the same pattern: when not loading, copy the new value into its
	/// SettingsApp property and persist that one key, which the lambda selects.
	/// </summary>
	partial void OnCompanyNameChanged(string value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyName = value;
			// String fields use the asynchronous overload, which also takes the source-generation
			// context and the value of TryDecryptPassphrase. The task is discarded, so the handler
			// does not wait for the save and exceptions from it are not caught here.
			_ = MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSettingAsync(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyName, SourceGeneration.AppSourceGenerationContext.Default, Models.Settings.SettingsApp.TryDecryptPassphrase(Models.Settings.SettingsApp.Firebase_PassPhrase, Models.Settings.SettingsApp.Encryption_Password));
		}
	}
	partial void OnCompanyAddressChanged(string value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyAddress = value;
			_ = MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSettingAsync(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyAddress, SourceGeneration.AppSourceGenerationContext.Default, Models.Settings.SettingsApp.TryDecryptPassphrase(Models.Settings.SettingsApp.Firebase_PassPhrase, Models.Settings.SettingsApp.Encryption_Password));
		}
	}
	partial void OnCompanyCityChanged(string value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyCity = value;
			_ = MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSettingAsync(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyCity, SourceGeneration.AppSourceGenerationContext.Default, Models.Settings.SettingsApp.TryDecryptPassphrase(Models.Settings.SettingsApp.Firebase_PassPhrase, Models.Settings.SettingsApp.Encryption_Password));
		}
	}
	partial void OnCompanyZipChanged(string value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyZipCode = value;
			_ = MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSettingAsync(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyZipCode, SourceGeneration.AppSourceGenerationContext.Default, Models.Settings.SettingsApp.TryDecryptPassphrase(Models.Settings.SettingsApp.Firebase_PassPhrase, Models.Settings.SettingsApp.Encryption_Password));
		}
	}
	partial void OnCompanyPhoneChanged(string value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyPhone = value;
			_ = MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSettingAsync(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyPhone, SourceGeneration.AppSourceGenerationContext.Default, Models.Settings.SettingsApp.TryDecryptPassphrase(Models.Settings.SettingsApp.Firebase_PassPhrase, Models.Settings.SettingsApp.Encryption_Password));
		}
	}
	partial void OnCompanyFaxChanged(string value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyFax = value;
			_ = MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSettingAsync(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyFax, SourceGeneration.AppSourceGenerationContext.Default, Models.Settings.SettingsApp.TryDecryptPassphrase(Models.Settings.SettingsApp.Firebase_PassPhrase, Models.Settings.SettingsApp.Encryption_Password));
		}
	}
	partial void OnCompanyMailChanged(string value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyMail = value;
			_ = MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSettingAsync(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyMail, SourceGeneration.AppSourceGenerationContext.Default, Models.Settings.SettingsApp.TryDecryptPassphrase(Models.Settings.SettingsApp.Firebase_PassPhrase, Models.Settings.SettingsApp.Encryption_Password));
		}
	}
	partial void OnCompanyVatChanged(string value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyVAT = value;
			_ = MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSettingAsync(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyVAT, SourceGeneration.AppSourceGenerationContext.Default, Models.Settings.SettingsApp.TryDecryptPassphrase(Models.Settings.SettingsApp.Firebase_PassPhrase, Models.Settings.SettingsApp.Encryption_Password));
		}
	}
	partial void OnCompanyWebsiteChanged(string value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyWebsite = value;
			_ = MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSettingAsync(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyWebsite, SourceGeneration.AppSourceGenerationContext.Default, Models.Settings.SettingsApp.TryDecryptPassphrase(Models.Settings.SettingsApp.Firebase_PassPhrase, Models.Settings.SettingsApp.Encryption_Password));
		}
	}
	/// <summary>
	/// Boolean options are saved with the synchronous overload, which takes only the key selector.
	/// </summary>
	partial void OnAddCompanyInfoChanged(bool value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_AddCompanyInfo = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_AddCompanyInfo);
		}
	}
	partial void OnAddPhoneNumberChanged(bool value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyAddPhoneNumber = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyAddPhoneNumber);
		}
		
	}
	partial void OnAddFaxNumberChanged(bool value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyAddFaxNumber = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyAddFaxNumber);
		}
		
	}
	partial void OnAddVatIdChanged(bool value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyAddVatId = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyAddVatId);
		}
		
	}
	partial void OnAddEmailChanged(bool value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyAddEmail = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyAddEmail);
		}
		
	}
	/// <summary>
	/// The logo width is saved the same way as the boolean options.
	/// </summary>
	partial void OnCompanyLogoWidthChanged(int value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyLogoWidth = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyLogoWidth);
		}
		
	}
	partial void OnAddWebsiteChanged(bool value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyAddWebsite = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyAddWebsite);
		}
		
	}
	partial void OnAddLogoChanged(bool value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_CompanyAddLogo = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_CompanyAddLogo);
		}
		
	}
	partial void OnAddDetailedCostBreakdownChanged(bool value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_AddDetailedCostBreakdown = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_AddDetailedCostBreakdown);
		}
	}
	partial void OnAddExtendedCalcReportPageChanged(bool value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_AddExtendedCalcReportPage = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_AddExtendedCalcReportPage);
		}
	}
	partial void OnAddFileListChanged(bool value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_AddFileList = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_AddFileList);
		}
	}
	partial void OnAddAttributionChanged(bool value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_AddAttribution = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_AddAttribution);
		}
	}
	partial void OnShowMarginOnCustomerExportsChanged(bool value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_ShowMarginOnCustomerExports = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_ShowMarginOnCustomerExports);
		}
	}
	/// <summary>
	/// Fires only when the value really changes. For example, loading a stored false into the
	/// default true calls this handler, skips persisting because IsLoading is true, and still hides
	/// the date picker.
	/// </summary>
	partial void OnAddDateChanged(bool value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_AddDate = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_AddDate);
		}
		// Runs outside the IsLoading check so the date picker follows AddDate during loading as
		// well as after user edits.
		ShowDatePicker = value;
	}
	/// <summary>
	/// Persists the diagram toggle that Save passes to the PDF export as AddChart.
	/// </summary>
	partial void OnAddDiagramChanged(bool value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_AddDiagram = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_AddDiagram);
		}
	}
	partial void OnAddCustomerChanged(bool value)
	{
		if (!IsLoading)
		{
			Models.Settings.SettingsApp.Calculator_Export_AddCustomer = value;
			MauiSettingsGeneric<Models.Settings.SettingsApp>.SaveSetting(setting => Models.Settings.SettingsApp.Calculator_Export_AddCustomer);
		}
	}
	#endregion

	#endregion
}
