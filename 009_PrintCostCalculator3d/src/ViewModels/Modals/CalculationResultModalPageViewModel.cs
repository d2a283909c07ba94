/*
 * Shows the cost breakdown of one calculation in a modal page. A calculation comes in through
 * Shell query attributes under the key "calculation". Setting it switches on IsEdit and runs
 * LoadItemForEdit, which recomputes the costs, fills one chart collection and total per cost
 * category, and builds the waterfall series from the combined Costs list. OnAppearing calls
 * LoadItemForEdit again in edit mode, so the same data is usually computed twice. Busy and startup
 * flags are cleared through the dispatcher after each load.
 */
using TelmeNia.Shared.Core.Dispatch;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Resources.Localization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.Maui.Data;
using Syncfusion.Maui.DataSource;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.Core.Utilities;
using PrintCostCalculator3d.Utilities;
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class CalculationResultModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Properties

        /// <summary>
        /// Assigning this runs OnCalculationChanged, so every derived collection and total below is
        /// rebuilt from it.
        /// </summary>
        [ObservableProperty]
        public partial Calculation3dEnhanced? Calculation { get; set; }

        [ObservableProperty]
        public partial bool HasChanges { get; set; }

        [ObservableProperty]
        public partial bool IsEdit { get; set; }

        [ObservableProperty]
        public partial bool AskOnLeaving { get; set; } = true;

        [ObservableProperty]
        public partial Guid Id { get; set; } = Guid.NewGuid();

        [ObservableProperty]
        public partial bool HasWorksteps { get; set; }

        /// <summary>
        /// Set only when the calculation is also a Calculation3d; otherwise it keeps its earlier
        /// value.
        /// </summary>
        [ObservableProperty]
        public partial double Price { get; set; }

        [ObservableProperty]
        public partial double TotalMachineCosts { get; set; }
        [ObservableProperty]
        public partial double TotalMaterialCosts { get; set; }
        [ObservableProperty]
        public partial double TotalWorkstepCosts { get; set; }
        [ObservableProperty]
        public partial double TotalItemCosts { get; set; }
        [ObservableProperty]
        public partial double TotalCustomAdditionsCosts { get; set; }
        [ObservableProperty]
        public partial double TotalRatesCosts { get; set; }
        [ObservableProperty]
        public partial double TotalTax { get; set; }
        [ObservableProperty]
        public partial double TotalMargin { get; set; }
        [ObservableProperty]
        public partial double TotalProcedureAdditions { get; set; }

        /// <summary>
        /// Holds the general cost items, with the material and machine items appended after them in
        /// LoadItemForEdit; it is the only input to the waterfall.
        /// </summary>
        [ObservableProperty]
        public partial ObservableCollection<Calculation3dChartItem> Costs { get; set; } = [];
        /// <summary>
        /// Ordered as one Total entry, then one negative step per attribute type other than margin,
        /// then a positive margin summary entry.
        /// </summary>
        [ObservableProperty]
        public partial ObservableCollection<WaterfallChartListItem> WaterfallCosts { get; set; } = [];

        [ObservableProperty]
        public partial ObservableCollection<Calculation3dChartItem> MachineCosts { get; set; } = [];
        [ObservableProperty]
        public partial ObservableCollection<Calculation3dChartItem> MaterialUsage { get; set; } = [];
        [ObservableProperty]
        public partial ObservableCollection<Calculation3dChartItem> MaterialCosts { get; set; } = [];
        [ObservableProperty]
        public partial ObservableCollection<Calculation3dChartItem> CustomAdditionsCosts { get; set; } = [];
        [ObservableProperty]
        public partial ObservableCollection<Calculation3dChartItem> WorkstepCosts { get; set; } = [];
        [ObservableProperty]
        public partial ObservableCollection<Calculation3dChartItem> ItemCosts { get; set; } = [];
        [ObservableProperty]
        public partial ObservableCollection<Calculation3dChartItem> RatesCosts { get; set; } = [];

        /// <summary>
        /// Chart lists sort descending by AttributeItem unless the view replaces this descriptor.
        /// </summary>
        [ObservableProperty]
        public partial SortDescriptor DefaultSortDescriptor { get; set; } = new()
        {
            Direction = Syncfusion.Maui.DataSource.ListSortDirection.Descending,
            PropertyName = nameof(Calculation3dChartItem.AttributeItem)
        };

        #endregion
        #region Constructor
        public CalculationResultModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Save and GoBack make the same Back call; nothing in this class writes the calculation
        /// anywhere.
        /// </summary>
        [RelayCommand]
        private Task GoBack() => Back();

        [RelayCommand]
        private Task Save() => Back();

        /// <summary>
        /// Refresh is disabled while IsRefreshing is true, so a refresh already running is not
        /// started again.
        /// </summary>
        private bool RefreshCommand_CanExcecute() =>
                    IsRefreshing == false;

        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        private async Task Refresh()
        {
            try
            {
                // Refresh only shows the busy state for a short delay; it reloads no data.
                await SetBusyAsync(true, Dispatcher);

                await Task.Delay(100);

            }
            catch (Exception ex)
            {
                PrintCostCalculator3d.Models.EventLogger.EventManager.Instance.LogError(ex);
            }
            // Runs after the try/catch, so the busy and refreshing flags are cleared even when an
            // exception was logged.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Each category list goes through ChartElementTranslator into a fresh collection that is
        /// assigned whole. Bound views then get one property change per category instead of one
        /// change per added item. Any exception is logged and leaves the properties set so far in
        /// place.
        /// </summary>
        private void LoadItemForEdit()
        {
            try
            {
                if (Calculation is not null)
                {
                    // Costs are recomputed before any of the Get…Costs lists are read below.
                    Calculation.CalculateCosts();

                    HasWorksteps = Calculation.WorkstepUsages.Count > 0;

                    List<Calculation3dChartItem> costs = Calculation.GetCosts();
                    ObservableCollection<Calculation3dChartItem> tmp = [];
                    foreach (Calculation3dChartItem item in ChartElementTranslator.TranslateCostElementNames(costs))
                        tmp.Add(item);
                    // Costs is assigned before the material and machine items are appended, so
                    // those appends raise collection changes on the instance already bound.
                    Costs = tmp;

                    tmp = [];
                    foreach (Calculation3dChartItem item in ChartElementTranslator.TranslateCostElementNames(Calculation.GetMaterialCosts()))
                        tmp.Add(item);
                    MaterialCosts = tmp;
                    // Each total is the sum of its translated items' Value; for example, material
                    // items of 2.5 and 1.5 give TotalMaterialCosts 4.0.
                    TotalMaterialCosts = MaterialCosts.Sum(i => i.Value);
                    foreach (Calculation3dChartItem item in MaterialCosts)
                        Costs.Add(item);

                    tmp = [];
                    foreach (Calculation3dChartItem item in ChartElementTranslator.TranslateCostElementNames(Calculation.GetMachineCosts()))
                        tmp.Add(item);
                    MachineCosts = tmp;
                    TotalMachineCosts = MachineCosts.Sum(i => i.Value);
                    foreach (Calculation3dChartItem item in MachineCosts)
                        Costs.Add(item);

                    // Workstep, item, custom-addition and rate items are not added to Costs, so
                    // the waterfall built from Costs leaves them out.
                    tmp = [];
                    foreach (Calculation3dChartItem item in ChartElementTranslator.TranslateCostElementNames(Calculation.GetWorkstepCosts()))
                        tmp.Add(item);
                    WorkstepCosts = tmp;
                    TotalWorkstepCosts = WorkstepCosts.Sum(i => i.Value);


                    tmp = [];
                    foreach (Calculation3dChartItem item in ChartElementTranslator.TranslateCostElementNames(Calculation.GetItemCosts()))
                        tmp.Add(item);
                    ItemCosts = tmp;
                    TotalItemCosts = ItemCosts.Sum(i => i.Value);

                    tmp = [];
                    foreach (Calculation3dChartItem item in ChartElementTranslator.TranslateCostElementNames(Calculation.GetCustomAdditionsCosts()))
                        tmp.Add(item);
                    CustomAdditionsCosts = tmp;
                    TotalCustomAdditionsCosts = CustomAdditionsCosts.Sum(i => i.Value);

                    // The untranslated rates list is kept for filtering tax and margin by
                    // AttributeType; for example, tax entries of 1.90 and 0.10 give TotalTax 2.00.
                    List<Calculation3dChartItem> rates = Calculation.GetRatesCosts();

                    tmp = [];
                    foreach (Calculation3dChartItem item in ChartElementTranslator.TranslateCostElementNames(rates))
                        tmp.Add(item);
                    RatesCosts = tmp;
                    TotalRatesCosts = RatesCosts.Sum(i => i.Value);
                    TotalTax = rates.Where(r => r.AttributeType == CalculationAttributeType.Percentage_Tax).Sum(i => i.Value);
                    TotalMargin = rates.Where(r => r.AttributeType == CalculationAttributeType.Percentage_Margin).Sum(i => i.Value);
                    BuildWaterfallCosts(Costs);

                    // The discard only wraps the assignment; Price changes only when the runtime
                    // type is Calculation3d.
                    if (Calculation is Calculation3d calculation)
                    _ = Price = calculation.TotalCosts;
                }
            }
            catch (Exception ex)
            {
                PrintCostCalculator3d.Models.EventLogger.EventManager.Instance.LogError(ex);
            }
        }

        /// <summary>
        /// Builds the waterfall from the calculation's TotalCosts downward. If Calculation is null,
        /// the starting bar is 0.
        /// </summary>
        private void BuildWaterfallCosts(ObservableCollection<Calculation3dChartItem> costs)
        {
            ObservableCollection<WaterfallChartListItem> waterfall = new()
            {
                new WaterfallChartListItem()
                {
                    Name = Strings.Total,
                    Value = Calculation?.TotalCosts ?? 0,
                }
            };
            // Margin items are grouped out here and added separately at the end. Each remaining
            // attribute type becomes one negative step; for example, material items of 3 and 2
            // give a single step of -5.
            costs.Where(c => c.AttributeType != CalculationAttributeType.Percentage_Margin).GroupBy(c => c.AttributeType).ForEach(c =>
            {
                // GroupBy never yields an empty group, so the first item supplies the group's
                // type; the nullable fallback would map to the enum's default value.
                CalculationAttributeType? type = c?.FirstOrDefault()?.AttributeType;
                string name = GetLocalizedCalculationAttributeType(type.GetValueOrDefault());
                double value = c?.Sum(f => f.Value) ?? 0;
                WaterfallChartListItem item = new()
                {
                    Name = name,
                    Value = value * -1,
                };
                waterfall.Add(item);
            });
            // The margin is summed across all margin items and shown as a positive summary bar
            // rather than a deduction.
            double margin = costs.Where(c => c.AttributeType == CalculationAttributeType.Percentage_Margin).Sum(c => c.Value);
            waterfall.Add(new WaterfallChartListItem
            {
                Name = Strings.Margin,
                Value = margin,
                IsSummary = true
            });
            // WaterfallCosts is bound to the chart, so the whole collection is swapped in through
            // the dispatcher.
            DispatchManager.Instance.Dispatch(() =>
            {
                WaterfallCosts = waterfall;
            });
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Busy is set at the start and cleared in the dispatched block at the end, even after a
        /// logged failure.
        /// </summary>
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // LoadSettings is skipped while IsStartUp is true; the dispatched block below sets
                // IsStartUp to false only after this call has finished its work.
                if (!IsStartUp)
                {
                    LoadSettings();
                }
                // In edit mode every appearance recomputes the whole breakdown, including data
                // already loaded by OnCalculationChanged.
                if (IsEdit)
                {
                    LoadItemForEdit();
                }
            }
            catch (Exception ex)
            {
                PrintCostCalculator3d.Models.EventLogger.EventManager.Instance.LogError(ex);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        public void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
            }
            catch (Exception ex)
            {
                PrintCostCalculator3d.Models.EventLogger.EventManager.Instance.LogError(ex);
            }
        }
        #endregion

        #region PropertyChanged
        /// <summary>
        /// A null value sets IsEdit to false but leaves the previous collections and totals as they
        /// were.
        /// </summary>
        partial void OnCalculationChanged(Calculation3dEnhanced? value)
        {
            IsEdit = value is not null;
            if (IsEdit)
                LoadItemForEdit();
        }
        /// <summary>
        /// Only a Calculation3dEnhanced under the key "calculation" is accepted; a missing key or
        /// another type leaves the current calculation unchanged.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("calculation", out object? value))
            {
                if (value is Calculation3dEnhanced calculation)
                {
                    Calculation = calculation;
                    // The generated setter raises PropertyChanged only when the value differs;
                    // this extra call raises it even when the same instance is passed again.
                    OnPropertyChanged(nameof(Calculation));
                }
            }
        }

        #endregion
    }
}
