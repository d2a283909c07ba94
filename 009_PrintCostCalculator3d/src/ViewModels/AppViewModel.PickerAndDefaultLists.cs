/*
 * Declares the observable lists this partial view model exposes for data binding, with no logic of
 * its own. Each is a partial property marked with ObservableProperty, so the CommunityToolkit
 * source generator supplies the implementation that raises property-change notifications when a
 * whole collection is assigned. No initializer appears here, so each list stays null until
 * assigned.
 */
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Theme;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class AppViewModel : BaseViewModel, IQueryAttributable
    {
        #region Collections
        /// <summary>
        /// Reassigning one of these properties notifies bindings through the generated setter,
        /// while adding or removing items relies on the collection's own CollectionChanged event;
        /// either route updates bound views.
        /// </summary>
        [ObservableProperty] public partial ObservableCollection<Print3dInfo> CalculationFiles { get; set; }
        [ObservableProperty] public partial ObservableCollection<Maintenance3d> Maintenances { get; set; }
        [ObservableProperty] public partial ObservableCollection<CustomAddition> CustomAdditions { get; set; }


        /// <summary>
        /// These lists are independent; nothing here keeps them in sync or rejects duplicate
        /// entries.
        /// </summary>
        [ObservableProperty] public partial ObservableCollection<Printer3dType> PrinterTypes { get; set; }
        [ObservableProperty] public partial ObservableCollection<Material3dFamily> MaterialFamilies { get; set; }
        [ObservableProperty] public partial ObservableCollection<Unit> Units { get; set; }
        [ObservableProperty] public partial ObservableCollection<ProcedureAdditionTarget> Targets { get; set; }

        [ObservableProperty] public partial ObservableCollection<Print3dServerTarget> PrintServerTargets { get; set; }

        [ObservableProperty] public partial ObservableCollection<ProcedureCalculationType> Types { get; set; }
        [ObservableProperty] public partial ObservableCollection<CalculationType> CalculationTypes { get; set; }
        [ObservableProperty] public partial ObservableCollection<WorkstepType> WorkstepTypes { get; set; }
        [ObservableProperty] public partial ObservableCollection<Material3d> DefaultMaterials { get; set; }
        [ObservableProperty] public partial ObservableCollection<Material3dType> DefaultMaterialTypes { get; set; }
        [ObservableProperty] public partial ObservableCollection<Printer3d> DefaultPrinters { get; set; }


        [ObservableProperty] public partial ObservableCollection<ColorInfo> DefaultColors { get; set; }
        [ObservableProperty] public partial ObservableCollection<Manufacturer> DefaultManufacturers { get; set; }
        #endregion
    }
}
