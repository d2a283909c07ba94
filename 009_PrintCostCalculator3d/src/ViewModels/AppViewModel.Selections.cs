/*
 * Holds the view model's selection state: chosen files, calculations, item, storage flags,
 * per-category selection lists and calculation profile. Each partial property carries
 * [ObservableProperty], so the CommunityToolkit.Mvvm generator supplies its body and raises change
 * notifications when it is assigned.
 */
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels;

public partial class AppViewModel : BaseViewModel, IQueryAttributable
{

    #region Variables
    [ObservableProperty]
    public partial File3d? SelectedFile { get; set; } = null;

    [ObservableProperty]
    public partial File3d? File { get; set; } = null;
    /// <summary>
    /// Replacing this instance raises a property notification, while adding or removing files
    /// raises only the collection's own change events.
    /// </summary>
    [ObservableProperty]
    public partial ObservableCollection<File3d> SelectedFiles { get; set; } = [];

    /// <summary>
    /// A plain List, so changing its contents notifies nothing; only assigning a new list does.
    /// </summary>
    [ObservableProperty]
    public partial List<Calculation3dEnhanced> SelectedCalculations { get; set; } = [];
    [ObservableProperty]
    public partial Item3d? SelectedItem { get; set; } = null;

    [ObservableProperty]
    public partial bool HasStorageSelected { get; set; } = false;

    [ObservableProperty]
    public partial bool HasStorageLocationSelected { get; set; } = false;
    [ObservableProperty]
    public partial bool HasStorageItemSelected { get; set; } = false;

    /// <summary>
    /// These untyped lists start null rather than empty, so readers must check for null before any
    /// selection is assigned.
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
