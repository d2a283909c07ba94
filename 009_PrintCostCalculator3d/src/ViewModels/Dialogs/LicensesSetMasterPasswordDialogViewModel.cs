/*
 * Backs a dialog where a master password is typed twice. Whenever either SecureString property is
 * assigned, both entries are checked again, which sets an empty flag and a match flag. Save and
 * Cancel pass this view model to callbacks supplied by the caller.
 */
using TelmeNia.Core.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;
using PrintCostCalculator3d.Utilities;
using System.Security;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels.Dialogs
{
    public partial class LicensesSetMasterPasswordDialogViewModel : ViewModelBase
    {
        #region Properties

        [ObservableProperty]
        private bool isRepeatPasswordsEqual;

        [ObservableProperty]
        private SecureString password = new SecureString();

        [ObservableProperty]
        private SecureString passwordRepeat = new SecureString();

        [ObservableProperty]
        private bool isPasswordEmpty = true;

        #endregion

        #region Commands

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }

        #endregion

        #region Constructor

        public LicensesSetMasterPasswordDialogViewModel(

            Action<LicensesSetMasterPasswordDialogViewModel> saveCommand,
            Action<LicensesSetMasterPasswordDialogViewModel> cancelHandler
            )
        {
            #region Commands
            // Both commands pass the whole view model, so the caller reads Password and the two
            // flags itself to decide what to do.
            SaveCommand = new RelayCommand(p => { saveCommand(this); });
            CancelCommand = new RelayCommand(p => { cancelHandler(this); });
            #endregion
        }

        #endregion

        #region Methods

        void ValidatePassword()
        {
            // The flag is true if either entry is null or zero-length. For example, a Password of
            // length 4 with a PasswordRepeat of length 0 gives true, which makes the match flag on
            // the next line false.
            IsPasswordEmpty = Password == null || Password.Length == 0 || PasswordRepeat == null || PasswordRepeat.Length == 0;
            IsRepeatPasswordsEqual = !IsPasswordEmpty && SecureStringHelper.ConvertToString(Password).Equals(SecureStringHelper.ConvertToString(PasswordRepeat));
        }

        #endregion

        /// <summary>
        /// The generated setters call these hooks only when the property gets a different instance.
        /// Appending characters to the existing SecureString does not trigger them.
        /// </summary>
        partial void OnPasswordChanged(SecureString value)
        {
            ValidatePassword();
        }
        partial void OnPasswordRepeatChanged(SecureString value)
        {
            ValidatePassword();
        }
    }
}
