/*
 * Sets up the application-wide view model. It holds the backing collections, picker lists, sort
 * descriptors and search texts that the views bind to, and it wires the model to the shared
 * Firebase handler and the message bus. Both constructors run Initialize, which fills the picker
 * lists, loads settings, registers for user-change messages and subscribes to the handler's user
 * and user-data events. Those events are passed through DispatchManager, where they update login
 * state, reapply theme and language from reloaded settings, and send a UserChangedMessage that
 * this same instance receives. The commands at the end load Firebase data away from the UI thread,
 * open terms pages and navigate to the Firebase modal and auth pages.
 */
using PrintCostCalculator3d.Views.Modals;
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Firebase.Auth;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Messages;
using PrintCostCalculator3d.Utilities;
using Syncfusion.Maui.DataSource;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace PrintCostCalculator3d.ViewModels
{
	public partial class AppViewModel : BaseViewModel, IQueryAttributable
	{
		#region Properties -> Backing
		ObservableCollection<File3d> _pendingFile3ds = [];
		List<Calculation3dEnhanced> _unFilteredCalculations = [];

		Guid CalurationSelection = Guid.Empty;
		Guid StorageCalurationSelection = Guid.Empty;
		Guid PrintCalculationSelection = Guid.Empty;
		Guid MaintenanceCalurationSelection = Guid.Empty;

		IList CalculationGroupByColumnCollection = new ArrayList();
		IList CalculationSortByColumnCollection = new ArrayList();
		IList ItemGroupByColumnCollection = new ArrayList();
		IList ItemSortByColumnCollection = new ArrayList();

		IList MaintenanceGroupByColumnCollection = new ArrayList();
		IList MaintenanceSortByColumnCollection = new ArrayList();

		IList StorageGroupByColumnCollection = new ArrayList();

		/// <summary>
		/// Every list starts sorted in descending order. The calculation, item, maintenance,
		/// storage and storage-item lists sort on Name, while the three procedure descriptors below
		/// sort on Workstep, Item and Name.
		/// </summary>
		SortDescriptor CalculationsSortDescriptor = new()
		{
			Direction = ListSortDirection.Descending,
			PropertyName = "Name"
		};
		SortDescriptor ItemsSortDescriptor = new()
		{
			Direction = ListSortDirection.Descending,
			PropertyName = "Name"
		};
		SortDescriptor MaintenanceSortDescriptor = new()
		{
			Direction = ListSortDirection.Descending,
			PropertyName = "Name"
		};
		SortDescriptor StorageSortDescriptor = new()
		{
			Direction = ListSortDirection.Descending,
			PropertyName = "Name"
		};
		SortDescriptor StorageItemsSortDescriptor = new()
		{
			Direction = ListSortDirection.Descending,
			PropertyName = "Name"
		};
		SortDescriptor ProcedureCalculationsSortDescriptor = new()
		{
			Direction = ListSortDirection.Descending,
			PropertyName = "Workstep"
		};
		SortDescriptor ProcedureInputsSortDescriptor = new()
		{
			Direction = ListSortDirection.Descending,
			PropertyName = "Item"
		};
		SortDescriptor ProcedurePrintInfosSortDescriptor = new()
		{
			Direction = ListSortDirection.Descending,
			PropertyName = "Name"
		};

		string _currentDbFilePath = string.Empty;

		bool AdditionalMachineHourRatesEnabled = true;

		string _calculationsSearchText = string.Empty;
		string _itemsSearchText = string.Empty;
		string _materialsSearchText = string.Empty;
		string _printersSearchText = string.Empty;
		string _storageSearchText = string.Empty;
		string _maintenanceSearchText = string.Empty;

		ObservableCollection<Calculation3dEnhanced> calculations = [];
		ObservableCollection<Customer3d> customer3ds = [];
		ObservableCollection<Manufacturer> manufacturers = [];
		ObservableCollection<Printer3d> printer3ds = [];
		ObservableCollection<Material3d> material3ds = [];
		ObservableCollection<Material3dType> material3DTypes = [];
		ObservableCollection<Workstep> workstepes = [];
		ObservableCollection<WorkstepCategory> workstepCategories = [];
		ObservableCollection<HourlyMachineRate> hourlyMachineRates = [];
		ObservableCollection<File3d> file3ds = [];
		ObservableCollection<Print3dInfo> print3dInfos = [];
		ObservableCollection<Calculation3dProfile> calculation3dProfiles = [];
		ObservableCollection<Item3d> item3ds = [];
		ObservableCollection<Storage3d> storage3ds = [];
		ObservableCollection<Storage3dLocation> storage3dLocations = [];
		ObservableCollection<Storage3dItem> storage3dItems = [];
		ObservableCollection<Storage3dTransaction> storage3dtransactions = [];
		ObservableCollection<ProcedureAddition> procedureAdditions = [];
		ObservableCollection<ProcedureCalculationParameter> procedureCalculationParameters = [];
		ObservableCollection<Print3dInfo> procedurePrintInfos = [];
		ObservableCollection<Maintenance3d> maintenance3dInfos = [];
		ObservableCollection<CustomAddition> fixedAdditions = [];

		ObservableCollection<IPrint3dServerClient> print3dServerClients = [];

		/// <summary>
		/// Each picker source is built from every declared enum value, in declaration order, once
		/// per instance.
		/// </summary>
		ObservableCollection<Printer3dType> printer3dTypes = new(Enum.GetValues(typeof(Printer3dType)).Cast<Printer3dType>().ToList());
		/// <summary>
		/// Distinct collapses enum members that share a numeric value, so two names for one value
		/// appear only once in the picker.
		/// </summary>
		ObservableCollection<Material3dFamily> material3dFamilies = new(Enum.GetValues(typeof(Material3dFamily)).Cast<Material3dFamily>().Distinct().ToList());
		ObservableCollection<Unit> units = new(Enum.GetValues(typeof(Unit)).Cast<Unit>().ToList());
		ObservableCollection<ProcedureAdditionTarget> procedureAdditionTargets = new(Enum.GetValues(typeof(ProcedureAdditionTarget)).Cast<ProcedureAdditionTarget>().ToList());
		/// <summary>
		/// Unlike the lists around it, this one offers only these two server targets rather than
		/// the whole enum.
		/// </summary>
		ObservableCollection<Print3dServerTarget> print3DServerTargets = [Print3dServerTarget.RepetierServerPro, Print3dServerTarget.Moonraker];
		ObservableCollection<ProcedureCalculationType> procedureCalculationTypes = new(Enum.GetValues(typeof(ProcedureCalculationType)).Cast<ProcedureCalculationType>().ToList());
		ObservableCollection<CalculationType> calculationTypes = new(Enum.GetValues(typeof(CalculationType)).Cast<CalculationType>().ToList());
		ObservableCollection<WorkstepType> workstepTypes = new(Enum.GetValues(typeof(WorkstepType)).Cast<WorkstepType>().ToList());
		ObservableCollection<Material3d> filteredMaterial3ds = [];
		ObservableCollection<Material3dType> filteredMaterial3DTypes = [];
		ObservableCollection<Printer3d> filteredPrinter3ds = [];
		ObservableCollection<TelmeNia.Shared.Core.Theme.ColorInfo> colorInfoCollection = [];
		ObservableCollection<Manufacturer> filteredManufacturers = [];
		#endregion

		#region Constructor
		/// <summary>
		/// The two overloads differ only in whether an update manager is passed to the base
		/// constructor, and each then runs the same Initialize.
		/// </summary>
		public AppViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
		{
			Initialize();
		}
		public AppViewModel(IDispatcher dispatcher, IServiceProvider provider, TelmeNia.Shared.Core.Licensing.Interfaces.IAppUpdateManager updater) : base(dispatcher, provider, updater)
		{
			Initialize();
		}
		/// <summary>
		/// Runs setup in a fixed order: picker lists, stored settings, message registration, then
		/// Firebase wiring. Each call adds another subscription to the two Firebase events, so a
		/// handler runs once for every call made.
		/// </summary>
		internal void Initialize()
		{
			// The picker lists the views bind are the enum lists above.
			(PrinterTypes, MaterialFamilies, Units, Targets, PrintServerTargets, Types, CalculationTypes, WorkstepTypes) =
				(printer3dTypes, material3dFamilies, units, procedureAdditionTargets, print3DServerTargets, procedureCalculationTypes, calculationTypes, workstepTypes);
			LoadSettings();
			RegisterMessages();
			InitializeFirebase();
		}
		/// <summary>
		/// When no handler instance exists, nothing is subscribed and IsLoggedIn and CurrentUser
		/// keep their values. A missing config is replaced by the default before subscribing, and
		/// login state is read from a user already present, so an existing session shows as logged
		/// in without waiting for an event.
		/// </summary>
		protected void InitializeFirebase()
		{
			if (FirebaseHandler.Instance is not null)
			{
				if (FirebaseHandler.Instance.Config is null)
					FirebaseHandler.Instance.UseDefaultConfig();
				FirebaseHandler.Instance.CurrentUserChanged += Instance_CurrentUserChanged;
				FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
				IsLoggedIn = FirebaseHandler.Instance.CurrentUser is not null;
				CurrentUser = FirebaseHandler.Instance.CurrentUser;
			}
		}
		/// <summary>
		/// The work runs through DispatchManager, and event args of any other type are ignored. The
		/// message sent here is picked up by the registration in RegisterMessages, which dispatches
		/// OnUserChangedMessageReceived with the same user.
		/// </summary>
		protected void Instance_CurrentUserChanged(object? sender, EventArgs e)
		{
			DispatchManager.Instance.Dispatch(() =>
			{
				if (e is CurrentUserChangedEventArgs args)
				{
					CurrentUser = args.User;
					IsLoggedIn = args.LoggedIn;
					// has to be changed via the main thread!
					WeakReferenceMessenger.Default.Send(new UserChangedMessage(CurrentUser!));
				}
			});
		}

		protected void Instance_UserDataChanged(object? sender, EventArgs e)
		{
			DispatchManager.Instance.Dispatch(() =>
			{
				if (e is UserDataChangedEventArgs { } args)
				{
					// On load after login, the local preferences are overwritten automatically!
					LoadSettings();
					// For example, DeviceDefault true gives Unspecified and follows the system
					// theme whatever Darkmode says. DeviceDefault false with Darkmode true gives
					// Dark, and with Darkmode false gives Light.
					ThemeManager.Instance.ApplyTheme(
						DeviceDefault ? AppTheme.Unspecified : Darkmode ? AppTheme.Dark : AppTheme.Light,
						Application.Current);
					// Those settings can be changed, which is why they do not require to be reset
					if (!string.IsNullOrEmpty(HexCode))
					{
						// The same resolved theme is applied to the app resources and to the
						// platform, and only when a colour code is stored.
						ThemeManager.Instance.UpdatePrimaryThemeColor(ThemeManager.Instance.FindThemeOrDefault(HexCode), Application.Current);
						ThemeManager.Instance.UpdatePlatformThemeColor(ThemeManager.Instance.FindThemeOrDefault(HexCode));
					}
					if (!string.IsNullOrEmpty(CultureCode))
					{
						// Only a changed code triggers work. For example, a stored "de-DE" that is
						// missing from Languages falls back to "en-US". If neither exists,
						// CurrentLanguage becomes null and neither the localization change nor the
						// restart flag happens.
						if (CurrentLanguage?.Code != CultureCode)
						{
							CurrentLanguage = Languages?.FirstOrDefault(cc => cc.Code == CultureCode) ?? Languages?.FirstOrDefault(cc => cc.Code == "en-US");
							if (CurrentLanguage is not null)
							{
								LocalizationManager?.Change(CurrentLanguage);
								RestartRequired = true;
							}
						}
					}
				}
			});
		}
		/// <summary>
		/// The IsRegistered guard keeps repeated calls from registering twice, which
		/// WeakReferenceMessenger rejects with an exception.
		/// </summary>
		void RegisterMessages()
		{
			base.RegisterMessages();
			if (!WeakReferenceMessenger.Default.IsRegistered<UserChangedMessage>(this))
			{
				WeakReferenceMessenger.Default.Register<UserChangedMessage>(this, (r, m) =>
				{
					try
					{
						// The event is logged locally only, since sendToFirebase is false. Any
						// exception from logging or dispatching is caught and logged, so it does
						// not reach the sender.
						EventManager.Instance.LogEvent(new() { Message = $"WeakReferenceMessenger received from {r}: (message =>  {m})", SourceName = "UserChangedMessage" }, sendToFirebase: false);
						DispatchManager.Instance.Dispatch(() => OnUserChangedMessageReceived(m.Value));
					}
					catch (Exception ex) { EventManager.Instance.LogError(ex); }
				});
			}
		}
		/// <summary>
		/// Removes the two handlers that InitializeFirebase added.
		/// </summary>
		~AppViewModel()
		{
			FirebaseHandler.Instance.CurrentUserChanged -= Instance_CurrentUserChanged;
			FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
		}

		/// <summary>
		/// Forwards any change inside the collection as a change of the Calculations property
		/// itself, so bindings to that property read it again.
		/// </summary>
		protected void Calculations_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged(nameof(Calculations));
		}
		#endregion

		#region FIrabse
		/// <summary>
		/// The flag check makes a second call return at once while a load is in progress. The flag
		/// and busy state are set through an awaited dispatch, so they are in place before loading
		/// begins.
		/// </summary>
		[RelayCommand]
		protected async Task LoadDataFromFirebase()
		{
			try
			{
				if (IsLoadingFirebase)
					return;
				await DispatchManager.Instance.DispatchAsync(() =>
				{
					IsLoadingFirebase = true;
					SetBusy();
				});
				EventManager.Instance.LogInfo(new() { Message = $"{AppInfo.Current.Name}: Items loading from firebase started at {DateTime.Now}", SourceName = "LoadDataFromFirebase" });
				// On the main thread the load is moved to the thread pool so the UI stays
				// responsive; from any other thread it is awaited directly.
				if (MainThread.IsMainThread)
					await Task.Run(OnLoadDataFromFirebaseAsync);
				else
					await OnLoadDataFromFirebaseAsync();
			}
			catch (Exception ex) { EventManager.Instance.LogError(ex); }
			// Because the catch swallows errors, this reset runs after success and failure alike.
			// It is queued and not awaited.
			DispatchManager.Instance.Dispatch(() =>
			{
				IsLoadingFirebase = false;
				SetBusy(false);
			});
		}

		/// <summary>
		/// Each of these three commands opens a fixed terms page through ConfirmExternalUriHelper
		/// and returns that helper's result.
		/// </summary>
		[RelayCommand]
		protected async Task<bool> OpenFirebaseTermsOfService()
		{
			return await ConfirmExternalUriHelper.OpenExternalUriAsync("https://firebase.google.com/terms");
		}
		[RelayCommand]
		protected async Task<bool> OpenFirebaseTermsOfDataProcessing()
		{
			return await ConfirmExternalUriHelper.OpenExternalUriAsync("https://firebase.google.com/terms/data-processing-terms");
		}
		[RelayCommand]
		protected async Task<bool> OpenFirebaseTermsOfRealtimeDatabase()
		{
			return await ConfirmExternalUriHelper.OpenExternalUriAsync("https://firebase.google.com/terms/service-level-agreement");
		}
		/// <summary>
		/// The page type name serves as the navigation route, and the navigator's result is
		/// returned.
		/// </summary>
		[RelayCommand]
		protected async Task<bool> ShowFirebaseSettings()
		{
			return await ShellNavigator.Instance.GoToAsync(nameof(FirebaseSettingsModalPage));
		}
		[RelayCommand]
		protected async Task<bool> ShowFirebaseAccount()
		{
			return await ShellNavigator.Instance.GoToAsync(nameof(FirebaseAccountModalPage));
		}

		/// <summary>
		/// Login and register both lead to the same auth page. GoToAuthPage's task is returned
		/// without being awaited here.
		/// </summary>
		[RelayCommand]
		protected Task<bool> LoginFirebase()
		{
			return GoToAuthPage();
		}

		[RelayCommand]
		protected Task<bool> RegisterFirebase()
		{
			return GoToAuthPage();
		}
		#endregion

	}
}
