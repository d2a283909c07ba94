/*
 * Backs a modal that exports one 3D print cost calculation as a PDF report, a customer PDF or an
 * Excel sheet. Navigation passes the calculation in through query attributes. When the page
 * appears, the stored export options and company details are reloaded, and in edit mode the
 * calculation's costs are recomputed into a chart collection. Each export option is an observable
 * property whose change handler writes the value back to the app settings, except while IsLoading
 * is set during a bulk load. The save command asks the user for a format, copies the current
 * options into exporter settings and passes them, with the chart, to the PDF or Excel exporter.
 */
using TelmeNia.Print3d.Core.Utilities;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Exporter;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Syncfusion;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.Views.Modals;
using Syncfusion.Maui.Charts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using DispatchManager = TelmeNia.Shared.Core.Dispatch.DispatchManager;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class ExportCalculationModalPageViewModel : AppViewModel, IQueryAttributable
    {
        /// <summary>
        /// Passed unchanged to the PDF exporter for the diagram. Nothing in this class assigns it,
        /// so it stays null unless the view sets it.
        /// </summary>
        public SfCircularChart Chart;

        /// <summary>
        /// Settings load here, so the bound options show stored values before the page first
        /// appears. OnAppearing skips the reload on that first appearance.
        /// </summary>
        public ExportCalculationModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            LoadSettings();
        }

        /// <summary>
        /// Copies each stored export option and company field into its bound property. IsLoading
        /// stays true across the assignments, so every change handler sees a load in progress and
        /// does not write the same value straight back. Without the flag, each property that
        /// differs from its default would trigger a save during the load.
        /// </summary>
        void LoadSettings()
        {
            // The base class loads its own settings before the export-specific values are copied.
            base.LoadSettings();
            IsLoading = true;
            AddDate = SettingsApp.Calculator_Export_AddDate;
            AddDetailedCostBreakdown = SettingsApp.Calculator_Export_AddDetailedCostBreakdown;
            AddFileList = SettingsApp.Calculator_Export_AddFileList;
            AddDiagram = SettingsApp.Calculator_Export_AddDiagram;
            AddCustomer = SettingsApp.Calculator_Export_AddCustomer;
            AddAttribution = SettingsApp.Calculator_Export_AddAttribution;
            ShowMarginOnCustomerExports = SettingsApp.Calculator_Export_ShowMarginOnCustomerExports;
            AddExtendedCalcReportPage = SettingsApp.Calculator_Export_AddExtendedCalcReportPage;
            // Company Data
            AddCompanyInfo = SettingsApp.Calculator_Export_AddCompanyInfo;
            AddPhoneNumber = SettingsApp.Calculator_Export_CompanyAddPhoneNumber;
            AddFaxNumber = SettingsApp.Calculator_Export_CompanyAddFaxNumber;
            AddEmail = SettingsApp.Calculator_Export_CompanyAddEmail;
            AddVatId = SettingsApp.Calculator_Export_CompanyAddVatId;
            AddWebsite = SettingsApp.Calculator_Export_CompanyAddWebsite;
            AddLogo = SettingsApp.Calculator_Export_CompanyAddLogo;
            CompanyName = SettingsApp.Calculator_Export_CompanyName;
            CompanyAddress = SettingsApp.Calculator_Export_CompanyAddress;
            CompanyCity = SettingsApp.Calculator_Export_CompanyCity;
            CompanyZip = SettingsApp.Calculator_Export_CompanyZipCode;
            CompanyPhone = SettingsApp.Calculator_Export_CompanyPhone;
            CompanyFax = SettingsApp.Calculator_Export_CompanyFax;
            CompanyMail = SettingsApp.Calculator_Export_CompanyMail;
            CompanyVat = SettingsApp.Calculator_Export_CompanyVAT;
            CompanyWebsite = SettingsApp.Calculator_Export_CompanyWebsite;
            CompanyLogoWidth = SettingsApp.Calculator_Export_CompanyLogoWidth;
            // Cleared only after the last assignment. From here on, any property change is
            // persisted.
            IsLoading = false;
        }

        /// <summary>
        /// Refreshes Name, the cost chart items and the customer choice from the current
        /// Calculation. OnAppearing calls it only when IsEdit is true, and a null Calculation
        /// leaves everything as it was.
        /// </summary>
        void LoadItemForEdit()
        {
            try
            {
                if (Calculation is not null)
                {
                    Name = Calculation.Name;
                    // Costs are recalculated before they are read, so the chart items reflect the
                    // calculation's current inputs.
                    Calculation.CalculateCosts();

                    // A fresh collection is filled and assigned once, so bound views get a single
                    // Costs change with the general items. The material and machine items added
                    // afterwards arrive as collection-change notifications on that same instance.
                    // The resulting order is general costs, then material costs, then machine
                    // costs.
                    ObservableCollection<Calculation3dChartItem> costs = [];
                    foreach (Calculation3dChartItem item in Calculation.GetCosts().TranslateCostElementNames())
                    {
                        costs.Add(item);
                    }
                    Costs = costs;
                    foreach (Calculation3dChartItem item in Calculation.GetMaterialCosts().TranslateCostElementNames())
                    {
                        Costs.Add(item);
                    }
                    foreach (Calculation3dChartItem item in Calculation.GetMachineCosts().TranslateCostElementNames())
                    {
                        Costs.Add(item);
                    }
                    Calculation.GetWorkstepCosts().TranslateCostElementNames();
                    Calculation.GetCustomAdditionsCosts().TranslateCostElementNames();
                    Calculation.GetRatesCosts().TranslateCostElementNames();

                    // The customer checkbox follows the calculation, so with no customer
                    // AddCustomer becomes false. IsLoading is false at this point, so a changed
                    // value also passes through OnAddCustomerChanged and is saved as the new
                    // default.
                    SelectedCustomer = Calculation.Customer;
                    AddCustomer = SelectedCustomer is not null;
                }
            }
            catch (Exception exc)
            {
                // The exception is logged, not rethrown, so the page stays open with whatever Name
                // and Costs were set before the failure.
                EventManager.Instance.LogError(exc);
            }
        }
        #region Properties
        /// <summary>
        /// Set by navigation through ApplyQueryAttributes. Setting it also copies its name into
        /// Name, which re-evaluates whether Save can run.
        /// </summary>
        [ObservableProperty]
        public partial Calculation3dEnhanced? Calculation { get; set; } = null;
        partial void OnCalculationChanged(Calculation3dEnhanced? value)
        {
            // A null calculation clears Name to empty, which disables SaveCommand through
            // SaveCommand_CanExcecute.
            Name = value?.Name ?? string.Empty;
        }

        /// <summary>
        /// Reads the "calculation" navigation parameter. A missing key or a value of another type
        /// leaves Calculation unchanged.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("calculation", out object? value))
            {
                if (value is Calculation3dEnhanced calc)
                {
                    Calculation = calc;
                    // The generated setter only notifies when the value differs. This extra call
                    // notifies bindings even when the same instance is passed in again.
                    OnPropertyChanged(nameof(Calculation));
                }
            }
        }

        [ObservableProperty]
        public partial bool HasChanges { get; set; } = false;
        
        /// <summary>
        /// Gates LoadItemForEdit in OnAppearing. Nothing in this class sets it.
        /// </summary>
        [ObservableProperty]
        public partial bool IsEdit { get; set; } = false;
        [ObservableProperty]
        public partial bool AskOnLeaving { get; set; } = true;

        [ObservableProperty]
        public partial string CompanyName { get; set; } = string.Empty;
        /// <summary>
        /// The same pattern applies to every company text field. The change is ignored during
        /// LoadSettings; otherwise it is stored in settings and saved asynchronously.
        /// </summary>
        partial void OnCompanyNameChanged(string value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyName = value;
                // The save receives the property selector, the app's source-generation context and
                // the passphrase returned by TryDecryptPassphrase. The returned task is discarded,
                // so the handler does not wait for the write to finish.
                _ = SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyName, PrintCostCalculator3d.SourceGeneration.AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password));
            }
        }

        [ObservableProperty]
        public partial string CompanyAddress { get; set; } = string.Empty;
        partial void OnCompanyAddressChanged(string value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyAddress = value;
                _ = SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyAddress, PrintCostCalculator3d.SourceGeneration.AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password));
            }
        }

        [ObservableProperty]
        public partial string CompanyCity { get; set; } = string.Empty;
        partial void OnCompanyCityChanged(string value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyCity = value;
                _ = SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyCity, PrintCostCalculator3d.SourceGeneration.AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password));
            }
        }

        [ObservableProperty]
        public partial string CompanyZip { get; set; } = string.Empty;
        partial void OnCompanyZipChanged(string value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyZipCode = value;
                _ = SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyZipCode, PrintCostCalculator3d.SourceGeneration.AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password));
            }
        }

        [ObservableProperty]
        public partial string CompanyPhone { get; set; } = string.Empty;
        partial void OnCompanyPhoneChanged(string value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyPhone = value;
                _ = SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyPhone, PrintCostCalculator3d.SourceGeneration.AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password));
            }
        }

        [ObservableProperty]
        public partial string CompanyFax { get; set; } = string.Empty;
        partial void OnCompanyFaxChanged(string value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyFax = value;
                _ = SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyFax, PrintCostCalculator3d.SourceGeneration.AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password));
            }
        }

        [ObservableProperty]
        public partial string CompanyMail { get; set; } = string.Empty;
        partial void OnCompanyMailChanged(string value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyMail = value;
                _ = SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyMail, PrintCostCalculator3d.SourceGeneration.AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password));
            }
        }

        [ObservableProperty]
        public partial int CompanyLogoWidth { get; set; } = 250;
        /// <summary>
        /// Unlike the text fields, the logo width and the boolean options use the synchronous
        /// SaveSetting with only the property selector.
        /// </summary>
        partial void OnCompanyLogoWidthChanged(int value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyLogoWidth = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_CompanyLogoWidth);
            }
        }

        [ObservableProperty]
        public partial string CompanyVat { get; set; } = string.Empty;
        partial void OnCompanyVatChanged(string value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyVAT = value;
                _ = SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyVAT, PrintCostCalculator3d.SourceGeneration.AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password));
            }
        }

        [ObservableProperty]
        public partial string CompanyWebsite { get; set; } = string.Empty;
        partial void OnCompanyWebsiteChanged(string value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyWebsite = value;
                _ = SettingsApp.SaveSettingAsync(setting => SettingsApp.Calculator_Export_CompanyWebsite, PrintCostCalculator3d.SourceGeneration.AppSourceGenerationContext.Default, SettingsApp.TryDecryptPassphrase(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password));
            }
        }

        /// <summary>
        /// Each boolean flag below follows one pattern. It is skipped while IsLoading is set;
        /// otherwise it is mirrored into its Calculator_Export setting and saved at once, so the
        /// next instance of this view model starts with the same choices.
        /// </summary>
        [ObservableProperty]
        public partial bool AddCompanyInfo { get; set; } = true;
        partial void OnAddCompanyInfoChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_AddCompanyInfo = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_AddCompanyInfo);
            }
        }

        [ObservableProperty]
        public partial bool AddPhoneNumber { get; set; } = true;
        partial void OnAddPhoneNumberChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyAddPhoneNumber = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_CompanyAddPhoneNumber);
            }
        }
        [ObservableProperty]
        public partial bool AddFaxNumber { get; set; } = true;
        partial void OnAddFaxNumberChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyAddFaxNumber = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_CompanyAddFaxNumber);
            }
        }
        [ObservableProperty]
        public partial bool AddVatId { get; set; } = true;
        partial void OnAddVatIdChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyAddVatId = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_CompanyAddVatId);
            }
        }
        [ObservableProperty]
        public partial bool AddEmail { get; set; } = true;
        partial void OnAddEmailChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyAddEmail = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_CompanyAddEmail);
            }
        }
        [ObservableProperty]
        public partial bool AddWebsite { get; set; } = true;
        partial void OnAddWebsiteChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyAddWebsite = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_CompanyAddWebsite);
            }
        }
        [ObservableProperty]
        public partial bool AddLogo { get; set; } = true;
        partial void OnAddLogoChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_CompanyAddLogo = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_CompanyAddLogo);
            }
        }

        [ObservableProperty]
        public partial bool AddDetailedCostBreakdown { get; set; } = true;
        partial void OnAddDetailedCostBreakdownChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_AddDetailedCostBreakdown = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_AddDetailedCostBreakdown);
            }
        }

        [ObservableProperty]
        public partial bool AddFileList { get; set; } = true;
        partial void OnAddFileListChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_AddFileList = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_AddFileList);
            }
        }

        [ObservableProperty]
        public partial bool AddAttribution { get; set; } = true;
        partial void OnAddAttributionChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_AddAttribution = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_AddAttribution);
            }
        }
        [ObservableProperty]
        public partial bool ShowMarginOnCustomerExports { get; set; } = true;
        partial void OnShowMarginOnCustomerExportsChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_ShowMarginOnCustomerExports = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_ShowMarginOnCustomerExports);
            }
        }
        [ObservableProperty]
        public partial bool AddExtendedCalcReportPage { get; set; } = true;
        partial void OnAddExtendedCalcReportPageChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_AddExtendedCalcReportPage = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_AddExtendedCalcReportPage);
            }
        }
        #region Export Calculator
        /// <summary>
        /// Each view model instance starts with its own random identifier.
        /// </summary>
        [ObservableProperty]
        public partial Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Name is used in the exported file names and gates SaveCommand, so every change
        /// re-queries SaveCommand_CanExcecute.
        /// </summary>
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        [ObservableProperty]
        public partial string Name { get; set; } = string.Empty;

        [ObservableProperty]
        public partial bool AddDate { get; set; } = true;
        partial void OnAddDateChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_AddDate = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_AddDate);
            }
            // Set outside the IsLoading check, so the picker's visibility also follows the stored
            // value during LoadSettings, not only when the user toggles it.
            ShowDatePicker = value;
        }

        [ObservableProperty]
        public partial bool AddDiagram { get; set; } = true;
        partial void OnAddDiagramChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_AddDiagram = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_AddDiagram);
            }
        }

        [ObservableProperty]
        public partial bool AddCustomer { get; set; } = true;
        partial void OnAddCustomerChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Calculator_Export_AddCustomer = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Calculator_Export_AddCustomer);
            }
        }

        [ObservableProperty]
        public partial bool ShowDatePicker { get; set; } = false;

        /// <summary>
        /// Date and SelectedCustomer also re-query SaveCommand, although the current CanExecute
        /// checks only Name.
        /// </summary>
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        [ObservableProperty]
        public partial DateTime Date { get; set; } = DateTime.Now;

        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        [ObservableProperty]
        public partial Customer3d? SelectedCustomer { get; set; } = null;

