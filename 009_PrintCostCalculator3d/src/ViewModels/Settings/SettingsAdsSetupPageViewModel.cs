/*
 * Shows the ads settings, reading them from SettingsApp when the view model is built and again
 * whenever the Firebase handler reports changed user data. The finalizer removes that
 * subscription.
 */
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using System;
using TelmeNia.Shared.Core.Dispatch;

namespace PrintCostCalculator3d.ViewModels.Settings
{
    public class SettingsAdsSetupPageViewModel : AppViewModel
    {
		#region Constructor
		public SettingsAdsSetupPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
		{
			Dispatcher = dispatcher;
			Provider = provider;
			FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;

			LoadSettings();

			RegisterMessages();
		}

		~SettingsAdsSetupPageViewModel()
		{
			FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
		}
		#endregion

		#region Methods

		void LoadSettings()
		{
			base.LoadSettings();

			// IsLoading brackets the reads so that change handlers which check it do not write the
			// values back.
			IsLoading = true;
			ShowPersonalizedAds = SettingsApp.Privacy_AllowPersonalizedAds;
			ShowBannerAdTop = SettingsApp.Ads_ShowBannerAdTop;
			IsLoading = false;
		}

		#region Events
		void Instance_UserDataChanged(object? sender, EventArgs e)
		{
			base.Instance_UserDataChanged(sender, e);
			// The reload goes through DispatchManager and runs only for UserDataChangedEventArgs.
			// Other event arguments get just the base handling.
			DispatchManager.Instance.Dispatch(() =>
			{
				if (e is UserDataChangedEventArgs args)
				{
					LoadSettings();
				}
			});
		}

		#endregion
		#endregion
	}
}
