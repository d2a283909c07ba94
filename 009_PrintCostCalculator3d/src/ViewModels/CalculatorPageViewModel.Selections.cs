/*
 * Holds the calculator page's bindable state: the active calculation profile, exporter settings,
 * the current selections, the printer, material, workstep and item collections, and resin-tank and
 * powder options. Each field marked ObservableProperty gets a generated public property that
 * raises change notifications, so bound views update when it is set.
 */
#pragma warning restore 1591

using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Exporter;
using PrintCostCalculator3d.Models.Filtering.Custom;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class CalculatorPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Commands
        #endregion
        #region Properties
        /// <summary>
        /// Setting this property also makes LoadFromCalculationProfileCommand and
        /// EditCalculationProfileCommand re-check whether they can run, so their enabled state
        /// follows whether a profile is present.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(LoadFromCalculationProfileCommand))]
        [NotifyCanExecuteChangedFor(nameof(EditCalculationProfileCommand))]
        private Calculation3dProfile? _calculationProfile;

        /// <summary>
        /// Starts as a fresh instance, so exporter settings are not null until something sets them
        /// to null.
        /// </summary>
        [ObservableProperty]
        private CalculationExporterSettings? _exporterSettings = new();

        [ObservableProperty]
        private FilterWorkstep? _filterWorkstep;

        [ObservableProperty]
        private ObservableCollection<Print3dInfo>? _selectedPrintInfos;
        [ObservableProperty]
        private Print3dInfo? _selectedCalculationFile;
        [ObservableProperty]
        private IList? _selectedFilesList;
        
        /// <summary>
        /// These selection collections hold items typed as object and stay null until assigned, so
        /// code reading them must check for null and cast each item.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<object>? _selectedWorkstepUsages;
        [ObservableProperty]
        private ObservableCollection<object>? _selectedPrinters;
        [ObservableProperty]
        private ObservableCollection<object>? _selectedMaterials;
        [ObservableProperty]
        private ObservableCollection<object>? _selectedItemUsages;
        [ObservableProperty]
        private ObservableCollection<object>? _selectedCalculationFiles;
        /// <summary>
        /// The calculation collections start empty rather than null, so items can be added without
        /// creating the collection first.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<Printer3d>? _calculationPrinters = [];
        [ObservableProperty]
        private ObservableCollection<Material3d>? _calculationMaterials = [];
        [ObservableProperty]
        private ObservableCollection<WorkstepUsage>? _calculationWorksteps = [];
        [ObservableProperty]
        private ObservableCollection<Item3dUsage>? _calculationItems = [];
        /// <summary>
        /// Resin tank wear costs are off by default, with a replacement cost of 75, a wear factor
        /// of 0.05 per print job and a stored per-job cost of 0.0.
        /// </summary>
        [ObservableProperty]
        private bool _applyResinTankWearCosts = false;
        [ObservableProperty]
        private double _resinTankReplacementCosts = 75;
        [ObservableProperty]
        private double _resinTankWearFactorPerPrintJob = 0.05;
        [ObservableProperty]
        private double _resinTankWearCostsPerPrintJob = 0.0;
        /// <summary>
        /// Powder refreshing is off by default, and the powder amount in the build area starts at
        /// 0.
        /// </summary>
        [ObservableProperty]
        private bool _applyPowderRefreshing = false;
        [ObservableProperty] 
        private double _powderInBuildArea = 0;
        #endregion
    }
}
#pragma warning restore 1591
