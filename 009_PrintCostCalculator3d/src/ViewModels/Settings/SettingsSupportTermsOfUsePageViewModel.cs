/*
 * View model for the terms-of-use support page. Its constructor only stores the dispatcher and
 * service provider it is given.
 */
namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsSupportTermsOfUsePageViewModel : BaseViewModel
    {

        #region Constructor
        public SettingsSupportTermsOfUsePageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
        }
        #endregion
    }
}
