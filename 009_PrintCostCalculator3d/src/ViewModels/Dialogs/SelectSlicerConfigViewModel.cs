/*
 * Lets the user choose a printer slicer configuration from the database. Each constructor wires
 * the save and cancel callbacks, which receive this instance, tracks license changes, and starts
 * loading the configurations in the background without awaiting. Only the overload with an
 * IDialogCoordinator stores the coordinator. The loaded list replaces Configs on the UI thread,
 * and selection is read by the caller through SelectedConfig or SelectedConfigs.
 */
using TelmeNia.Print3d.SQLite.PrinterAdditions;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.Events;
using PrintCostCalculator3d.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels.Dialogs
{
    public partial class SelectSlicerConfigViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// Starts as an empty collection, so bindings have a list before loading finishes; it is
        /// replaced as a whole after the load.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<Printer3dSlicerConfig> configs = new ObservableCollection<Printer3dSlicerConfig>();

        [ObservableProperty]
        private Printer3dSlicerConfig selectedConfig;

        /// <summary>
        /// Multi-selection list, starting empty.
        /// </summary>
        [ObservableProperty]
        private IList selectedConfigs = new ArrayList();
        #endregion

        #region Constructors
        /// <summary>
        /// Unlike the other overload, this one leaves _dialogCoordinator unset.
        /// </summary>
        public SelectSlicerConfigViewModel(
            Action<SelectSlicerConfigViewModel> saveCommand,
            Action<SelectSlicerConfigViewModel> cancelHandler
            )
        {
            SaveCommand = new RelayCommand((p) => saveCommand(this));
            CancelCommand = new RelayCommand((p) => cancelHandler(this));

            // Check for a valid license
            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
            _ = Task.Run(OnDialogVisibleAsync);
        }


        readonly MahApps.Metro.Controls.Dialogs.IDialogCoordinator _dialogCoordinator;
        public SelectSlicerConfigViewModel(
            Action<SelectSlicerConfigViewModel> saveCommand,
            Action<SelectSlicerConfigViewModel> cancelHandler,
            IDialogCoordinator dialogCoordinator
            )
        {
            SaveCommand = new RelayCommand((p) => saveCommand(this));
            CancelCommand = new RelayCommand((p) => cancelHandler(this));
            _dialogCoordinator = dialogCoordinator;

            // Check for a valid license
            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
            _ = Task.Run(OnDialogVisibleAsync);
        }

        /// <summary>
        /// A null event argument is ignored, so IsLicenseValid keeps its previous value.
        /// </summary>
        private void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs e)
        {
            // Double check if the event is invoked.
            if (e is null) return;
            IsLicenseValid = e.IsLicenseValid;
        }
        #endregion

        #region Commands
        /// <summary>
        /// There is no can-execute check, so Save is enabled even with no configuration selected.
        /// </summary>
        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Runs on the thread pool from either constructor; no exception handling is done here.
        /// </summary>
        async Task OnDialogVisibleAsync()
        {
            List<Printer3dSlicerConfig> configs = await DatabaseHandler.Instance.GetSlicerConfigsWithChildrenAsync();
            // Update UI
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                // A null result from the database becomes an empty collection, so Configs never
                // turns null.
                Configs = new ObservableCollection<Printer3dSlicerConfig>(configs ?? new List<Printer3dSlicerConfig>());
            });
        }
        #endregion
    }
}