#endregion
#endregion
        /// <summary>
        /// Chart data for the cost breakdown, replaced by LoadItemForEdit.
        /// </summary>
        [ObservableProperty]
        public partial ObservableCollection<Calculation3dChartItem> Costs { get; set; } = new ObservableCollection<Calculation3dChartItem>();
        // Commands
        #region Commands
        #region GoBackCommand
        [RelayCommand]
        Task GoBack()
        {
            // Returns the task from Back so the generated command can track completion.
            return Back();
        }

        /// <summary>
        /// Enabled only while Name is non-empty.
        /// </summary>
        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        async Task Save()
        {
            try
            {
                // Busy is raised before the action sheet, so the indicator stays on while the user
                // chooses a format.
                await SetBusyAsync(true, Dispatcher);
                if (Calculation != null)
                {
                    // The culture name comes from settings. An unknown name makes the CultureInfo
                    // constructor throw, which the catch logs, so nothing is exported.
                    CultureInfo currentCulture = new(SettingsApp.Calculator_OverwriteCurrencyCulture);
                    CalculationExporterSettings exporterSettings;
                    // Cancel, or any answer that matches no branch below, exports nothing, so the
                    // method only toggles the busy state.
                    string selection = await NavigationManager.ShellNavigator.Instance.DisplayActionSheetAsync(Strings.DialogExportCalculationReportAsHeadline, Strings.Cancel, Strings.Cancel, Strings.AsPdf, Strings.AsPdfCustomer, Strings.AsExcel);
                    // Both PDF branches copy the same option set and differ only in Type and the
                    // file name.
                    if (selection == Strings.AsPdf)
                    {
                        exporterSettings = new()
                        {
                            Type = PdfExportType.Default,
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
                        // With Name "Bracket", the file name is the localized report word followed
                        // by "_Bracket.pdf". The chart and the settings culture are passed along.
                        await PdfHandler.ExportToPdfAsync(Calculation, Strings.CalculationReport + "_" + Name + ".pdf", exporterSettings, Chart, currentCulture);

                    }
                    else if (selection == Strings.AsPdfCustomer)
                    {
                        exporterSettings = new()
                        {
                            Type = PdfExportType.Customer,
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
                        // The customer variant puts the localized customer word between the report
                        // word and Name, each joined by underscores.
                        await PdfHandler.ExportToPdfAsync(Calculation, $"{Strings.CalculationReport}_{Strings.Customer}_{Name}.pdf", exporterSettings, Chart, currentCulture);
                    }
                    else if (selection == Strings.AsExcel && SelectedCalculation != null)
                    {
                        // Runs only when SelectedCalculation is non-null. It wraps that single
                        // calculation in a one-element collection, because the exporter takes a
                        // collection, and passes false as the last argument.
                        await PrintCostCalculator3d.Models.Syncfusion.ExcelHandler.ExportCaclulationsAsync(new ObservableCollection<Calculation3dEnhanced> { SelectedCalculation }, Strings.CalculationReport + "_" + Name + ".xlsx", currentCulture, false);
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are logged rather than shown, so a failed export ends like a cancelled
                // one.
                EventManager.Instance.LogError(exc);
            }
            // Sits outside the try, so the busy state clears after success, cancellation or a
            // logged error.
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// A null Name evaluates null &gt; 0, which is false, and an empty Name gives 0 &gt; 0,
        /// also false. "A" gives 1 &gt; 0, which is true.
        /// </summary>
        bool SaveCommand_CanExcecute() => Name?.Length > 0;
        #endregion

        #region Refresh
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        async Task Refresh()
        {
            try
            {
                // Refresh reloads nothing. It raises busy, waits 100 ms, then clears busy and
                // IsRefreshing.
                await SetBusyAsync(true, Dispatcher);
                await Task.Delay(100);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Runs after the catch, so IsRefreshing is reset on the dispatcher even when the delay
            // or the busy call throws. RefreshCommand_CanExcecute returns false only while
            // IsRefreshing is set.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        bool RefreshCommand_CanExcecute() => !IsRefreshing;
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Called when the page shows. On the first call IsStartUp is still true, so the settings
        /// loaded by the constructor are kept; later appearances reload them from settings.
        /// </summary>
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                if (!IsStartUp)
                {
                    LoadSettings();
                }
                if (IsEdit)
                {
                    // Runs after the settings load, so the AddCustomer value set by
                    // LoadItemForEdit overrides the stored default.
                    LoadItemForEdit();
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Dispatched instead of run inline, so IsStartUp and busy are reset on the dispatcher
            // even when loading threw.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion
    }
}
