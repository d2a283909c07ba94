/*
 * Backs a dialog that creates or edits a maintenance record for a 3D printer. The constructor
 * stores the printer and takes the record's id. If a record is given, it copies the record's
 * fields into observable properties. It then starts a background load of all printers, and the
 * result is assigned on the UI thread. License validity is read from LicenseManager at the start
 * and kept current through its change event. Save and Cancel pass this view model to callbacks
 * supplied by the caller, which read the edited properties.
 */
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System.Collections.ObjectModel;
using System.Windows.Input;
using PrintCostCalculator3d.Models.Events;

namespace PrintCostCalculator3d.ViewModels.Dialogs
{
    public partial class MaintainPrinterDialogViewModel : ViewModelBase
	{
		#region Properties
		private readonly IDialogCoordinator _dialogCoordinator;

        [ObservableProperty]
        private bool isEdit;

        /// <summary>
        /// The constructor replaces this with the record's id when editing, or with a fresh Guid
        /// otherwise.
        /// </summary>
        [ObservableProperty]
        private Guid id = Guid.NewGuid();

        [ObservableProperty]
        private Printer3d printer;

        [ObservableProperty]
        private string category = string.Empty;

        [ObservableProperty]
        private string description = string.Empty;

        [ObservableProperty]
        private DateTimeOffset dateTime = DateTimeOffset.Now;

        [ObservableProperty]
        private double duration = 0;

        [ObservableProperty]
        private double additionalCosts = 0;

        [ObservableProperty]
        private ObservableCollection<TelmeNia.Print3d.SQLite.MaintenanceAdditions.Sparepart> spareparts = new ObservableCollection<TelmeNia.Print3d.SQLite.MaintenanceAdditions.Sparepart>();

        #endregion

        #region Commands

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }

        #endregion

        #region Constructor

        public MaintainPrinterDialogViewModel(
            
            Action<MaintainPrinterDialogViewModel> saveCommand,
            Action<MaintainPrinterDialogViewModel> cancelHandler,
            IDialogCoordinator dialogCoordinator,
            Printer3d printer,
            Maintenance3d maintenance = null
            )
        {
            #region Commands
            SaveCommand = new RelayCommand(p => { saveCommand(this); });
            CancelCommand = new RelayCommand(p => { cancelHandler(this); });
            #endregion

            #region DialogSpecific
            _dialogCoordinator = dialogCoordinator;
            #endregion

            #region Settings
            // The current value is read before subscribing, so the flag is already correct before
            // any change event arrives.
            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
            #endregion

            Printer = printer;

            // A null maintenance means create mode. Any non-null record switches the dialog to
            // edit mode and fills the fields through LoadItem.
            IsEdit = maintenance != null;
            try
            {
                Id = maintenance?.Id ?? Guid.NewGuid();
                if (IsEdit)
                    LoadItem(maintenance!);

                // This task is not awaited, so the constructor returns before the printer list is
                // loaded, and exceptions thrown inside the task do not reach the catch block
                // below.
                Task.Run(async () =>
                {
                    await OnDialogVisibleAsync();
                });

                // Logger!
                LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventViewInitFormated, this.GetType().Name));
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        private void LicenseManager_OnLicenseStateChanged(object? sender, LicenseStateChangedEventArgs e)
        {
            // Events without arguments are skipped, so the flag keeps its previous value.
            if (e is null)
                return;
            IsLicenseValid = e.IsLicenseValid;
        }

        #endregion

        #region Methods
        void LoadItem(Maintenance3d maintenance)
        {
            Description = maintenance.Description;
            Category = maintenance.Category;
            Duration = maintenance.Duration;
            DateTime = maintenance.Date;
            AdditionalCosts = maintenance.AdditionalCosts;
            // A null spare-part list becomes an empty collection, so Spareparts is never null. The
            // items are copied into a new ObservableCollection, so adding or removing items here
            // leaves the record's own list unchanged.
            Spareparts = new(maintenance.Spareparts ?? new List<TelmeNia.Print3d.SQLite.MaintenanceAdditions.Sparepart>());
        }

        async Task OnDialogVisibleAsync()
        {
            // The database query is awaited off the UI thread. Only building and assigning the
            // collection is dispatched to the UI thread, and Printers is replaced as a whole
            // rather than updated item by item.
            List<Printer3d> printers = await DatabaseHandler.Instance.GetPrintersWithChildrenAsync();
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                ObservableCollection<Printer3d> items = new();
                foreach (Printer3d i in printers)
                    items.Add(i);
                Printers = items;
            });
        }
        #endregion
    }
}
