using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels;

public partial class AppViewModel : BaseViewModel, IQueryAttributable
{

    #region Variables
    /// <summary>
    /// The [ObservableProperty] attribute on a partial property makes the toolkit generate its
    /// body, which raises PropertyChanged only when a new value differs from the old one, so the
    /// screens bound to this state refresh on every real change.
    /// </summary>
    [ObservableProperty]
    public partial Print3dInfo? SelectedPrintInfo { get; set; } = null;
    [ObservableProperty]
    public partial File3d? SelectedFile { get; set; } = null;

    [ObservableProperty]
    public partial File3d? File { get; set; } = null;
    [ObservableProperty]
    public partial ObservableCollection<File3d> SelectedFiles { get; set; } = [];

    [ObservableProperty]
    public partial Customer3d? SelectedCustomer { get; set; } = null;

    [ObservableProperty]
    public partial Calculation3dEnhanced? SelectedCalculation { get; set; } = null;

    [ObservableProperty]
    public partial Calculation3dProfile? SelectedCalculationProfile { get; set; } = null;

    [ObservableProperty]
    public partial List<Calculation3dEnhanced> SelectedCalculations { get; set; } = [];
    [ObservableProperty]
    public partial Item3d? SelectedItem { get; set; } = null;
    [ObservableProperty]
    public partial Item3dUsage? SelectedItemUsage { get; set; } = null;
    [ObservableProperty]
    public partial ProcedureAddition? SelectedProcedureAddition { get; set; } = null;
    [ObservableProperty]
    public partial ProcedureCalculationParameter? SelectedProcedureCalculationParameter { get; set; } = null;

    [ObservableProperty]
    public partial Storage3d? SelectedStorage { get; set; } = null;
    /// <summary>
    /// This flag is a separate property and does not follow SelectedStorage by itself, so whoever
    /// sets the storage must also set this flag.
    /// </summary>
    [ObservableProperty]
    public partial bool HasStorageSelected { get; set; } = false;

    [ObservableProperty]
    public partial Storage3dLocation? SelectedStorageLocation { get; set; } = null;
    /// <summary>
    /// This flag does not follow SelectedStorageLocation by itself and must be set together with
    /// it.
    /// </summary>
    [ObservableProperty]
    public partial bool HasStorageLocationSelected { get; set; } = false;
    [ObservableProperty]
    public partial Storage3dItem? SelectedStorageItem { get; set; } = null;
    /// <summary>
    /// This flag does not follow SelectedStorageItem by itself and must be set together with it.
    /// </summary>
    [ObservableProperty]
    public partial bool HasStorageItemSelected { get; set; } = false;
    [ObservableProperty]
    public partial Storage3dTransaction? SelectedStorageTransaction { get; set; } = null;

    /// <summary>
    /// Guid.Empty means no printer has been used yet, so code reading this value should treat Empty
    /// as nothing chosen.
    /// </summary>
    [ObservableProperty]
    public partial Guid LastPrinterId { get; set; } = Guid.Empty;
    [ObservableProperty]
    public partial Guid LastCustomerId { get; set; } = Guid.Empty;
    [ObservableProperty]
    public partial Guid LastMaterialId { get; set; } = Guid.Empty;

    [ObservableProperty]
    public partial Guid LastCalculationProfileId { get; set; } = Guid.Empty;

    /// <summary>
    /// These lists are typed as non-generic IList and start as null, so readers must check for null
    /// and cast each element.
    /// </summary>
    [ObservableProperty]
    public partial IList? SelectedPrinterList { get; set; } = null;

    [ObservableProperty]
    public partial IList? SelectedMaterialList { get; set; } = null;

    [ObservableProperty]
    public partial IList? SelectedWorkstepList { get; set; } = null;

    [ObservableProperty]
    public partial IList? SelectedMachineHourRateList { get; set; } = null;

    [ObservableProperty]
    public partial IList? SelectedCustomerList { get; set; } = null;

    [ObservableProperty]
    public partial IList? SelectedFileList { get; set; } = null;

    [ObservableProperty]
    public partial IList? SelectedItemList { get; set; } = null;
    [ObservableProperty]
    public partial Calculation3dProfile? CalculationProfile { get; set; } = null;
    #endregion
}
