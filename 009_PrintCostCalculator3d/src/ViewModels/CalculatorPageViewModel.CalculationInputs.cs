/*
 * Holds the calculator page's bindable state: the chosen calculation, printer, material, workstep
 * and item, project naming options, print inputs such as quantity, volume, weight and print time,
 * pricing factors like margin, fail rate, tax and energy settings, and the resulting cost totals.
 * Each partial property is completed by the CommunityToolkit.Mvvm source generator, which adds the
 * backing field and raises property-change notifications so bound controls refresh whenever a
 * value is assigned.
 */
using System.Collections.ObjectModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.Core.Utilities;
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.ViewModels;
public partial class CalculatorPageViewModel : AppViewModel, IQueryAttributable
{
    #region Properties
    [ObservableProperty]
    public partial Calculation3dEnhanced? SelectedCalculation { get; set; }

    [ObservableProperty]
    public partial Printer3d? Printer { get; set; }

    [ObservableProperty]
    public partial Material3d? Material { get; set; }

    [ObservableProperty]
    public partial WorkstepUsage? WorkstepUsage { get; set; }

    [ObservableProperty]
    public partial Workstep? Workstep { get; set; }

    [ObservableProperty]
    public partial Item3d? Item { get; set; }

    [ObservableProperty]
    public partial Item3dUsage? ItemUsage { get; set; }

    [ObservableProperty]
    public partial double TotalOverallCosts { get; set; }

    /// <summary>
    /// Nullable and unset until assigned, so bindings to it must tolerate null; items added or
    /// removed through the collection itself notify the view without reassigning the property.
    /// </summary>
    [ObservableProperty]
    public partial ObservableCollection<Calculation3dChartItem>? OverallCosts { get; set; }

    [ObservableProperty]
    public partial Guid SelectedCalculationId { get; set; }

    /// <summary>
    /// GridLength is a MAUI layout type, so a view can bind a grid row's height directly to this
    /// value.
    /// </summary>
    [ObservableProperty]
    public partial GridLength FirstRowHeight { get; set; }

    [ObservableProperty]
    public partial bool ShowInputSelection { get; set; }

    [ObservableProperty]
    public partial string? PreferredInputMethod { get; set; }

    [ObservableProperty]
    public partial bool IsEdit { get; set; }

    /// <summary>
    /// Besides its own change notification, each change of the project name makes CalculateCommand
    /// raise CanExecuteChanged, so a control bound to that command re-checks whether it can run as
    /// the name is typed or cleared.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(CalculateCommand))]
    public partial string? ProjectName { get; set; }

    [ObservableProperty]
    public partial string? DefaultProjectName { get; set; }

    [ObservableProperty]
    public partial bool AutosetProjectNameToDefault { get; set; }

    [ObservableProperty]
    public partial bool AddIncrementalNumber { get; set; }

    [ObservableProperty]
    public partial int IncrementalNumber { get; set; }

    [ObservableProperty]
    public partial bool AddTimeStamp { get; set; }

    [ObservableProperty]
    public partial int Quantity { get; set; }

    [ObservableProperty]
    public partial int SelectedStepSize { get; set; }

    [ObservableProperty]
    public partial double Volume { get; set; }

    [ObservableProperty]
    public partial double Weight { get; set; }

    [ObservableProperty]
    public partial Unit Unit { get; set; }

    [ObservableProperty]
    public partial double PrintTime { get; set; }

    [ObservableProperty]
    public partial double Margin { get; set; }

    [ObservableProperty]
    public partial double FailRate { get; set; }

    [ObservableProperty]
    public partial bool ApplyTaxes { get; set; }

    [ObservableProperty]
    public partial double TaxRate { get; set; }

    [ObservableProperty]
    public partial bool ApplyEnergyCosts { get; set; }

    [ObservableProperty]
    public partial double PowerLevel { get; set; }
    #endregion
}
