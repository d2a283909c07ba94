/*
 * Backs the PDF export settings page: thirteen boolean toggles each mirror one Exporter_ key in
 * the application settings database. A load reads all keys in one call off the UI thread, then
 * assigns the properties on the UI thread while IsLoading is set, so the generated change hooks do
 * not write the values straight back. Outside a load, each toggle change is saved at once through
 * its own hook. OnViewVisibleAsync starts the load whenever the view appears, and IsBusyCounter is
 * raised before and lowered after each load so a busy indicator can cover it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class SettingsPdfExporterViewModel : ViewModelBase
    {
        /// <summary>
        /// Shows the error dialog when a load fails, with this view model passed as the dialog
        /// context.
        /// </summary>
        private readonly IDialogCoordinator _dialogCoordinator;

        #region properties

        /// <summary>
        /// Each field below gets a generated public property and a partial On...Changed hook from
        /// ObservableProperty; the initializers hold only until the first load replaces them with
        /// stored or fallback values.
        /// </summary>
        [ObservableProperty]
        private bool addCompanyInfo = false;

        [ObservableProperty]
        private bool addLogo = false;

        [ObservableProperty]
        private bool addVatId = false;

        [ObservableProperty]
        private bool addPhoneNumber = false;

        [ObservableProperty]
        private bool addFaxNumber = false;

        [ObservableProperty]
        private bool addEmail = false;

        [ObservableProperty]
        private bool addWebsite = false;

        [ObservableProperty]
        private bool addCustomer = false;

        [ObservableProperty]
        private bool addDate = false;

        [ObservableProperty]
        private bool addDetailedCostBreakdown = false;

        [ObservableProperty]
        private bool addFileList = false;

        /// <summary>
        /// The only toggle initialized to true; it is stored under Exporter_AddAttributionLine, a
        /// key name that differs from the property name.
        /// </summary>
        [ObservableProperty]
        private bool addAttributionLineToExportedFile = true;

        [ObservableProperty]
        private bool addChart = false;

        #endregion properties

        #region constructors

        public SettingsPdfExporterViewModel(IDialogCoordinator instance)
        {
            _dialogCoordinator = instance;
        }

        #endregion constructors

        #region commands

        public ICommand LoadDatabaseSettingsCommand
        {
            get
            {
                // A new RelayCommand is created on every get, so a binding that reads the property
                // more than once receives distinct command objects.
                return new RelayCommand(p => LoadDatabaseSettingsCommandAction(p));
            }
        }

        /// <summary>
        /// async void because the command callback cannot return a Task; the awaited method catches
        /// its own load errors.
        /// </summary>
        private async void LoadDatabaseSettingsCommandAction(object p)
        {
            await LoadDatabaseSettingsAction();
        }

        private async Task LoadDatabaseSettingsAction()
        {
            try
            {
                // Incremented on the UI thread before any work and balanced by the decrement at
                // the end, which runs whether the load succeeds or fails.
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });

                await Task.Run(async () =>
                {
                    // All thirteen keys are fetched in one call inside Task.Run, so the database
                    // access happens off the UI thread.
                    Dictionary<ApplicationSettingsKey, object> settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync(new List<ApplicationSettingsKey>()
                    {
                        ApplicationSettingsKey.Exporter_AddCompanyInfo,
                        ApplicationSettingsKey.Exporter_AddLogo,
                        ApplicationSettingsKey.Exporter_AddVatId,
                        ApplicationSettingsKey.Exporter_AddPhoneNumber,
                        ApplicationSettingsKey.Exporter_AddFaxNumber,
                        ApplicationSettingsKey.Exporter_AddEmail,
                        ApplicationSettingsKey.Exporter_AddWebsite,
                        ApplicationSettingsKey.Exporter_AddCustomer,
                        ApplicationSettingsKey.Exporter_AddDate,
                        ApplicationSettingsKey.Exporter_AddDetailedCostBreakdown,
                        ApplicationSettingsKey.Exporter_AddFileList,
                        ApplicationSettingsKey.Exporter_AddChart,
                        ApplicationSettingsKey.Exporter_AddAttributionLine
                    });

                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // Set before the assignments so the change hooks see a load in
                            // progress and skip writing each value back to the database.
                            IsLoading = true;
                            AddCompanyInfo = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Exporter_AddCompanyInfo, false);
                            AddLogo = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Exporter_AddLogo, false);
                            AddVatId = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Exporter_AddVatId, false);
                            AddPhoneNumber = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Exporter_AddPhoneNumber, false);
                            AddFaxNumber = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Exporter_AddFaxNumber, false);
                            AddEmail = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Exporter_AddEmail, false);
                            AddWebsite = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Exporter_AddWebsite, false);
                            AddCustomer = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Exporter_AddCustomer, false);
                            AddDate = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Exporter_AddDate, false);
                            // The third argument is the fallback passed in: false for the nine
                            // toggles above, true for this one and the three after it.
                            AddDetailedCostBreakdown = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Exporter_AddDetailedCostBreakdown, true);
                            AddFileList = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Exporter_AddFileList, true);
                            AddAttributionLineToExportedFile = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Exporter_AddAttributionLine, true);
                            AddChart = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Exporter_AddChart, true);

                            IsLoading = false;
                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, nameof(SettingsPdfExporterViewModel));
                        }
                        catch (Exception ex)
                        {
                            // Cleared on failure too, otherwise IsLoading would stay true and
                            // every later user toggle would skip saving.
                            IsLoading = false;
                            // Exceptions thrown inside this UI-thread lambda are handled here and
                            // do not reach the outer catch, so they are logged but show no dialog.
                            LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                            EventManager.Instance.LogError(ex);
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);

                // Exceptions reaching this catch, such as those from the fetch or the dispatch,
                // end in a dialog showing the exception message.
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }

            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                // Placed after the try/catch so the busy counter returns to its earlier value on
                // both paths.
                IsBusyCounter--;
            });
        }

        #endregion commands

        #region interface INavigationAware

        /// <summary>
        /// Reloads the settings each time the view becomes visible, then raises a change
        /// notification for IsLicenseValid on the UI thread once the load has finished, so bindings
        /// re-read it.
        /// </summary>
        public async Task OnViewVisibleAsync()
        {
            await Task.Run(async () =>
            {
                await LoadDatabaseSettingsAction();

                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    OnPropertyChanged(nameof(IsLicenseValid));
                });
            });
        }

        /// <summary>
        /// Nothing to release here: settings are already saved as each toggle changes.
        /// </summary>
        public void OnViewHide()
        {
        }

        #endregion interface INavigationAware

        #region eventhandler

        /// <summary>
        /// Generated hook called after AddCompanyInfo changes; it persists the new value unless the
        /// change came from a load. The hooks below follow the same pattern, each writing one key.
        /// </summary>
        partial void OnAddCompanyInfoChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Exporter_AddCompanyInfo, value);
            }
        }

        partial void OnAddLogoChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Exporter_AddLogo, value);
            }
        }

        partial void OnAddVatIdChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Exporter_AddVatId, value);
            }
        }

        partial void OnAddPhoneNumberChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Exporter_AddPhoneNumber, value);
            }
        }

        partial void OnAddFaxNumberChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Exporter_AddFaxNumber, value);
            }
        }

        partial void OnAddEmailChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Exporter_AddEmail, value);
            }
        }

        partial void OnAddWebsiteChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Exporter_AddWebsite, value);
            }
        }

        partial void OnAddCustomerChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Exporter_AddCustomer, value);
            }
        }

        partial void OnAddDateChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Exporter_AddDate, value);
            }
        }


        partial void OnAddDetailedCostBreakdownChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Exporter_AddDetailedCostBreakdown, value);
            }
        }

        partial void OnAddFileListChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Exporter_AddFileList, value);
            }
        }

        /// <summary>
        /// Writes to Exporter_AddAttributionLine, the same key the load reads for this property.
        /// </summary>
        partial void OnAddAttributionLineToExportedFileChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Exporter_AddAttributionLine, value);
            }
        }

        /// <summary>
        /// As with the others, a value assigned during a load is not written, so the load's
        /// fallback of true for AddChart is not stored by this hook.
        /// </summary>
        partial void OnAddChartChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Exporter_AddChart, value);
            }
        }

        #endregion eventhandler
    }
}
