/*
 * View model for a barcode-scanning modal. The scan command stores a string result in Barcode, and
 * Save returns it to the previous page as a "barcode" navigation parameter. Save is enabled only
 * while Barcode is non-empty. Each appearance refreshes the license flag, and every appearance
 * after the first reloads settings.
 */
using TelmeNia.Shared.Core.NavigationManager;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    /// <summary>
    /// Defines the scan barcode modal page view model class.
    /// </summary>
    public partial class ScanBarcodeModalPageViewModel : AppViewModel
    {
        #region Properties
        /// <summary>
        /// Each change to Barcode re-evaluates SaveCommand's CanExecute, so Save becomes available
        /// as soon as a scan stores a value.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))] string barcode = string.Empty;
        #endregion

        #region Constructor
        public ScanBarcodeModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            LoadSettings();
        }
        #endregion

        #region Commands
        bool SaveCommand_CanExecute() => !string.IsNullOrEmpty(Barcode);
        /// <summary>
        /// The previous page receives the scanned text under the key "barcode".
        /// SaveCommand_CanExecute prevents an empty value from being sent.
        /// </summary>
        [RelayCommand(CanExecute = nameof(SaveCommand_CanExecute))]
        async Task Save() => await ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>() 
                { { "barcode", Barcode } }
            );

        [RelayCommand]
        void OnBarcodeFound()
        {

        }

        [RelayCommand]
        void OnScan(object parameter)
        {
            try
            {
                // A parameter that is not a string, including null, is ignored and leaves the
                // current Barcode unchanged.
                if(parameter is string barcode)
                {
                    Barcode = barcode;
                }
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region Lifecycle
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                DispatchManager.Instance.Dispatch(() =>
                {
                    SetBusy(true);
                    // HasLicense is copied from LicenseValid each time the page appears.
                    HasLicense = LicenseValid;
                });
                // Skipped on first appearance because the constructor already loaded settings.
                if(!IsStartUp)
                    LoadSettings();
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
            // This is queued even if loading throws, so IsStartUp is cleared and the busy state is
            // reset after either outcome.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion
    }
}
