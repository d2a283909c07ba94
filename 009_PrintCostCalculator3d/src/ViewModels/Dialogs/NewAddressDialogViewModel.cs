/*
 * Backs a dialog that creates or edits a postal address. The constructor records whether an
 * existing Address was passed, takes its id or a new one, and copies its fields into observable
 * properties. License validity is read from LicenseManager at the start and then tracked through
 * its change event. Save is enabled only while street, zip and city are filled in. Both commands
 * pass this view model to callbacks from the caller, which read the entered values.
 */
using TelmeNia.Print3d.SQLite.CustomerAdditions;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Events;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels.Dialogs
{
    public partial class NewAddressDialogViewModel : ViewModelBase
    {
        #region Properties
        private readonly IDialogCoordinator _dialogCoordinator;

        [ObservableProperty]
        private bool isEdit;

        /// <summary>
        /// The constructor overwrites this with the passed address's id when editing, or with
        /// another new Guid otherwise, so a new address has its id before it is saved.
        /// </summary>
        [ObservableProperty]
        private Guid id = Guid.NewGuid();

        [ObservableProperty]
        private string supplement = string.Empty;

        [ObservableProperty]
        private string street = string.Empty;

        [ObservableProperty]
        private string zip = string.Empty;

        [ObservableProperty]
        private string city = string.Empty;

        [ObservableProperty]
        private string countryCode = string.Empty;

        #endregion

        #region Commands

        public ICommand SaveCommand { get; set; }
        public ICommand CancelCommand { get; }

        #endregion

        #region Constructor

        public NewAddressDialogViewModel(

            Action<NewAddressDialogViewModel> saveCommand,
            Action<NewAddressDialogViewModel> cancelHandler,
            IDialogCoordinator dialogCoordinator,
            Address? address = null
            )
        {
            #region Commands
            // The second lambda is the can-execute predicate, which the command consults to enable
            // or disable Save.
            SaveCommand = new RelayCommand(p => { saveCommand(this); }, p => SaveCommand_CanExecute());
            CancelCommand = new RelayCommand(p => { cancelHandler(this); });
            #endregion

            #region DialogSpecific
            _dialogCoordinator = dialogCoordinator;
            #endregion

            #region Settings
            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
            #endregion

            // A null address means a new entry with every field left empty; otherwise LoadItem
            // fills the fields.
            IsEdit = address != null;
            try
            {
                Id = address?.Id ?? Guid.NewGuid();
                if (IsEdit)
                    LoadItem(address!);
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
            if (e is null)
                return;
            IsLicenseValid = e.IsLicenseValid;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Copies only the five text fields; IsEdit and Id are set by the constructor.
        /// </summary>
        void LoadItem(Address address)
        {
            Supplement = address.Supplement;
            Street = address.Street;
            Zip = address.Zip;
            City = address.City;
            CountryCode = address.CountryCode;
        }

        bool SaveCommand_CanExecute()
        {
            // Supplement and CountryCode are optional. For example, Street "Main St", Zip "" and
            // City "Berlin" return false until a zip is entered. A value made only of spaces
            // counts as filled, because IsNullOrEmpty does not trim.
            return !string.IsNullOrEmpty(Street) && !string.IsNullOrEmpty(Zip) && !string.IsNullOrEmpty(City);
        }

        async Task OnDialogVisibleAsync()
        {
            Address? address = await DatabaseHandler.Instance.GetAddressWithChildrenAsync(Id);
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                LoadItem(address);
            });
        }

        #endregion
    }
}
