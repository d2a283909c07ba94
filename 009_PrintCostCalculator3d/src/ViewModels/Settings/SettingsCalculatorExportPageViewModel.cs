/*
 * Holds four on/off choices for what the calculator's export includes (company info, customer,
 * date, diagram), mirroring values kept in SettingsApp. The constructor subscribes to
 * FirebaseHandler's UserDataChanged and loads the stored values, and each later user-data change
 * reloads them. Each property's change hook writes the new value back to SettingsApp and saves it,
 * unless IsLoading shows a load is in progress.
 */
using PrintCostCalculator3d.Views.Settings;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.Views;
using Microsoft.Maui.Dispatching;

namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsCalculatorExportPageViewModel : AppViewModel
    {
        #region Properties
        /// <summary>
        /// Each [ObservableProperty] field generates a public property (AddCompanyInfo and so on)
        /// and an OnXChanged partial hook, which the toolkit calls only when the new value differs
        /// from the current one.
        /// </summary>
        [ObservableProperty]
        bool addCompanyInfo = true;

        [ObservableProperty]
        bool addCustomer = true;

        [ObservableProperty]
        bool addDate = true;

        [ObservableProperty]
        bool addDiagram = true;
        #endregion

        #region Constructor

        public SettingsCalculatorExportPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            // Subscribing before the first load means later user-data changes reload these values;
            // the finalizer removes this handler again.
            FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
            LoadSettings();
        }
        ~SettingsCalculatorExportPageViewModel() 
        {
            FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
        }
        #endregion

        #region Loader
        private void LoadSettings()
        {
            // Base settings load first, and IsLoading is raised only around this class's
            // assignments, so the change hooks below skip saving values that were just read from
            // SettingsApp.
            base.LoadSettings();
            IsLoading = true;
             AddCompanyInfo = SettingsApp.Calculator_Export_AddCompanyInfo;
            AddCustomer = SettingsApp.Calculator_Export_AddCustomer;
            AddDate = SettingsApp.Calculator_Export_AddDate;
            AddDiagram = SettingsApp.Calculator_Export_AddDiagram;
            IsLoading = false;
        }
        #endregion

        #region Instance
        private void Instance_UserDataChanged(object sender, EventArgs e)
        {
            base.Instance_UserDataChanged(sender, e);

            // The reload is handed to DispatchManager rather than run inline, and it happens only
            // for UserDataChangedEventArgs; other args still reach the base handler above but
            // cause no reload.
            DispatchManager.Instance.Dispatch(() =>
            {
                if (e is UserDataChangedEventArgs args)
                {
                    LoadSettings();
                }
            });
        }
        #endregion

        #region Commands
        /// <summary>
        /// Returning the navigation task makes the toolkit generate an async
        /// OpenCompanyInfosPageCommand that opens the export company-info page.
        /// </summary>
        [RelayCommand]
        Task<bool> OpenCompanyInfosPage()
        {
            return ShellNavigator.Instance.GoToAsync(nameof(SettingsCalculatorExportCompanyInfoPage));
        }
        #endregion

        #region Actions
        partial void OnAddCompanyInfoChanged(bool value)
        {
            // Without this guard, LoadSettings would write each value straight back to SettingsApp
            // and save it again.
            if (IsLoading) return;
            SettingsApp.Calculator_Export_AddCompanyInfo = value;
            SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_Export_AddCompanyInfo, null);
        }
        partial void OnAddCustomerChanged(bool value)
        {
            if (IsLoading) return;
            SettingsApp.Calculator_Export_AddCustomer = value;
            SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_Export_AddCustomer, null);
        }
        partial void OnAddDateChanged(bool value)
        {
            if (IsLoading) return;
            SettingsApp.Calculator_Export_AddDate = value;
            SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_Export_AddDate, null);
        }
        partial void OnAddDiagramChanged(bool value)
        {
            if (IsLoading) return;
            SettingsApp.Calculator_Export_AddDiagram = value;
            SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_Export_AddDiagram, null);
        }
        #endregion
    }
}
