/*
 * Wraps a single RepetierMessage so a MahApps dialog can bind to it, and keeps IsLicenseValid in
 * step with LicenseManager. Save and Cancel are relay commands that pass this view model to the
 * callbacks the caller supplies, so the caller decides what to do with the message.
 */
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.Models.Events;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;

using PrintCostCalculator3d.Resources.Localization;
using TelmeNia.API.Repetier.Models;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class RepetierMessageDialogViewModel : ViewModelBase
    {
        #region Members

        readonly IDialogCoordinator _dialogCoordinator;
        #endregion
        #region Constructor

        /// <summary>
        /// The Message property generated from the message field is what the caller's callbacks
        /// usually read back.
        /// </summary>
        public RepetierMessageDialogViewModel(Action<RepetierMessageDialogViewModel> saveCommand, Action<RepetierMessageDialogViewModel> cancelHandler, RepetierMessage message, IDialogCoordinator? dialogCoordinator = null)
        {
            // Both commands ignore their parameter and hand over the whole view model.
            SaveCommand = new RelayCommand(p =>
            {
                saveCommand.Invoke(this);
            });
            CancelCommand = new RelayCommand(p =>
            {
                cancelHandler.Invoke(this);
            });

            // Falls back to the shared MahApps coordinator when none is injected.
            _dialogCoordinator = dialogCoordinator ?? DialogCoordinator.Instance;
            IsLicenseValid = LicenseManager.LicensesIsValid;
            // The initial value comes from LicenseManager first, and the subscription then carries
            // later changes into the bound property.
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
            try
            {
                this.Message = message;
                // Any exception from the assignment or logging is logged and swallowed, so the
                // constructor still returns normally.
                LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventViewInitFormated, GetType().Name));
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc, false);
            }
        }

        private void LicenseManager_OnLicenseStateChanged(object? sender, LicenseStateChangedEventArgs e)
        {
            if (e is null) return;
            if (e is not null) IsLicenseValid = e.IsLicenseValid;
        }

        #endregion

        #region Properties

        #region Message
        [ObservableProperty]
        RepetierMessage message;

        public ICommand SaveCommand
        {
            get;
        }

        public ICommand CancelCommand
        {
            get;
        }
        #endregion
        #endregion
    }
}
