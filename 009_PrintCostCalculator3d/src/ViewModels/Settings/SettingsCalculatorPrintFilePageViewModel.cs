/*
 * Lets the user set how print files are entered: whether the input-method picker is shown, and
 * which PrintFileInputMethod is preferred, stored by name as a string. Values load from
 * SettingsApp at construction and again on each user-data change. Each user edit is written back
 * and saved, unless IsLoading marks a load in progress.
 */
using PrintCostCalculator3d.Views.Settings;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.Views;
using Microsoft.Maui.Dispatching;

namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsCalculatorPrintFilePageViewModel : AppViewModel
    {
        #region Properties
        [ObservableProperty]
        bool showInputSelection = true;

        [ObservableProperty]
        string preferredInputMethod = PrintFileInputMethod.All.ToString();

        [ObservableProperty]
        ObservableCollection<string> inputMethods = new(Enum.GetValues(typeof(PrintFileInputMethod)).Cast<PrintFileInputMethod>().Select((item) => { return item.ToString(); })?.ToList() ?? []);
        #endregion

        #region Constructor

        public SettingsCalculatorPrintFilePageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
            LoadSettings();
        }
        ~SettingsCalculatorPrintFilePageViewModel()
        {
            FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
        }
        #endregion

        #region Loader
        private void LoadSettings()
        {
            base.LoadSettings();
            IsLoading = true;
            // Assigned while IsLoading is true, so OnPreferredInputMethodChanged and
            // OnShowInputSelectionChanged return without saving.
            PreferredInputMethod = SettingsApp.Calculator_PrintFile_PreferredInputMethod;
            ShowInputSelection = SettingsApp.Calculator_PrintFile_ShowInputSelection;
            IsLoading = false;
        }
        #endregion

        #region Instance
        private void Instance_UserDataChanged(object sender, EventArgs e)
        {
            base.Instance_UserDataChanged(sender, e);

            // The reload is queued through DispatchManager and happens only for
            // UserDataChangedEventArgs; the base handler always runs first.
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
        /// Generates OpenCompanyInfosPageActionCommand, which navigates to the export company-info
        /// page, the same target the export settings view model opens.
        /// </summary>
        [RelayCommand]
        Task<bool> OpenCompanyInfosPageAction()
        {
            return ShellNavigator.Instance.GoToAsync(nameof(SettingsCalculatorExportCompanyInfoPage));
        }
        #endregion

        #region Actions
        partial void OnShowInputSelectionChanged(bool value)
        {
            if (IsLoading) return;
            SettingsApp.Calculator_PrintFile_ShowInputSelection = value;
            SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_PrintFile_ShowInputSelection, null);
        }
        partial void OnPreferredInputMethodChanged(string value)
        {
            if (IsLoading) return;
            // Same pattern as the flag above: update SettingsApp, then call SaveSetting with a
            // selector for this same property.
            SettingsApp.Calculator_PrintFile_PreferredInputMethod = value;
            SettingsApp.SaveSetting((setting) => SettingsApp.Calculator_PrintFile_PreferredInputMethod, null);
        }
        #endregion
    }
}
