/*
 * Holds app-wide view-model state: policy flags that gate renaming and editing, the currently
 * selected entity of each kind, and the Firebase remote configuration and token. Each
 * [ObservableProperty] partial property is completed by the CommunityToolkit source generator,
 * which raises change notifications so bound views update when a selection is replaced. When
 * navigation passes query parameters, ApplyQueryAttributes reads a "user-info" entry and, if it
 * holds a Firebase UserCredential, stores it as CurrentUser and announces the change.
 */
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using Firebase.Auth;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Services;
using PrintCostCalculator3d.Views;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels;
public partial class AppViewModel : BaseViewModel, IQueryAttributable {
	// members

	#region Policies
	private bool disableRenameItemsAndUsages = true;
	/// <summary>
	/// Every flag in this group is initialised to true, so each rename or edit starts out disabled
	/// until something sets the flag to false.
	/// </summary>
	private bool disableRenameMaterials = true;
	private bool disableRenameMaterialTypes = true;
	private bool disableRenameProcedureAdditions = true;
	private bool disableRenameProcedureCalculationParameters = true;
	private bool disableRenameStorageLocations = true;
	private bool disableRenameStorageItems = true;
	private bool disableRenameStorages = true;
	private bool disableRenameFiles = true;
	private bool disableEditHourlyMachineRates = true;
	private bool disableEditCalculationProfiles = true;
	private bool disableEditPrinters = true;
	private bool disableEditWorksteps = true;
	private bool disableEditWorkstepCategories = true;
	private bool disableEditCalculations = true;
	private bool disableEditManufacturers = true;
	private bool disableRenamePresetWorksteps = true;
	private bool disableRenamePresetConsumptions = true;
	private bool disableRenamePresetCustomers = true;
	private bool disableRenamePresetEnergyCosts = true;
	private bool disableRenamePresetManufacturers = true;
	private bool disableRenamePresetMaterials = true;
	private bool disableRenamePresetMaintenance = true;
	private bool disableRenamePresetPrinters = true;
	private bool disableRenamePresetPrints = true;
	/// <summary>
	/// These two flags have no initialiser, so they default to false and editing customers and
	/// storages starts out enabled.
	/// </summary>
	private bool disableEditCustomers;
	private bool disableEditStorages;
	#endregion

	#region Firebase
	/// <summary>
	/// An awaitable callback with no initialiser here, so it is null until a caller or derived
	/// class assigns a handler.
	/// </summary>
	protected System.Func<Task> OnDataChanged;
	#endregion

	/// <summary>
	/// Starts true like the other rename flags, so renaming preset calculation profiles starts out
	/// disabled.
	/// </summary>
	private bool disableRenamePresetCalculationProfiles = true;

	// properties
	#region Selection properties
	[ObservableProperty]
	public partial Printer3d SelectedPrinter { get; set; } = new();

	/// <summary>
	/// Each selection starts as a new empty instance instead of null, so bindings have an object to
	/// read before the user picks anything.
	/// </summary>
	[ObservableProperty]
	public partial Manufacturer SelectedManufacturer { get; set; } = new();

	[ObservableProperty]
	public partial Material3d SelectedMaterial { get; set; } = new();

	[ObservableProperty]
	public partial Workstep SelectedWorkstep { get; set; } = new();

	[ObservableProperty]
	public partial WorkstepUsage SelectedWorkstepUsage { get; set; } = new();

	[ObservableProperty]
	public partial WorkstepCategory SelectedWorkstepCategory { get; set; } = new();

	[ObservableProperty]
	public partial HourlyMachineRate SelectedHourlyMachineRate { get; set; } = new();

	[ObservableProperty]
	public partial Print3dInfo SelectedPrintInfo { get; set; } = new();

	[ObservableProperty]
	public partial File3d SelectedStlFile { get; set; } = new();

	[ObservableProperty]
	public partial File3d SelectedFile3d { get; set; } = new();

	[ObservableProperty]
	public partial Customer3d SelectedCustomer { get; set; } = new();

	[ObservableProperty]
	public partial Calculation3dEnhanced SelectedCalculation3d { get; set; } = new();

	[ObservableProperty]
	public partial Calculation3dProfile SelectedCalculationProfile { get; set; } = new();

	[ObservableProperty]
	public partial Item3d SelectedItem3d { get; set; } = new();

	[ObservableProperty]
	public partial Item3dUsage SelectedItemUsage { get; set; } = new();

	[ObservableProperty]
	public partial ProcedureAddition SelectedProcedureAddition { get; set; } = new();

	[ObservableProperty]
	public partial ProcedureCalculationParameter SelectedProcedureCalculationParameter { get; set; } = new();

	[ObservableProperty]
	public partial Storage3d SelectedStorage { get; set; } = new();

	[ObservableProperty]
	public partial Storage3dLocation SelectedStorageLocation { get; set; } = new();

	[ObservableProperty]
	public partial Storage3dItem SelectedStorageItem { get; set; } = new();

	[ObservableProperty]
	public partial Storage3dTransaction SelectedStorageItemTransaction { get; set; } = new();

	[ObservableProperty]
	public partial Calculation3dProfile SelectedPreset { get; set; } = new();

	/// <summary>
	/// An int, so it starts at 0 before any preset type is chosen.
	/// </summary>
	[ObservableProperty]
	public partial int SelectedPresetType { get; set; } = default;

	#endregion

	#region FireBase

	/// <summary>
	/// Starts as an empty instance, so bindings have an object to read before any configuration is
	/// assigned.
	/// </summary>
	[ObservableProperty]
	public partial FirebaseRemoteConfig FirebaseRemoteConfig { get; set; } = new();

	/// <summary>
	/// Starts as an empty string rather than null, so code reading it before a token arrives gets a
	/// non-null value.
	/// </summary>
	[ObservableProperty]
	public partial string CurrentFireBaseToken { get; set; } = string.Empty;
	#endregion

	/// <summary>
	/// Called with the navigation query dictionary; only the "user-info" key is read, and any other
	/// entries are ignored.
	/// </summary>
	public void ApplyQueryAttributes(IDictionary<string, object> query) {

		// TryGetValue leaves state untouched when the key is absent instead of throwing.
		if (query.TryGetValue("user-info", out object result)) { // We got a parameter
			// The type pattern rejects both null and values that are not a UserCredential, so only
			// a real credential replaces CurrentUser.
			if (result is UserCredential userCredential) {
				this.CurrentUser = userCredential;
				// Raises the change notification explicitly after the assignment so views bound to
				// CurrentUser re-read it.
				OnPropertyChanged(nameof(CurrentUser));
			}
		}
	}
}
