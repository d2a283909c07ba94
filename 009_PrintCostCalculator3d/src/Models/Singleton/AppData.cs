/*
 * Keeps one process-wide, static store of application state that any code can read or assign
 * directly: change flags, the currently selected database entity of each kind, loaded entity
 * lists, built-in default lists, remote configuration and a stack of open modal popup types. Every
 * entity slot and list starts as null, every flag as false, and only the popup stack starts as a
 * usable object. The class holds values only; it does not load, refresh, validate or link them.
 */
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.Print3d.SQLite;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Utilities;

namespace PrintCostCalculator3d.Models.Singleton
{
    /// <summary>
    /// Being static, this class cannot be instantiated, so all readers and writers share the same
    /// values for the life of the process.
    /// </summary>
    public static class AppData
    {
        /// <summary>
        /// Null means no refresh time has been recorded yet.
        /// </summary>
        public static DateTime? LastRefresh { get; set; }
        public static bool DataChanged { get; set; } = false;

        /// <summary>
        /// Stays null until assigned, so readers must check it before using any configuration
        /// value.
        /// </summary>
        public static FirebaseRemoteConfig? Config { get; set; }
        #region Changed Events
        /// <summary>
        /// Each flag starts false and nothing in this class clears it, so the code that reads a
        /// flag must also reset it.
        /// </summary>
        public static bool PrintersChanged { get; set; } = false;
        public static bool MaterialsChanged { get; set; } = false;
        public static bool CustomersChanged { get; set; } = false;
        public static bool WorkstepsChanged { get; set; } = false;
        public static bool WorkstepCategoriesChanged { get; set; } = false;
        public static bool HourlyMachineRatesChanged { get; set; } = false;
        public static bool FilesChanged { get; set; } = false;
        #endregion
        #region Database
        /// <summary>
        /// Single current-item slots, each null until set; nothing here keeps them in step with the
        /// matching list below.
        /// </summary>
        public static Calculation3dEnhanced? Calculation { get; set; } = null;
        public static Calculation3dProfile? CalculationProfile { get; set; } = null;
        public static Printer3d? Printer { get; set; } = null;
        public static Material3d? Material { get; set; } = null;
        public static Material3dType? MaterialType { get; set; } = null;
        public static Customer3d? Customer { get; set; } = null;
        public static Manufacturer? Manufacturer { get; set; } = null;
        public static Workstep? Workstep { get; set; } = null;
        public static WorkstepUsage? WorkstepUsage { get; set; } = null;
        public static WorkstepCategory? WorkstepCategory { get; set; } = null;
        public static HourlyMachineRate? HourlyMachineRate { get; set; } = null;
        public static File3d? File { get; set; } = null;
        public static Item3d? Item { get; set; } = null;
        public static Item3dUsage? ItemUsage { get; set; } = null;
        public static ProcedureAddition? ProcedureAddition { get; set; } = null;
        public static ProcedureCalculationParameter? ProcedureCalculationParameter { get; set; } = null;
        public static Storage3d? Storage { get; set; } = null;
        public static Storage3dLocation? StorageLocation { get; set; } = null;
        public static Storage3dItem? StorageItem { get; set; } = null;
        public static Storage3dTransaction? StorageTransaction { get; set; } = null;
        public static Print3dInfo? PrintInfo { get; set; } = null;

        /// <summary>
        /// Lists start as null rather than empty, so null (never assigned) and an empty list are
        /// different states, and callers must check for null before enumerating.
        /// </summary>
        public static List<Calculation3dEnhanced>? Calculations { get; set; } = null;
        public static List<Printer3d>? Printers { get; set; } = null;
        public static List<Material3d>? Materials { get; set; } = null;
        public static List<Material3dType>? MaterialTypes { get; set; } = null;
        public static List<Customer3d>? Customers { get; set; } = null;
        public static List<Workstep>? Worksteps { get; set; } = null;
        public static List<WorkstepCategory>? WorkstepCategories { get; set; } = null;
        public static List<HourlyMachineRate>? HourlyMachineRates { get; set; } = null;
        public static List<File3d>? Files { get; set; } = null;
        public static List<Manufacturer>? Manufacturers { get; set; } = null;
        public static List<Calculation3dProfile>? CalculationProfiles { get; set; } = null;
        public static List<Item3d>? Items { get; set; } = null;
        public static List<ProcedureAddition>? ProcedureAdditions { get; set; } = null;
        public static List<ProcedureCalculationParameter>? ProcedureCalculationParameters { get; set; } = null;
        public static List<Storage3d>? Storages { get; set; } = null;
        public static List<Print3dInfo>? PrintInfos { get; set; } = null;
        public static List<IPrint3dServerClient>? Servers { get; set; } = null;
        #endregion

        #region Default Data
        /// <summary>
        /// Built-in defaults are kept apart from the user's collections above and are also null
        /// until filled.
        /// </summary>
        public static List<Printer3d>? DefaultPrinters { get; set; } = null;
        public static List<Material3d>? DefaultMaterials { get; set; } = null;
        public static List<Material3dType>? DefaultMaterialTypes { get; set; } = null;
        public static List<Manufacturer>? DefaultManufacturers { get; set; } = null;
        public static List<TelmeNia.Shared.Core.Theme.ColorInfo>? DefaultColors { get; set; } = null;
        #endregion

        #region Navigation
        /// <summary>
        /// Starts as an empty stack so Push works without a null check; Pop or Peek on the empty
        /// stack throws InvalidOperationException.
        /// </summary>
        public static Stack<Type> ModalPopups { get; set; } = new();
        #endregion
    }
}
