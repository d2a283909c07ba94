/*
 * Backs a modal page that creates or edits an hourly machine rate for a 3D printer and keeps the
 * derived figures in step with the user's input. Each input property has a change hook that
 * recalculates, in order, the yearly Depreciation and Interest where they depend on that input,
 * then MachineHourRate and then LifeTimeCosts, so each step reads values that are already up to
 * date. An existing rate arrives through navigation query attributes, which fills every field
 * through LoadItemForEdit. Save either writes the fields back onto that rate or builds a new one,
 * stores it in the database and navigates back with it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

using TelmeNia.Maui;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core;
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class NewHourlyMachineModalPageViewModel :
        AppViewModel, IQueryAttributable
    {
        #region Properties
        /// <summary>
        /// Name, MachineHours and ReplacementCosts are the three inputs SaveCommand_CanExcecute
        /// checks, so each notifies SaveCommand to re-query whether it can run.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial string Name { get; set; } = string.Empty;

        [ObservableProperty]
        public partial bool IsPerYear { get; set; } = true;
        /// <summary>
        /// Switching between yearly and monthly input changes the multiplier of 1 or 12 used in
        /// both the hour-rate and lifetime formulas, so every derived value is rebuilt.
        /// </summary>
        partial void OnIsPerYearChanged(bool value)
        {
            CalculateDepreciation();
            CalculateInterest();
            CalculateMachineHourRate();
            CalculateTotalCosts();
        }

        /// <summary>
        /// A fresh Guid per view model becomes the Id of a newly created rate; LoadItemForEdit
        /// replaces it with the edited rate's Id.
        /// </summary>
        [ObservableProperty]
        public partial Guid Id { get; set; } = Guid.NewGuid();

        [ObservableProperty]
        public partial double MachineHourRate { get; set; } = 0;

        [ObservableProperty]
        public partial double LifeTimeCosts { get; set; } = 0;

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial double MachineHours { get; set; } = 0;
        /// <summary>
        /// MachineHours affects only the hour rate and the total, not Depreciation or Interest.
        /// </summary>
        partial void OnMachineHoursChanged(double value)
        {
            CalculateMachineHourRate();
            CalculateTotalCosts();
        }

        /// <summary>
        /// The default of 4 years is the divisor for Depreciation; a value of 0 or less leaves
        /// Depreciation at 0.
        /// </summary>
        [ObservableProperty]
        public partial int UsefulYears { get; set; } = 4;

        partial void OnUsefulYearsChanged(int value)
        {
            CalculateDepreciation();
            CalculateMachineHourRate();
            CalculateTotalCosts();
        }

        [ObservableProperty]
        public partial double Depreciation { get; set; } = 0;

        /// <summary>
        /// The rate is a percentage, so the default of 3 means 3 percent of half the replacement
        /// cost per year.
        /// </summary>
        [ObservableProperty]
        public partial double InterestRate { get; set; } = 3;
        partial void OnInterestRateChanged(double value)
        {
            CalculateInterest();
            CalculateMachineHourRate();
            CalculateTotalCosts();
        }

        [ObservableProperty]
        public partial double Interest { get; set; } = 0;

        [ObservableProperty]
        public partial double MaintenanceCosts { get; set; } = 0;

        partial void OnMaintenanceCostsChanged(double value)
        {
            CalculateMachineHourRate();
            CalculateTotalCosts();
        }

        [ObservableProperty]
        public partial double LocationCosts { get; set; } = 0;
        partial void OnLocationCostsChanged(double value)
        {
            CalculateMachineHourRate();
            CalculateTotalCosts();
        }

        [ObservableProperty]
        public partial double EnergyCosts { get; set; } = 0;
        partial void OnEnergyCostsChanged(double value)
        {
            CalculateMachineHourRate();
            CalculateTotalCosts();
        }

        [ObservableProperty]
        public partial double AdditionalCosts { get; set; } = 0;
        partial void OnAdditionalCostsChanged(double value)
        {
            CalculateMachineHourRate();
            CalculateTotalCosts();
        }

        [ObservableProperty]
        public partial double MaintenanceVariableCosts { get; set; } = 0;
        partial void OnMaintenanceVariableCostsChanged(double value)
        {
            CalculateMachineHourRate();
            CalculateTotalCosts();
        }
        [ObservableProperty]
        public partial double EnergyVariableCosts { get; set; } = 0;
        partial void OnEnergyVariableCostsChanged(double value)
        {
            CalculateMachineHourRate();
            CalculateTotalCosts();
        }
        [ObservableProperty]
        public partial double AdditionalVariableCosts { get; set; } = 0;
        partial void OnAdditionalVariableCostsChanged(double value)
        {
            CalculateMachineHourRate();
            CalculateTotalCosts();
        }

        [ObservableProperty]
        public partial IList SelectedAttributeList { get; set; } = new ArrayList();

        [ObservableProperty]
        public partial bool ShowAdditionalAttributes { get; set; } = true;
        /// <summary>
        /// While IsLoading is true the change only updates the view, so values set during loading
        /// are not written back to the stored settings.
        /// </summary>
        partial void OnShowAdditionalAttributesChanged(bool value)
        {
            if(!IsLoading)
            {
                SettingsApp.Material_ShowAdditionalAttributes = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Material_ShowAdditionalAttributes, null);
            }
        }

        [ObservableProperty]
        public partial HourlyMachineRate HourlyMachineRate { get; set; }
        /// <summary>
        /// A non-null rate puts the page into edit mode and copies its fields into the form.
        /// Setting this property to null turns edit mode off but leaves the form values as they
        /// are.
        /// </summary>
        partial void OnHourlyMachineRateChanged(HourlyMachineRate value)
        {
            IsEdit = value is not null;
            if(IsEdit)
            {
                LoadItemForEdit();
            }
        }

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial double ReplacementCosts { get; set; } = 0;
        /// <summary>
        /// ReplacementCosts feeds every formula, so all four calculations run, with Depreciation
        /// and Interest first because the later two read them.
        /// </summary>
        partial void OnReplacementCostsChanged(double value)
        {
            CalculateDepreciation();
            CalculateInterest();
            CalculateMachineHourRate();
            CalculateTotalCosts();
        }

        [ObservableProperty]
        public partial Printer3d Printer { get; set; }
        /// <summary>
        /// Choosing a printer overwrites ReplacementCosts and Name with its price and name, which
        /// in turn recalculates everything and re-checks SaveCommand. A null printer gives 0 and an
        /// empty name, which disables Save.
        /// </summary>
        partial void OnPrinterChanged(Printer3d value)
        {
            ReplacementCosts = value?.Price ?? 0;
            Name = value?.Name ?? string.Empty;
        }


        [ObservableProperty]
        public partial bool IsEdit { get; set; }

        [ObservableProperty]
        public partial bool HasChanges { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// The dispatcher and provider are passed to the base class and are also kept in this
        /// class's properties.
        /// </summary>
        public NewHourlyMachineModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Raises a change for HourlyMachineRates so bindings read the collection again after items
        /// are added or removed.
        /// </summary>
        void MachineHourRates_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(HourlyMachineRates));
        }

        [RelayCommand]
        private async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                await LoadPrintersFromDatabase();

                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // Keeps the current printer if a printer with the same Id is in the reloaded
                    // list, and otherwise takes the first printer, or null when the list is empty.
                    Printer = Printers?.FirstOrDefault(m => m?.Id == Printer?.Id) 
                        ?? Printers?.FirstOrDefault();
                });
                
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // This runs after the try and catch, so the busy state and the refresh indicator are
            // cleared whether loading succeeded or failed.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });

        }

        bool SaveCommand_CanExcecute()
        {
            // All three conditions must hold; for example, a name with MachineHours of 0 still
            // disables Save.
            return (Name?.Length > 0)
                && (MachineHours > 0)
                && (ReplacementCosts > 0);
        }
        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        private async Task Save()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // The rate object is updated inside the dispatcher so its properties are changed
                // on the UI thread, as the page's bindings expect.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    if (IsEdit && HourlyMachineRate is not null)
                    {
                        HourlyMachineRate.PrinterId = Printer is not null ? Printer.Id : Guid.Empty;
                        HourlyMachineRate.Name = Name;
                        HourlyMachineRate.ReplacementCosts = ReplacementCosts;
                        HourlyMachineRate.InterestRate = InterestRate;
                        HourlyMachineRate.MachineHours = MachineHours;
                        HourlyMachineRate.PerYear = IsPerYear;
                        HourlyMachineRate.UsefulLifeYears = UsefulYears;
                        HourlyMachineRate.MaintenanceCosts = MaintenanceCosts;
                        HourlyMachineRate.MaintenanceCostsVariable = MaintenanceVariableCosts;
                        HourlyMachineRate.LocationCosts = LocationCosts;
                        HourlyMachineRate.EnergyCosts = EnergyCosts;
                        HourlyMachineRate.EnergyCostsVariable = EnergyVariableCosts;
                        HourlyMachineRate.AdditionalCosts = AdditionalCosts;
                        HourlyMachineRate.AdditionalCostsVariable = AdditionalVariableCosts;
                    }
                    else
                    {
                        // Assigning a new rate here runs OnHourlyMachineRateChanged, which sets
                        // IsEdit to true and reloads the same values into the form through
                        // LoadItemForEdit.
                        HourlyMachineRate = new HourlyMachineRate()
                        {
                            Id = Id,
                            PrinterId = Printer is not null ? Printer.Id : Guid.Empty,
                            Name = Name,
                            ReplacementCosts = ReplacementCosts,
                            InterestRate = InterestRate,
                            MachineHours = MachineHours,
                            PerYear = IsPerYear,
                            UsefulLifeYears = UsefulYears,
                            MaintenanceCosts = MaintenanceCosts,
                            MaintenanceCostsVariable = MaintenanceVariableCosts,
                            LocationCosts = LocationCosts,
                            EnergyCosts = EnergyCosts,
                            EnergyCostsVariable = EnergyVariableCosts,
                            AdditionalCosts = AdditionalCosts,
                            AdditionalCostsVariable = AdditionalVariableCosts,
                        };
                    }
                });
                // The rate is stored first, then DataChanged is set so that the next OnLoadedAsync
                // refreshes the lists, then the page returns with the rate under the
                // "hourlymachinerate" key. If any step throws, the error is logged and the page
                // stays open.
                await DatabaseHandler.Instance.SetHourlyMachineRateWithChildrenAsync(HourlyMachineRate);
                AppData.DataChanged = true;
                await ShellNavigator.Instance.GoBackAsync(new()
                {
                    { "hourlymachinerate", HourlyMachineRate },
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Busy is cleared after the try and catch, so it is reset on success and on failure.
            await SetBusyAsync(false, Dispatcher);
        }

        void LoadItemForEdit()
        {
            try
            {
                if(HourlyMachineRate is not null)
                {
                    Id = HourlyMachineRate.Id;
                    // With no matching printer, this falls back to the first printer, or to a new
                    // empty one when the list is empty. The rate comes with the navigation, before the
                    // page has loaded its lists, so the list is taken from the loaded data here.
                    Printers ??= [.. AppData.Printers ?? []];
                    Printer = Printers.FirstOrDefault(printer => printer.Id == HourlyMachineRate.PrinterId) 
                        ?? ( Printers.Count > 0 ? Printers[0] : new() );
                    // This must come after Printer is set, because OnPrinterChanged overwrites
                    // Name and ReplacementCosts with the printer's.
                    Name = HourlyMachineRate.Name;
                    // Each of the assignments below runs its own change hook, so the derived
                    // values are recalculated several times while loading. The last recalculation
                    // uses all the loaded values.
                    ReplacementCosts = HourlyMachineRate.ReplacementCosts;
                    MachineHours = HourlyMachineRate.MachineHours;
                    InterestRate = HourlyMachineRate.InterestRate;
                    UsefulYears = HourlyMachineRate.UsefulLifeYears;
                    IsPerYear = HourlyMachineRate.PerYear;
                    MaintenanceCosts = HourlyMachineRate.MaintenanceCosts;
                    MaintenanceVariableCosts = HourlyMachineRate.MaintenanceCostsVariable;
                    LocationCosts = HourlyMachineRate.LocationCosts;
                    AdditionalCosts = HourlyMachineRate.AdditionalCosts;
                    AdditionalVariableCosts = HourlyMachineRate.AdditionalCostsVariable;
                    EnergyCosts = HourlyMachineRate.EnergyCosts;
                    EnergyVariableCosts = HourlyMachineRate.EnergyCostsVariable;
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }

        }

        /// <summary>
        /// Depreciation is spread evenly over the useful life: 1000 over 4 years gives 250 per
        /// year, rounded to cents.
        /// </summary>
        double CalculateDepreciation()
        {
            try
            {
                Depreciation = 0;
                if (ReplacementCosts > 0 && UsefulYears > 0)
                {
                    Depreciation = Math.Round(ReplacementCosts / UsefulYears, 2);
                }
                return Depreciation;
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
                return 0;
            }
        }
        double CalculateInterest()
        {
            try
            {
                Interest = 0;
                if (ReplacementCosts > 0 && InterestRate > 0)
                {
                    // Interest is charged on the average tied-up capital, half the replacement
                    // cost: 1000 / 2 / 100 * 3 = 15 per year.
                    Interest = Math.Round(((ReplacementCosts / 2) / 100) * InterestRate, 2);
                }
                return Interest;
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
                return 0;
            }
        }

        /// <summary>
        /// MachineHourRate is reset first, so an early return or an exception leaves it at 0 rather
        /// than at an old value.
        /// </summary>
        double CalculateMachineHourRate()
        {
            MachineHourRate = 0;
            try
            {
                if (MachineHours <= 0) return 0;
                // With yearly input, 250 depreciation plus 15 interest plus 100 fixed and 20
                // variable costs over 1000 hours gives 0.385. With monthly input, the running
                // costs and MachineHours are each multiplied by 12, but Depreciation and Interest
                // are not. For example, 10 per month in costs and 100 hours per month give (250 +
                // 15 + 120) / 1200 ≈ 0.32.
                MachineHourRate = (Depreciation + Interest
                    + (((MaintenanceCosts + LocationCosts + EnergyCosts + AdditionalCosts) * (IsPerYear ? 1 : 12))
                    + ((MaintenanceVariableCosts + EnergyVariableCosts + AdditionalVariableCosts) * (IsPerYear ? 1 : 12)))
                    )
                    / (MachineHours * (IsPerYear ? 1 : 12));
                // The property keeps the unrounded value, while the return value is rounded to two
                // places, 0.39 for the 0.385 example. The change hooks ignore this return value.
                return Math.Round(MachineHourRate, 2);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
                return 0;
            }
        }
        double CalculateTotalCosts()
        {
            // The total is reset first, so an exception leaves LifeTimeCosts at 0.
            LifeTimeCosts = 0;
            try
            {
                // Running costs are turned into a yearly sum, the yearly Interest is added and the
                // total is multiplied by UsefulYears, then replacement cost is added. For example,
                // 1000 + (15 + 10 * 12) * 4 = 1540 with monthly input.
                LifeTimeCosts = (ReplacementCosts 
                    + ((Interest
                    + (
                       (MaintenanceCosts + LocationCosts + EnergyCosts + AdditionalCosts
                       + (MaintenanceVariableCosts + EnergyVariableCosts + AdditionalVariableCosts))
                       * (IsPerYear ? 1 : 12)
                      )) * UsefulYears)
                    );
                return LifeTimeCosts;
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
                return 0;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Loading starts on a background task and is not awaited, so the event handler returns at
        /// once.
        /// </summary>
        public void Pages_Loaded(object sender, EventArgs e)
        {
            _ = Task.Run(OnLoadedAsync);
        }
        #endregion

        #region Overrides
        async private Task OnLoadedAsync()
        {
            try
            {
                // Data is reloaded only after something marked it as changed, and the flag is
                // cleared afterwards so that later loads skip the database.
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    AppData.LastRefresh = DateTime.Now;
                    AppData.DataChanged = false;
                }
                await base.OnLoadedAsync();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, true);
            }
        }
        public void OnAppearing()
        {
            try
            {
                // The page is marked busy before any loading starts; the busy flag is cleared
                // later through the dispatcher.
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // While IsStartUp is true, only the base behavior runs. Settings and data are
                // loaded only on later appearances.
                if (!IsStartUp)
                {
                    LoadSettings();
                    _ = Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // This runs whether or not the try failed, so IsStartUp is set to false and busy is
            // cleared in every case.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion

        #region Navigation
        /// <summary>
        /// Keys are applied in a fixed order: name, price, printer, hourlymachinerate. A printer in
        /// the same query overwrites the given name and price, and a rate given last overwrites all
        /// three through LoadItemForEdit.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("name", out object nameObj))
            {
                if (nameObj is string name)
                {
                    Name = name;
                    // The generated setter raises a change only when the value differs; this call
                    // raises it again even when the value is unchanged.
                    OnPropertyChanged(nameof(Name));
                }
            }

            if (query.TryGetValue("price", out object priceObj))
            {
                // Only a boxed double is accepted, so a price passed as an int or a decimal is
                // ignored.
                if (priceObj is double price)
                {
                    ReplacementCosts = price;
                    OnPropertyChanged(nameof(ReplacementCosts));
                }
            }

            if (query.TryGetValue("printer", out object printer3dObj)
                && printer3dObj is Printer3d printer3d)
            {
                Printer = printer3d;
                OnPropertyChanged(nameof(Printer));
            }
            
            if (query.TryGetValue("hourlymachinerate", out object hourlyRatObj)
                && hourlyRatObj is HourlyMachineRate hourlyRate)
            {
                // Assigning the rate switches the page into edit mode through
                // OnHourlyMachineRateChanged.
                HourlyMachineRate = hourlyRate;
                OnPropertyChanged(nameof(HourlyMachineRate));
            }
        }
        #endregion
    }
}
