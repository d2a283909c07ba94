/*
 * Holds part of the view model's state as private fields marked with the toolkit's
 * ObservableProperty attribute. The source generator adds a public property for each field (for
 * example IsLoadingPrinters from isLoadingPrinters), and that property raises change notifications
 * when its value changes. The fields fall into default Syncfusion sort descriptors, one per list,
 * plus per-collection loading flags, selection flags and a few general flags. The class must stay
 * partial so the generated properties become part of it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using System.Text.Json.Nodes;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.DataSource;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class AppViewModel : BaseViewModel, IQueryAttributable
    {
        /// <summary>
        /// Defaults to 0 until a value is assigned through the generated CursorPosition property.
        /// </summary>
        [ObservableProperty]
        private int cursorPosition;

        /// <summary>
        /// Each descriptor defaults to null; assigning a new one through its generated property
        /// notifies any bound view.
        /// </summary>
        [ObservableProperty]
        private SortDescriptor defaultPrinterSortDescriptor;
        [ObservableProperty]
        private SortDescriptor defaultCustomerSortDescriptor;
        [ObservableProperty]
        private SortDescriptor defaultHourlyMachineRateSortDescriptor;
        [ObservableProperty]
        private SortDescriptor defaultMaterialSortDescriptor;
        [ObservableProperty]
        private SortDescriptor defaultWorkstepSortDescriptor;
        [ObservableProperty]
        private SortDescriptor defaultWorkstepUsageSortDescriptor;
        [ObservableProperty]
        private SortDescriptor defaultItemUsageSortDescriptor;
        [ObservableProperty]
        private SortDescriptor defaultProcedureAdditionSortDescriptor;

        /// <summary>
        /// Each loading flag defaults to false. Because every collection has its own flag, one
        /// list's loading state is reported separately from the others.
        /// </summary>
        [ObservableProperty]
        private bool isLoadingCalculations;

        [ObservableProperty]
        private bool isLoadingCalculationProfiles;

        [ObservableProperty]
        private bool isLoadingManufacturers;

        [ObservableProperty]
        private bool isLoadingPrinters;

        [ObservableProperty]
        private bool isLoadingItems;

        [ObservableProperty]
        private bool isLoadingStorages;
        [ObservableProperty]
        private bool isLoadingProcedureAdditions;
        [ObservableProperty]
        private bool isLoadingProcedureCalculationParameters;
        [ObservableProperty]
        private bool isLoadingMaterials;
        [ObservableProperty]
        private bool isLoadingMaterialTypes;
        [ObservableProperty]
        private bool isLoadingWorksteps;
        [ObservableProperty]
        private bool isLoadingWorkstepCategories;
        [ObservableProperty]
        private bool isLoadingHourlyMachineRates;
        [ObservableProperty]
        private bool isLoadingCustomers;
        [ObservableProperty]
        private bool isLoadingFiles;
        [ObservableProperty]
        private bool isLoadingPrintInfos;
        [ObservableProperty]
        private bool dataChanged;
        [ObservableProperty]
        private bool isPrinterSelected;
        [ObservableProperty]
        private bool isCustomerSelected;
        [ObservableProperty]
        private bool isMaterialSelected;
        [ObservableProperty]
        private bool isLoadingFirebase;

        /// <summary>
        /// Defaults to false, like the other bool fields here.
        /// </summary>
        [ObservableProperty]
        private bool tutorialShown;
    }
}
