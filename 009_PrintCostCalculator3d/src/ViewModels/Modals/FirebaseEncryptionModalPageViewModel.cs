/*
 * View model for a modal page that shows and changes the passphrase used with the user's Firebase
 * data. PassPhrase can come from stored settings, from the "passphrase" or "barcode" navigation
 * query values, or from Barcode through its change hook. Save exports the phrase to a PDF, using
 * the barcode generator held in SfBarcodeGenerator. GenerateNewPassKey reads the user data with
 * the current phrase, writes it back under a newly generated key and only then replaces
 * PassPhrase. Commands share the busy, log-and-continue pattern, with UI state changes dispatched.
 */
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.Barcode;
using TelmeNia.Shared.Core.NavigationManager;
using PrintCostCalculator3d.Models.Syncfusion;

using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.EventLogger;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class FirebaseEncryptionModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Variables
        /// <summary>
        /// Not assigned in this class; Save passes whatever it holds at that moment to the PDF
        /// export.
        /// </summary>
        public SfBarcodeGenerator SfBarcodeGenerator;
        #endregion


        #region Constructor
        public FirebaseEncryptionModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            // Loading here lets the stored phrase show from construction, since OnAppearing skips
            // loading on the first appearance.
            LoadSettings();
        }
        #endregion

        #region Functions

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Only string values are taken; a missing key or another type leaves the property
            // unchanged.
            if (query.TryGetValue("passphrase", out var passphrase) && passphrase is string passPhraseString)
            {
                PassPhrase = passPhraseString;
                OnPropertyChanged(nameof(PassPhrase));
            }
            if (query.TryGetValue("barcode", out var barcode) && barcode is string barcodeString)
            {
                // Setting Barcode also runs OnBarcodeChanged, so a query with both keys ends with
                // PassPhrase equal to the barcode value.
                Barcode = barcodeString;
                OnPropertyChanged(nameof(Barcode));
            }
        }

        /// <summary>
        /// Runs the base settings load first, then copies the stored phrase; an empty stored phrase
        /// keeps the current PassPhrase, such as one set from the query.
        /// </summary>
        private void LoadSettings()
        {
            base.LoadSettings();
            IsLoading = true;
            if (!string.IsNullOrEmpty(SettingsApp.Firebase_PassPhrase))
            {
                PassPhrase = SettingsApp.Firebase_PassPhrase;
            }
            IsLoading = false;
        }


        private bool RefreshCommand_CanExcecute()
        {
            return !IsRefreshing;
        }
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        private void Refresh()
        {
            try
            {
                SetBusy(true, Dispatcher);
                LoadSettings();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        /// <summary>
        /// Save uses the same guard as Refresh and is unavailable while IsRefreshing is true.
        /// </summary>
        private bool SaveCommand_CanExcecute()
        {
            return !IsRefreshing;
        }
        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        private async Task Save()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // With an empty PassPhrase nothing is exported and no dialog appears.
                if (!string.IsNullOrEmpty(PassPhrase))
                {
                    var savingStatus = await PdfHandler.ExportPassPhraseToPdfAsync(
                        PassPhrase,
                        "backup_passphrase.pdf",
                        SfBarcodeGenerator,
                        null);
                    // A null status counts as failure and shows the failed-saving alert.
                    if (savingStatus?.IsSuccessful == true)
                    {
                        await ShellNavigator.Instance.DisplayAlertAsync(
                            Strings.DialogDataSavingSucceededHeadline, 
                            Strings.DialogDataSavingSucceededContent, 
                            Strings.OK);
                    }
                    else
                    {
                        await ShellNavigator.Instance.DisplayAlertAsync(
                            Strings.DialogDataSavingFailedHeadline,
                            Strings.DialogDataSavingFailedContent,
                            Strings.OK);
                    }
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }
        

        #region Pass phrase operations
        [RelayCommand]
        private async Task GenerateNewPassKey()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if ( await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogChangePassPhraseHeadline, Strings.DialogChangePassPhraseContent, Strings.ChangePassPhrase, Strings.Cancel) )
                {
                    var oldPassPhrase = PassPhrase;
                    // The current phrase is used to read the stored data; a null result means
                    // nothing is rewritten and no alert is shown.
                    FirebaseUserData userData = await FirebaseHandler.Instance.GetUserDataAsync<FirebaseUserData>(null, "users", oldPassPhrase);
                    if (userData is not null)
                    {
                        var newPassPhrase = EncryptionManager.GenerateBase64Key();
                        // The same data is written back encrypted with the new phrase; if this
                        // throws, PassPhrase keeps the old value.
                        await FirebaseHandler.Instance.AddOrUpdateUserDataAsync(userData, null, false, newPassPhrase);
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            // Set only after the write has finished, so the view never shows a
                            // phrase the stored data was not written with.
                            PassPhrase = newPassPhrase;
                        });
                        await ShellNavigator.Instance.DisplayAlertAsync(
                            Strings.DialogPassPhraseChangedSucceededHeadline,
                            Strings.DialogPassPhraseChangedSucceededContent,
                            Strings.OK);
                    }
                }
            }
            catch (Exception exc) 
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }
        [RelayCommand]
        private async Task ScanPassPhrase()
        {
            await ShellNavigator.Instance.DisplayAlertAsync(Strings.NotSupportedDialogHeadline, Strings.NotSupportedDialogContent, Strings.OK);
        }
        #endregion

        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // Skips loading on the first appearance because the constructor already loaded;
                // IsStartUp is cleared in the dispatch below.
                if (!IsStartUp)
                {
                    LoadSettings();
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }

        #endregion

        #region Properties

        /// <summary>
        /// Change notification reaches RefreshCommand only, through NotifyCanExecuteChangedFor.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        bool isRefreshing = false;
        [ObservableProperty]
        string barcode = string.Empty;

        /// <summary>
        /// Generated hook for Barcode: setting Barcode to "abc" makes PassPhrase "abc", an empty
        /// string also overwrites it, and null leaves it unchanged.
        /// </summary>
        partial void OnBarcodeChanged(string? value)
        {
            if (value is not null)
                PassPhrase = value;
        }
        #endregion
    }
}
