/*
 * View model for the support FAQ page. Its constructor only stores the dispatcher and service
 * provider it receives.
 */
namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsSupportFAQPageViewModel : BaseViewModel
    {

        #region Constructor
        public SettingsSupportFAQPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
        }
        #endregion

    }
}
