/*
 * Bundles lists of a user's print-costing records into one observable object, together with a
 * settings map. The records include calculations, profiles, files, machine rates, materials,
 * printers, customers, items, procedure data and storages. ToString hands the whole object to
 * JsonConvertHelper.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;

namespace PrintCostCalculator3d.Models.Firebase;

public partial class FirebaseUserData : ObservableObject
{
    #region Properties

    /// <summary>
    /// Every list starts empty rather than null, so a new instance can be enumerated at once; only
    /// assigning a new list raises a change notification.
    /// </summary>
    [ObservableProperty]
    public partial List<Calculation3dEnhanced> Calculations { get; set; } = [];

    [ObservableProperty]
    public partial List<Calculation3dProfile> CalculationProfiles { get; set; } = [];

    [ObservableProperty]
    public partial List<File3d> Files { get; set; } = [];

    [ObservableProperty]
    public partial List<HourlyMachineRate> Hourlymachinerates { get; set; } = [];

    [ObservableProperty]
    public partial List<Manufacturer> Manufacturers { get; set; } = [];

    [ObservableProperty]
    public partial List<Material3d> Materials { get; set; } = [];

    [ObservableProperty]
    public partial List<Material3dType> Materialtypes { get; set; } = [];

    [ObservableProperty]
    public partial List<Printer3d> Printers { get; set; } = [];

    [ObservableProperty]
    public partial List<Customer3d> Customers { get; set; } = [];

    [ObservableProperty]
    public partial List<Item3d> Items { get; set; } = [];

    [ObservableProperty]
    public partial List<ProcedureAddition> ProcedureAdditions { get; set; } = [];

    [ObservableProperty]
    public partial List<Workstep> Worksteps { get; set; } = [];

    [ObservableProperty]
    public partial List<WorkstepCategory> WorkstepCategories { get; set; } = [];

    [ObservableProperty]
    public partial List<ProcedureCalculationParameter> ProcedureParameters { get; set; } = [];

    [ObservableProperty]
    public partial List<Storage3d> Storages { get; set; } = [];

    /// <summary>
    /// Each entry pairs a value with its Type under a string key, the same shape that
    /// UserCredentialExtension writes to and reads from a user's settings node.
    /// </summary>
    [ObservableProperty]
    public partial Dictionary<string, Tuple<object, Type>> Settings { get; set; } = [];

    #endregion

    #region Methods

    /// <summary>
    /// Serializes every list as well as the settings, so the string grows with the amount of user
    /// data.
    /// </summary>
    public override string ToString()
        => JsonConvertHelper.ToSettingsString(this);

    #endregion
}
