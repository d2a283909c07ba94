/*
 * Backs the Android-only setting that disables the back button. The toggle is loaded from
 * SettingsApp at construction, on later appearances and on user-data changes. Each change the user
 * makes is written back and saved at once.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using System;
using TelmeNia.Maui;
using TelmeNia.Shared.Core.Dispatch;

namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsAndroidSpecificPageViewModel : AppViewModel
	{
		#region Constructor
		public SettingsAndroidSpecificPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
		{
			Dispatcher = dispatcher;
			Provider = provider;
			FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
			LoadSettings();
		}

		~SettingsAndroidSpecificPageViewModel()
		{
			FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
		}
		#endregion

		#region Properties

		[ObservableProperty]
		bool disableBackButton;
		/// <summary>
		/// Runs after every change of DisableBackButton. While IsLoading is true the value came
		/// from SettingsApp itself, so nothing is saved.
		/// </summary>
		partial void OnDisableBackButtonChanged(bool value)
		{
			if (!IsLoading)
			{
				SettingsApp.Android_DisableBackButton = value;
				MauiSettingsGeneric<SettingsApp>.SaveSetting<bool>(setting => SettingsApp.Android_DisableBackButton);
			}
		}

		#endregion

		#region Methods

		void LoadSettings()
		{
			base.LoadSettings();

			IsLoading = true;
			DisableBackButton = SettingsApp.Android_DisableBackButton;
			IsLoading = false;
		}

		#region Events
		void Instance_UserDataChanged(object? sender, EventArgs e)
		{
			base.Instance_UserDataChanged(sender, e);
			DispatchManager.Instance.Dispatch(() =>
			{
				if (e is UserDataChangedEventArgs args)
				{
					LoadSettings();
				}
			});
		}
		/// <summary>
		/// The first appearance skips the reload because the constructor has just loaded the
		/// settings. The dispatched block after the try clears IsStartUp and the busy state even
		/// when an error was logged.
		/// </summary>
		public void OnAppearing()
		{
			try
			{
				base.OnAppearing();
				SetBusy(true, Dispatcher);
				if (!IsStartUp)
				{
					LoadSettings();
				}
			}
			catch (Exception e)
			{
				EventLogger.EventManager.Instance.LogError(e);
			}
			DispatchManager.Instance.Dispatch(() =>
			{
				IsStartUp = false;
				SetBusy(false);
			});
		}
		#endregion

		#endregion
	}
}
