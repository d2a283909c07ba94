/*
 * View model for a dialog that creates or edits a 3D-printing material type, exposing its id,
 * material name, polymer and family for binding. The constructor wraps the caller's save and
 * cancel callbacks in commands and copies values from the passed type, or from a fresh one. It
 * then starts a background task that raises and lowers the busy counter, logs a refresh and
 * re-announces the license flag on the UI thread. Save is enabled only while Material is
 * non-empty.
 */
namespace PrintCostCalculator3d.ViewModels.Dialogs
{
    using TelmeNia.Print3d.Enums;
    using TelmeNia.Print3d.SQLite.MaterialAdditions;
    using CommunityToolkit.Mvvm.ComponentModel;
    using MahApps.Metro.Controls.Dialogs;
    using Models.Dispatch;
    using Models.Events;
    using Models.EventLogger;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Utilities;
    public partial class NewMaterialTypeDialogViewModel : ViewModelBase
    {
        #region Properties
        private readonly IDialogCoordinator _dialogCoordinator;
        
        [ObservableProperty]
        private bool isEdit;

        [ObservableProperty]
        private Guid id = Guid.NewGuid();

        [ObservableProperty]
        private string material = string.Empty;

        [ObservableProperty]
        private string polymer = string.Empty;

        [ObservableProperty]
        private Material3dFamily materialFamily;

        [ObservableProperty]
        private System.Collections.ObjectModel.ObservableCollection<Material3dFamily> materialFamilies = new(Enum.GetValues(typeof(Material3dFamily)).Cast<Material3dFamily>().ToList());
        #endregion

        #region Constructor
        public NewMaterialTypeDialogViewModel(
            Action<NewMaterialTypeDialogViewModel> saveCommand,
            Action<NewMaterialTypeDialogViewModel> cancelHandler,
            IDialogCoordinator dialogCoordinator,
            Material3dType? materialType = null)
        {
            // The save callback receives this view model, so the caller reads the edited fields
            // from it.
            this.SaveCommand = new RelayCommand(
                (p) =>
                {
                    saveCommand(this);
                },
                (p) => { return this.SaveCommand_CanExecute(); });
            this.CancelCommand = new RelayCommand(
                (p) =>
                {
                    cancelHandler(this);
                });
            _dialogCoordinator = dialogCoordinator;

            // Edit mode is decided by whether the caller passed an existing type, before LoadItem
            // runs.
            IsEdit = materialType is not null;
            try
            {
                this.LoadItem(materialType ?? new Material3dType());
                // Not awaited, so the constructor returns before the background load finishes.
                Task.Run(OnDialogVisibleAsync);
                LogHelper.LogInfoThreadSave(logger, string.Format(Resources.Localization.Strings.EventViewInitFormated, GetType().Name));
            }
            catch (System.Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Resources.Localization.Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region Events
        private void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs? e)
        {
            if (e is null)
                return;
            this.IsLicenseValid = e.IsLicenseValid;
        }
        #endregion

        #region Functions
        private void LoadItem(Material3dType materialType)
        {
            // An empty Guid on the source keeps the id generated at field initialisation.
            if (materialType is not null && materialType.Id != Guid.Empty)
                Id = materialType.Id;
            Material = materialType.Material;
            Polymer = materialType.Polymer;
            MaterialFamily = materialType.Family;
        }
        #endregion

        #region Commands
        /// <summary>
        /// The getter builds a new RelayCommand on every access rather than caching one.
        /// </summary>
        public ICommand LoadDatabaseSettingsCommand { get => new RelayCommand(async (p) => await LoadDatabaseSettingsAction()); }

        private async Task LoadDatabaseSettingsAction()
        {
            try
            {
                // Raised on the UI thread and lowered again at the end of this method. The
                // decrement also runs after the catch block handles an error.
                await DispatchManager.UpdateUIThreadSaveAsync(() => { IsBusyCounter++; });
                LogHelper.LogInfoFormatThreadSave(logger, Resources.Localization.Strings.EventPageRefreshedFormated, nameof(NewMaterialTypeDialogViewModel));
            }
            catch (System.Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Resources.Localization.Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await this._dialogCoordinator.ShowMessageAsync(this, Resources.Localization.Strings.DialogExceptionHeadline, string.Format(Resources.Localization.Strings.DialogExceptionFormatedContent, exc.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() => { IsBusyCounter--; });
        }

        public ICommand SaveCommand { get; }
        private bool SaveCommand_CanExecute()
        {
            // Only null or empty blocks saving; a whitespace-only name still enables the command.
            return !string.IsNullOrEmpty(Material);
        }

        public ICommand CancelCommand { get; }
        #endregion

        #region Tasks
        private async Task OnDialogVisibleAsync()
        {
            // Runs the load on a thread-pool thread, so the UI-thread hops inside go through the
            // dispatcher.
            await Task.Run(async () =>
            {
                await LoadDatabaseSettingsAction();
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    // Re-raises the notification so bindings re-read the license state once
                    // loading is done.
                    this.OnPropertyChanged(nameof(IsLicenseValid));
                });
            });
        }
        #endregion
    }
}
