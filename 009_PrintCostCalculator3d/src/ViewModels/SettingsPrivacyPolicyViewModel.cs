using System.Windows;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Utilities;

namespace PrintCostCalculator3d.ViewModels
{
    /// <summary>
    /// View model for the privacy policy settings page, with hooks the view calls when shown or
    /// hidden.
    /// </summary>
    public class SettingsPrivacyPolicyViewModel : ViewModelBase
    {
        private readonly IDialogCoordinator _dialogCoordinator;

        /// <summary>
        /// Stores the given dialog coordinator as it is; a null instance is accepted here without a
        /// check.
        /// </summary>
        public SettingsPrivacyPolicyViewModel(IDialogCoordinator instance)
        {
            _dialogCoordinator = instance;
        }


        /// <summary>
        /// Method is called when the View becomes visible to the user
        /// </summary>
        public void OnViewVisible()
        {
            
        }

        /// <summary>
        /// Method is called when the View is hidden from the user
        /// </summary>
        public void OnViewHide()
        {
            
        }
    }
}
