/*
 * Lets the user pick which page the app opens on. The choices come from ShellNavigator's list of
 * entry pages and the current pick from SettingsApp. Both are reloaded when the Firebase handler
 * reports changed user data, and a new pick is stored and saved straight away.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using System;
using System.Collections.Generic;
using TelmeNia.Maui;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;

namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsAppEntryPointPageViewModel : AppViewModel
	{
		#region Constructor
		public SettingsAppEntryPointPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
		{
			this.Dispatcher = dispatcher;
			this.Provider = provider;
			FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;

			LoadSettings();

			this.RegisterMessages();
		}

		~SettingsAppEntryPointPageViewModel()
		{
			FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
		}
		#endregion

		#region Properties

		[ObservableProperty]
		string appEntryPoint = string.Empty;
		/// <summary>
		/// Skipped while IsLoading is set, so a reload does not save the value it has just read.
		/// </summary>
		partial void OnAppEntryPointChanged(string value)
		{
			if (!IsLoading)
			{
				SettingsApp.Theme_AppEntryPoint = value;
				MauiSettingsGeneric<SettingsApp>.SaveSetting<string>(setting => SettingsApp.Theme_AppEntryPoint);
			}
		}
		[ObservableProperty]
		List<string> availableEntryPoints = [];
		#endregion

		#region Methods

		void LoadSettings()
		{
			base.LoadSettings();

			IsLoading = true;
			// The choices are assigned before the current entry point, so the list is already in
			// place when the selection is set.
			AvailableEntryPoints = ShellNavigator.Instance.AvailableEntryPages;
			AppEntryPoint = SettingsApp.Theme_AppEntryPoint;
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
		#endregion
		#endregion
	}
}
