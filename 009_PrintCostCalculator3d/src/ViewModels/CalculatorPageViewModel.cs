/*
 * Takes navigation parameters for the calculator page and holds its bindable UI state.
 * ApplyQueryAttributes copies each recognized, correctly typed entry from the navigation query
 * into the matching property and raises a change notification for it. The boolean flags and the
 * print info and customer values below are toolkit-generated observable properties. Two of the
 * flags also make their commands re-check whether they can run.
 */
namespace PrintCostCalculator3d.ViewModels;

public partial class CalculatorPageViewModel : AppViewModel, IQueryAttributable
{
    #region Properties

    /// <summary>
    /// Each key is checked on its own, so a query may carry any subset of them. A missing key, a
    /// null value or a value of another type fails the pattern match and leaves the current
    /// property value unchanged rather than clearing it.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("printer", out object? printerObj) && printerObj is TelmeNia.Print3d.SQLite.Printer3d printer)
        {
            // The property is assigned and then OnPropertyChanged is raised for it by name, so
            // bindings to it refresh after navigation.
            Printer = printer;
            OnPropertyChanged(nameof(Printer));
        }

        if (query.TryGetValue("material", out object? materialObj) && materialObj is TelmeNia.Print3d.SQLite.Material3d material)
        {
            Material = material;
            OnPropertyChanged(nameof(Material));
        }

        if (query.TryGetValue("workstep", out object? worksetObj) && worksetObj is TelmeNia.Print3d.SQLite.Workstep workset)
        {
            Workstep = workset;
            OnPropertyChanged(nameof(Workstep));
        }

        if (query.TryGetValue("workstep_usage", out object? worksetUsageObj) && worksetUsageObj is TelmeNia.Print3d.SQLite.WorkstepUsage worksetUsage)
        {
            WorkstepUsage = worksetUsage;
            OnPropertyChanged(nameof(WorkstepUsage));
        }

        // The customer key fills SelectedCustomer, not the Customer property declared further
        // down.
        if (query.TryGetValue("customer", out object? customerObj) && customerObj is TelmeNia.Print3d.SQLite.Customer3d customer)
        {
            SelectedCustomer = customer;
            OnPropertyChanged(nameof(SelectedCustomer));
        }

        if (query.TryGetValue("item", out object? itemObj) && itemObj is TelmeNia.Print3d.SQLite.Item3d item)
        {
            Item = item;
            OnPropertyChanged(nameof(Item));
        }

        if (query.TryGetValue("item_usage", out object? itemUsageObj) && itemUsageObj is TelmeNia.Print3d.SQLite.Item3dUsage itemUsage)
        {
            ItemUsage = itemUsage;
            OnPropertyChanged(nameof(ItemUsage));
        }

        // Only a Calculation3dEnhanced instance is accepted here, so any other object passed under
        // the calculation key is ignored.
        if (query.TryGetValue("calculation", out object? calcObj) && calcObj is TelmeNia.Print3d.SQLite.Calculation3dEnhanced calc)
        {
            SelectedCalculation = calc;
            OnPropertyChanged(nameof(SelectedCalculation));
        }

        if (query.TryGetValue("printjobinfo", out object? printInfoObj) && printInfoObj is TelmeNia.Print3d.SQLite.Print3dInfo printInfo)
        {
            PrintInfo = printInfo;
            OnPropertyChanged(nameof(PrintInfo));
        }
        // The filter keys carry app-side filter models rather than database entities, so their
        // type checks name the filtering namespace.
        if (query.TryGetValue("filter_material", out object? filterMaterialObj) && filterMaterialObj is PrintCostCalculator3d.Models.Filtering.Custom.FilterMaterial3d filterMaterial)
        {
            FilterMaterial = filterMaterial;
            OnPropertyChanged(nameof(FilterMaterial));
        }

        if (query.TryGetValue("filter_printer", out object? filterPrinterObj) && filterPrinterObj is PrintCostCalculator3d.Models.Filtering.Custom.FilterPrinter3d filterPrinter)
        {
            FilterPrinter = filterPrinter;
            OnPropertyChanged(nameof(FilterPrinter));
        }

        if (query.TryGetValue("filter_workstep", out object? filterWorkstepObj) && filterWorkstepObj is PrintCostCalculator3d.Models.Filtering.Custom.FilterWorkstep filterWorkstep)
        {
            FilterWorkstep = filterWorkstep;
            OnPropertyChanged(nameof(FilterWorkstep));
        }
    }
    #endregion

    #region UI binding Properties

    /// <summary>
    /// With ObservableProperty on a partial property, the toolkit generates a setter that raises
    /// PropertyChanged whenever the value changes.
    /// </summary>
    [ObservableProperty]
    public partial bool IsCalculating { get; set; } = false;

    /// <summary>
    /// Whenever IsRefreshing changes, RefreshCommand re-evaluates whether it can execute, so
    /// controls bound to it enable or disable.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    public partial bool IsRefreshing { get; set; } = false;

    /// <summary>
    /// Toggling this flag makes CalculateCommand re-query whether it can execute.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(CalculateCommand))]
    public partial bool UseMultipleFileInput { get; set; } = false;

    [ObservableProperty]
    public partial bool UseVolumeForCalculation { get; set; } = false;

    [ObservableProperty]
    public partial bool SaveLastState { get; set; } = false;

    [ObservableProperty]
    public partial bool UseAutoCompleteControls { get; set; } = false;

    [ObservableProperty]
    public partial bool ReduceHeightOfFirstRowWhileScrolling { get; set; } = true;

    [ObservableProperty]
    public partial bool ExpandTopView { get; set; } = false;

    [ObservableProperty]
    public partial bool ShowPrivacySettings { get; set; } = false;

    [ObservableProperty]
    public partial bool ShowCloudSyncSettings { get; set; } = false;

    [ObservableProperty]
    public partial TelmeNia.Print3d.SQLite.Print3dInfo? PrintInfo { get; set; }

    [ObservableProperty]
    public partial TelmeNia.Print3d.SQLite.Customer3d? Customer { get; set; }

    /// <summary>
    /// This is a plain public field, so assigning it raises no change notification.
    /// </summary>
    public Syncfusion.Maui.Charts.SfCircularChart chart;

    #endregion
}
