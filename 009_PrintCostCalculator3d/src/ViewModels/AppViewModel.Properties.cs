/*
 * Holds the view model's bindable state and turns property changes into side effects: writing to
 * app settings, pushing data to Firebase, and refreshing servers. Last-used IDs, the welcome flag
 * and the passphrase are written to SettingsApp only when the stored value differs, and only while
 * IsLoading is false, so values loaded at startup are not saved again. The signed-in credential is
 * unpacked into separate user fields, and the remote config sets the pro flags and the default
 * lists. Each data collection is pushed whole to Firebase when the property is assigned a new
 * collection, unless a sync is running; adding to or removing from an existing collection does not
 * run these handlers. For calculations, customers and manufacturers, the current selection is
 * saved in the AppData singleton before the list is swapped and looked up again by Id afterwards.
 */
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Models.Settings;
using System.Collections.ObjectModel;
using System.Linq;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class AppViewModel : BaseViewModel, IQueryAttributable
    {
        /// <summary>
        /// Changing this also raises a change for ShowSelectedStorageTransaction, so views bound to
        /// it update in step.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowSelectedStorageTransaction))]
        public partial Storage3dTransaction? SelectedStorageTransaction { get; set; }
            = null;
        /// <summary>
        /// Mirrors the selection into the AppData singleton so other parts of the app can read it.
        /// While IsLoading is true the singleton is left alone, so a selection made during loading
        /// does not overwrite it.
        /// </summary>
        partial void OnSelectedStorageTransactionChanged(Storage3dTransaction? value)
        {
            if (!IsLoading)
                Models.Singleton.AppData.StorageTransaction = value;
        }

        /// <summary>
        /// Id of the last printer chosen in the calculator, persisted as a string setting by the
        /// handler below.
        /// </summary>
        [ObservableProperty]
        public partial System.Guid LastPrinterId { get; set; }
           = System.Guid.Empty;

        /// <summary>
        /// Converts the Guid with its default ToString format and compares the result with the
        /// stored string. SaveSetting is called only when they differ, so setting the same printer
        /// again causes no write. The lambda names the one setting being saved. Nothing is written
        /// during loading.
        /// </summary>
        partial void OnLastPrinterIdChanged(System.Guid value)
        {
            if(!IsLoading)
            {
                string id = value.ToString();
                if (SettingsApp.Calculator_LastPrinterId != id)
                {
                    SettingsApp.Calculator_LastPrinterId = id;
                    SettingsApp.SaveSetting(setting => SettingsApp.Calculator_LastPrinterId);
                }
            }
        }

        [ObservableProperty]
        public partial System.Guid LastCustomerId { get; set; }
            = System.Guid.Empty;

        /// <summary>
        /// Same persistence pattern as the printer id. The setting is updated only outside loading
        /// and only when its string form differs from the stored value.
        /// </summary>
        partial void OnLastCustomerIdChanged(System.Guid value)
        {
            if (!IsLoading)
            {
                string id = value.ToString();
                if (SettingsApp.Calculator_LastCustomerId != id)
                {
                    SettingsApp.Calculator_LastCustomerId = id;
                    SettingsApp.SaveSetting(setting => SettingsApp.Calculator_LastCustomerId);
                }
            }
        }

        [ObservableProperty]
        public partial System.Guid LastMaterialId { get; set; }
            = System.Guid.Empty;

        /// <summary>
        /// Same persistence pattern as the printer id, applied to the last material setting.
        /// </summary>
        partial void OnLastMaterialIdChanged(System.Guid value)
        {
            if (!IsLoading)
            {
                string id = value.ToString();
                if (SettingsApp.Calculator_LastMaterialId != id)
                {
                    SettingsApp.Calculator_LastMaterialId = value.ToString();
                    SettingsApp.SaveSetting(setting => SettingsApp.Calculator_LastMaterialId);
                }
            }
        }

        [ObservableProperty]
        public partial System.Guid LastCalculationProfileId { get; set; }
            = System.Guid.Empty;

        /// <summary>
        /// Same persistence pattern as the printer id, applied to the last calculation profile
        /// setting.
        /// </summary>
        partial void OnLastCalculationProfileIdChanged(System.Guid value)
        {
            if (!IsLoading)
            {
                string id = value.ToString();
                if (SettingsApp.Calculator_LastCalculationProfileId != id)
                {
                    SettingsApp.Calculator_LastCalculationProfileId = value.ToString();
                    SettingsApp.SaveSetting(setting => SettingsApp.Calculator_LastCalculationProfileId);
                }
            }
        }

        [ObservableProperty]
        public partial Firebase.Auth.UserCredential? CurrentUser { get; set; } = null;

        /// <summary>
        /// Derives every user field from the credential at once, so the fields always describe the
        /// same sign-in. A null credential clears the strings to empty and sets IsAnonymous to
        /// true.
        /// </summary>
        partial void OnCurrentUserChanged(Firebase.Auth.UserCredential? value)
        {
            // Logged in needs all three conditions: a credential exists, its operation type is
            // SignIn, and it carries a User. A credential from any other operation type counts as
            // logged out, even when it has a user.
            IsLoggedIn = value != null && value.OperationType == Firebase.Auth.OperationType.SignIn && value?.User != null;
            UserId = value?.User?.Info?.Uid ?? string.Empty;
            UserLastName = value?.User?.Info?.LastName ?? string.Empty;
            UserFirstName = value?.User?.Info?.FirstName ?? string.Empty;
            UserDisplayName = value?.User?.Info?.DisplayName ?? string.Empty;
            UserEmail = value?.User?.Info?.Email ?? string.Empty;
            UserPhoto = value?.User?.Info?.PhotoUrl ?? string.Empty;
            // Falls back to true when there is no user, so a signed-out state is treated as
            // anonymous. Until CurrentUser first changes, the initializer value of false applies.
            IsAnonymous = value?.User?.IsAnonymous ?? true;
        }

        [ObservableProperty]
        public partial string UserFirstName { get; set; }
            = string.Empty;
        [ObservableProperty]
        public partial string UserLastName { get; set; }
           = string.Empty;

        [ObservableProperty]
        public partial string UserDisplayName { get; set; }
            = string.Empty;
        [ObservableProperty]
        public partial string UserId { get; set; }
            = string.Empty;
        [ObservableProperty]
        public partial string UserEmail { get; set; }
            = string.Empty;

        [ObservableProperty]
        public partial string UserPhoto { get; set; }
            = string.Empty;

        [ObservableProperty]
        public partial bool IsAnonymous { get; set; }
            = false;

        [ObservableProperty]
        public partial bool IsLoggedIn { get; set; }
            = false;

        /// <summary>
        /// Light mode and purchase state both raise changes for the two upgrade-availability
        /// properties, because those properties depend on these flags.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ProUpgradeAvialable))]
        [NotifyPropertyChangedFor(nameof(ProUpgradeNotAvialable))]
        public partial bool IsLightVersion { get; set; } = true;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ProUpgradeAvialable))]
        [NotifyPropertyChangedFor(nameof(ProUpgradeNotAvialable))]
        public partial bool ProUpgradeInAppPurchased { get; set; } = false;

        [ObservableProperty]
        public partial bool WelcomeWindowShown { get; set; }
            = false;
        partial void OnWelcomeWindowShownChanged(bool value)
        {
            if (!IsLoading)
            {
                if(SettingsApp.General_WelcomWindowShown != value)
                {
                    SettingsApp.General_WelcomWindowShown = value;
                    SettingsApp.SaveSetting(setting => SettingsApp.General_WelcomWindowShown);
                }
            }
        }

        [ObservableProperty]
        public partial PrintCostCalculator3d.Models.Firebase.FirebaseRemoteConfig? RemoteConfig { get; set; }

        /// <summary>
        /// Derives the edition from the remote config. A null config, or EnableProVersionFeatures
        /// false, gives IsLightVersion true and ProUpgradeInAppPurchased false.
        /// EnableProVersionFeatures true gives the reverse. A license check is then started on the
        /// thread pool and not awaited.
        /// </summary>
        partial void OnRemoteConfigChanged(PrintCostCalculator3d.Models.Firebase.FirebaseRemoteConfig? value)
        {
            IsLightVersion = !(value?.EnableProVersionFeatures ?? false);
            ProUpgradeInAppPurchased = !IsLightVersion;
            // The default lists are replaced only when a config is present. On null, the singleton
            // keeps its previous defaults while the pro flags still reset.
            if (value is not null)
            {
                // The spread syntax builds a new collection from the config list, so the singleton
                // does not share the config's collection instance.
                PrintCostCalculator3d.Models.Singleton.AppData.DefaultManufacturers = [.. value.DefaultManufacturers];
                PrintCostCalculator3d.Models.Singleton.AppData.DefaultMaterialTypes = [.. value.DefaultMaterialTypes];
                PrintCostCalculator3d.Models.Singleton.AppData.DefaultPrinters = [.. value.DefaultPrinters];
                PrintCostCalculator3d.Models.Singleton.AppData.DefaultMaterials = [.. value.DefaultMaterials];
                PrintCostCalculator3d.Models.Singleton.AppData.DefaultColors = [.. value.DefaultColors];
            }
            // Update license infos
            _ = Task.Run(CheckLicense);
        }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(PassPhraseValid))]
        public partial string? PassPhrase { get; set; }
           = null;

        partial void OnPassPhraseChanged(string? value)
        {
            // Validity is updated before the loading check, so it is correct even for values
            // loaded at startup. An empty string makes PassPhraseValid false but is still saved if
            // it differs from the stored value. Null is never saved.
            PassPhraseValid = !string.IsNullOrEmpty(value);
            if (!IsLoading && value != null)
            {
                if (SettingsApp.Firebase_PassPhrase != value)
                {
                    SettingsApp.Firebase_PassPhrase = value;
                    SettingsApp.SaveSetting(setting => SettingsApp.Firebase_PassPhrase);
                }
            }
        }

        [ObservableProperty]
        public partial bool DataSynced { get; set; }
          = false;


        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowCalculations))]
        public partial ObservableCollection<Calculation3dEnhanced>? Calculations { get; set; } = [];

        /// <summary>
        /// Runs before the backing field changes. It records the current selection in the singleton
        /// so the Changed handler can find the same item in the new list by Id.
        /// </summary>
        partial void OnCalculationsChanging(ObservableCollection<Calculation3dEnhanced>? value)
        {
            Models.Singleton.AppData.Calculation = SelectedCalculation;
        }
        /// <summary>
        /// Pushes the whole list to the cloud unless a sync is running, so lists filled by the sync
        /// itself are not sent back. The push is not awaited, so this setter never waits on the
        /// network. A null list is not pushed.
        /// </summary>
        partial void OnCalculationsChanged(ObservableCollection<Calculation3dEnhanced>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdateCalculationsAsync([.. value!], "calculations-enhanced");
            }
            if(value != null)
            {
                // Re-selects the item whose Id matches the saved selection. If the new list lacks
                // that Id, SelectedCalculation becomes null.
                SelectedCalculation = value?.FirstOrDefault(element => element?.Id == Models.Singleton.AppData.Calculation?.Id);
            }
        }

        [ObservableProperty]
        public partial Calculation3dEnhanced? SelectedCalculation { get; set; }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowCustomers))]
        public partial ObservableCollection<Customer3d>? Customers { get; set; } = [];

        /// <summary>
        /// Saves the selected customer before the list is swapped, for the same restore-by-Id step
        /// used for calculations.
        /// </summary>
        partial void OnCustomersChanging(ObservableCollection<Customer3d>? value)
        {
            Models.Singleton.AppData.Customer = SelectedCustomer;
        }
        /// <summary>
        /// Pushes the new customer list unless a sync is running. Then it restores the selection by
        /// the Id saved in the Changing handler. A null list neither pushes nor changes the
        /// selection.
        /// </summary>
        partial void OnCustomersChanged(ObservableCollection<Customer3d>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdateCustomersAsync([.. value!], "customers");
            }
            if (value != null)
            {
                SelectedCustomer = value?.FirstOrDefault(element => element?.Id == Models.Singleton.AppData.Customer?.Id);
            }
        }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowManufacturers))]
        public partial ObservableCollection<Manufacturer>? Manufacturers { get; set; }

        /// <summary>
        /// Saves the selected manufacturer before replacement so the Changed handler can match it
        /// again.
        /// </summary>
        partial void OnManufacturersChanging(ObservableCollection<Manufacturer>? value)
        {
            Models.Singleton.AppData.Manufacturer = SelectedManufacturer;
        }
        /// <summary>
        /// Same flow as customers: push when not syncing, then re-select by the saved Id, which
        /// yields null if that manufacturer is gone.
        /// </summary>
        partial void OnManufacturersChanged(ObservableCollection<Manufacturer>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdateManufacturersAsync([.. value!], "manufacturers");
            }
            if (value != null)
            {
                SelectedManufacturer = value?.FirstOrDefault(element => element?.Id == Models.Singleton.AppData.Manufacturer?.Id);
            }
        }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowPrinters))]
        public partial ObservableCollection<Printer3d>? Printers { get; set; }

        /// <summary>
        /// Printers are only pushed. There is no selection to save or restore here.
        /// </summary>
        partial void OnPrintersChanged(ObservableCollection<Printer3d>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdatePrintersAsync([.. value!], "printers");
            }
        }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowMaterials))]
        public partial ObservableCollection<Material3d>? Materials { get; set; }

        /// <summary>
        /// Pushes the materials list as a copied array when not syncing. A null list is skipped.
        /// </summary>
        partial void OnMaterialsChanged(ObservableCollection<Material3d>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdateMaterialsAsync([.. value!], "materials");
            }
        }

        /// <summary>
        /// Material types also raise ShowMaterials, so material views refresh when either list is
        /// replaced.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowMaterials))]
        public partial ObservableCollection<Material3dType>? MaterialTypes { get; set; }

        /// <summary>
        /// Pushes material types to their own collection under the same not-syncing, non-null
        /// conditions.
        /// </summary>
        partial void OnMaterialTypesChanged(ObservableCollection<Material3dType>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdateMaterialTypesAsync([.. value!], "materials_types");
            }
        }

        [ObservableProperty]
        public partial ObservableCollection<Workstep>? Worksteps { get; set; }
                    = [];

        /// <summary>
        /// Worksteps start as an empty collection rather than null, so they can be bound before the
        /// first load.
        /// </summary>
        partial void OnWorkstepsChanged(ObservableCollection<Workstep>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdateWorkstepsAsync([.. value!], "worksteps");
            }
        }

        [ObservableProperty]
        public partial ObservableCollection<WorkstepCategory>? WorkstepCategories { get; set; }
                    = [];

        /// <summary>
        /// Workstep categories follow the same push-on-replace rule.
        /// </summary>
        partial void OnWorkstepCategoriesChanged(ObservableCollection<WorkstepCategory>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdateWorkstepCategoriesAsync([.. value!], "workstep_categories");
            }
        }


        [ObservableProperty]
        public partial ObservableCollection<HourlyMachineRate>? HourlyMachineRates { get; set; }

        /// <summary>
        /// Hourly machine rates are pushed whole when the property is assigned a new collection
        /// outside a sync.
        /// </summary>
        partial void OnHourlyMachineRatesChanged(ObservableCollection<HourlyMachineRate>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdateHourlyMachineRatesAsync([.. value!], "hourlymachinerates");
            }
        }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowFileSelection))]
        public partial ObservableCollection<File3d>? Files { get; set; }

        /// <summary>
        /// Files are pushed whole on replacement outside a sync. Replacing the list also raises
        /// ShowFileSelection.
        /// </summary>
        partial void OnFilesChanged(ObservableCollection<File3d>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdateFilesAsync([.. value!], "files");
            }
        }

        [ObservableProperty]
        public partial ObservableCollection<Print3dInfo>? PrintInfos { get; set; }

        /// <summary>
        /// Print infos are pushed on replacement outside a sync.
        /// </summary>
        partial void OnPrintInfosChanged(ObservableCollection<Print3dInfo>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdatePrintInfosAsync([.. value!], "printjobinfos");
            }
        }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowCalculationProfiles))]
        public partial ObservableCollection<Calculation3dProfile>? CalculationProfiles { get; set; }

        /// <summary>
        /// Calculation profiles are pushed on replacement outside a sync. ShowCalculationProfiles
        /// is raised by the attribute.
        /// </summary>
        partial void OnCalculationProfilesChanged(ObservableCollection<Calculation3dProfile>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdateCalculationProfilesAsync([.. value!], "calculation_profiles");
            }
        }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowItemSelection))]
        public partial ObservableCollection<Item3d>? Items { get; set; }

        /// <summary>
        /// Items are pushed on replacement outside a sync.
        /// </summary>
        partial void OnItemsChanged(ObservableCollection<Item3d>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdateItemsAsync([.. value!], "items");
            }
        }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowStorageSelection))]
        [NotifyPropertyChangedFor(nameof(HasStorageSelected))]
        public partial ObservableCollection<Storage3d>? Storages { get; set; }

        /// <summary>
        /// Storages are pushed on replacement, and HasStorageSelected is then set from the count.
        /// </summary>
        partial void OnStoragesChanged(ObservableCollection<Storage3d>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdateStoragesAsync([.. value!], "storages");
            }
            // A lifted comparison on a nullable int: a null list gives null, which compares as
            // false, and an empty list gives false. Any stored entry makes it true.
            HasStorageSelected = value?.Count > 0;
        }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowStorageSelection))]
        [NotifyPropertyChangedFor(nameof(HasStorageSelected))]
        public partial ObservableCollection<Storage3dLocation>? StorageLocations { get; set; }

        /// <summary>
        /// Storage locations have no push or side effect here; the attributes only raise the
        /// dependent display properties.
        /// </summary>
        partial void OnStorageLocationsChanged(ObservableCollection<Storage3dLocation>? value)
        {
        }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowStorageSelection))]
        [NotifyPropertyChangedFor(nameof(HasStorageSelected))]
        public partial ObservableCollection<Storage3dItem>? StorageItems { get; set; }
            = [];

        /// <summary>
        /// Storage items start empty and, like locations, only raise dependent properties when
        /// replaced.
        /// </summary>
        partial void OnStorageItemsChanged(ObservableCollection<Storage3dItem>? value)
        {
        }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowStorageSelection))]
        [NotifyPropertyChangedFor(nameof(ShowSelectedStorageTransaction))]
        public partial ObservableCollection<Storage3dTransaction>? StorageTransactions { get; set; }

        /// <summary>
        /// Replacing the transactions list raises the selection display properties but starts no
        /// push.
        /// </summary>
        partial void OnStorageTransactionsChanged(ObservableCollection<Storage3dTransaction>? value)
        {
        }

        [ObservableProperty]
        public partial ObservableCollection<ProcedureAddition>? ProcedureAdditions { get; set; }

        /// <summary>
        /// Procedure additions are pushed on replacement outside a sync.
        /// </summary>
        partial void OnProcedureAdditionsChanged(ObservableCollection<ProcedureAddition>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdateProcedureAdditionsAsync([.. value!], "procedure_additions");
            }
        }

        [ObservableProperty]
        public partial ObservableCollection<ProcedureCalculationParameter>? ProcedureCalculationParameters { get; set; }

        /// <summary>
        /// Procedure calculation parameters are pushed on replacement outside a sync.
        /// </summary>
        partial void OnProcedureCalculationParametersChanged(ObservableCollection<ProcedureCalculationParameter>? value)
        {
            if (!IsDataSyncing() && value != null)
            {
                _ = Models.Firebase.FirebaseHandler.Instance.AddOrUpdateProcedureCalculationParametersAsync([.. value!], "procedure_calculation_parameters");
            }
        }

        #region Server integrations

        /// <summary>
        /// List of print server clients, null until assigned. Each assignment outside loading
        /// starts a refresh of every server in it.
        /// </summary>
        [ObservableProperty]
        public partial ObservableCollection<TelmeNia.API.Print3dServer.Core.Interfaces.IPrint3dServerClient>? AvailableServers { get; set; } = null;
          
        /// <summary>
        /// The refresh runs on the thread pool and is not awaited, so the setter returns
        /// immediately. During loading no refresh is started, and the new list is only stored.
        /// </summary>
        partial void OnAvailableServersChanged(ObservableCollection<TelmeNia.API.Print3dServer.Core.Interfaces.IPrint3dServerClient>? value)
        {
            if (!IsLoading)
            {
                Task.Run(new Func<Task>(async () =>
                {
                    await RefreshAllServersAsync(value);
                })
                );
            }
        }
        #endregion
    }
}
