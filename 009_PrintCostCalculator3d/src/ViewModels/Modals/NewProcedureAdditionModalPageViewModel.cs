/*
 * View model for a modal page that creates a procedure addition or edits one, together with its
 * list of calculation parameters. Navigation query values supply a preset flag, an existing
 * addition and extra parameters. Assigning the addition copies its fields into the editable
 * properties, and assigning a parameter appends it to the list. Save either updates the existing
 * object or builds a new one, stores it with its children, flags app data as changed and navigates
 * back with the saved addition. The IsLoading flag keeps settings that are being read from being
 * written straight back.
 */
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using Syncfusion.Maui.DataSource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class NewProcedureAdditionModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Properties

        [ObservableProperty]
        public partial bool ShowAdditionalAttributes { get; set; } = true;

        [ObservableProperty]
        public partial Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Name, Description and ToolTip each re-evaluate SaveCommand, so the save button enables
        /// only once all three hold text.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial string Name { get; set; } = string.Empty;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial string Description { get; set; } = string.Empty;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial string ToolTip { get; set; } = string.Empty;

        [ObservableProperty]
        public partial bool Enabled { get; set; } = true;

        [ObservableProperty]
        public partial Material3dFamily TargetFamily { get; set; }

        [ObservableProperty]
        public partial ProcedureAdditionTarget Target { get; set; } = ProcedureAdditionTarget.AdditionalCost;

        [ObservableProperty]
        public partial bool HasChanges { get; set; } = false;

        [ObservableProperty]
        public partial bool IsEdit { get; set; } = false;

        [ObservableProperty]
        public partial bool Preset { get; set; } = false;

        [ObservableProperty]
        public partial SortDescriptor DefaultSortDescriptor { get; set; } = new()
        {
            Direction = Syncfusion.Maui.DataSource.ListSortDirection.Descending,
            PropertyName = nameof(ProcedureCalculationParameter.Name),
        };

        [ObservableProperty]
        public partial IList SelectedAttributeList { get; set; } = new ArrayList();

        [ObservableProperty]
        public partial ProcedureAddition? ProcedureAddition { get; set; }


        /// <summary>
        /// Starts as an empty collection so that parameters arriving through the query can be
        /// appended. LoadItemForEdit replaces the whole instance.
        /// </summary>
        [ObservableProperty]
        public partial ObservableCollection<ProcedureCalculationParameter>? CalculationParameters { get; set; } = new();


        [ObservableProperty]
        public partial ProcedureCalculationParameter? CalculationParameter { get; set; }

        [ObservableProperty]
        public partial ProcedureCalculationParameter? SelectedCalculationParameter { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The settings are loaded here so ShowAdditionalAttributes already holds the stored value
        /// before the page binds to it.
        /// </summary>
        public NewProcedureAdditionModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            this.Dispatcher = dispatcher;
            this.Provider = provider;

            LoadSettings();
        }
        private void LoadSettings()
        {
            base.LoadSettings();
            // While IsLoading is true, OnShowAdditionalAttributesChanged skips writing, so reading
            // the stored value does not save it straight back.
            this.IsLoading = true;

            this.ShowAdditionalAttributes = SettingsApp.Material_ShowAdditionalAttributes;

            this.IsLoading = false;

        }
        #endregion

        #region Query
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // The preset flag is read before the addition, because OnProcedureAdditionChanged
            // checks Preset when the addition is assigned just below.
            if (query.TryGetValue("preset", out object? data) && data is bool @bool)
            {
                Preset = @bool;
                this.OnPropertyChanged(nameof(Preset));
            }
            if (query.TryGetValue("procedureaddition", out object? editItem))
            {
                if (editItem is ProcedureAddition pa)
                {
                    // Assigning the addition runs OnProcedureAdditionChanged, which fills the form
                    // fields through LoadItemForEdit.
                    this.ProcedureAddition = pa;
                    this.OnPropertyChanged(nameof(ProcedureAddition));
                }
            }
            if (query.TryGetValue("calculationparameter", out object? calcParam))
            {
                if (calcParam is ProcedureCalculationParameter calc)
                {
                    // Assigning the parameter runs OnCalculationParameterChanged, which appends it
                    // to CalculationParameters.
                    CalculationParameter = calc;
                    this.OnPropertyChanged(nameof(CalculationParameter));
                }
            }
        }

        partial void OnShowAdditionalAttributesChanged(bool value)
        {
            if (true != IsLoading)
            {
                SettingsApp.Material_ShowAdditionalAttributes = value;
                // The setting is updated in memory first and then persisted. The lambda selects
                // which setting to save.
                SettingsApp.SaveSetting(setting => SettingsApp.Material_ShowAdditionalAttributes);
            }
        }

        partial void OnProcedureAdditionChanged(ProcedureAddition? value)
        {
            // In preset mode IsEdit is left unchanged, which is false by default. A preset
            // addition therefore only seeds the form, and Save creates a new record from it.
            if (!Preset)
                IsEdit = value != null;
            if (IsEdit || Preset)
                LoadItemForEdit();
        }
        /// <summary>
        /// Null values are ignored. Each new non-null parameter is appended, so the list grows with
        /// every assignment.
        /// </summary>
        partial void OnCalculationParameterChanged(ProcedureCalculationParameter? value)
        {
            if (value != null)
            {
                CalculationParameters?.Add(value);
            }
        }

        #endregion
        #region Commands
        [RelayCommand]
        async Task GoBack()
        {
            await Back();
        }

        [RelayCommand]
        async Task Refresh()
        {
            try
            {
                // Set the menu to busy so that all stuff happens in the background
                await SetBusyAsync(true, Dispatcher);

                // Try to add any kind of delay (e.g. fixing to late data load if triggered due to onAppearing event)
                await Task.Delay(10);
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        /// <summary>
        /// Uses lifted comparisons, so a null string yields false just as an empty one does. For
        /// example, Name "A", Description "B" and ToolTip "" gives false.
        /// </summary>
        bool SaveCommand_CanExcecute() => Name?.Length > 0 && Description?.Length > 0 && ToolTip?.Length > 0;
        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        async Task Save()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                // The bound properties are read and ProcedureAddition is assigned on the
                // dispatcher, because the page observes them.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // When editing, the existing object is updated in place and keeps its Id.
                    // Otherwise a new addition is built with this view model's Id. For a preset
                    // that Id is the Guid generated at construction, so the copy gets its own
                    // identity.
                    if (IsEdit && ProcedureAddition != null)
                    {
                        ProcedureAddition.Name = Name;
                        ProcedureAddition.Description = Description;
                        ProcedureAddition.ToolTip = ToolTip;
                        ProcedureAddition.Enabled = Enabled;
                        ProcedureAddition.Target = Target;
                        ProcedureAddition.TargetFamily = TargetFamily;
                        // ToList copies the current parameters into a new list that the addition
                        // holds.
                        ProcedureAddition.Parameters = CalculationParameters.ToList();
                    }
                    else
                    {
                        ProcedureAddition = new()
                        {
                            Id = Id,
                            Name = Name,
                            Description = Description,
                            ToolTip = ToolTip,
                            Enabled = Enabled,
                            Target = Target,
                            TargetFamily = TargetFamily,
                            Parameters = CalculationParameters.ToList()
                        };
                    }
                });

                // The addition is stored with its child parameters before navigating, so the
                // caller receives a record that has already been saved.
                await DatabaseHandler.Instance.SetProcedureAdditionWithChildrenAsync(ProcedureAddition);
                // This flag makes OnLoadedAsync run a refresh the next time a page loads.
                AppData.DataChanged = true;
                // The saved addition is passed back under the same "procedureaddition" key that
                // ApplyQueryAttributes reads.
                await ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>
                {
                    { "procedureaddition", ProcedureAddition },
                });
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Busy is cleared whether or not saving failed. After a failure the page stays open.
            await SetBusyAsync(false, Dispatcher);
        }

        void LoadItemForEdit()
        {
            try
            {
                if (ProcedureAddition != null)
                {
                    // For a preset the source Id is not copied, so saving produces a separate
                    // record.
                    if (!Preset)
                        Id = ProcedureAddition.Id;
                    Name = ProcedureAddition.Name;
                    Description = ProcedureAddition.Description;
                    ToolTip = ProcedureAddition.ToolTip;
                    Enabled = ProcedureAddition.Enabled;
                    Target = ProcedureAddition.Target;
                    TargetFamily = ProcedureAddition.TargetFamily;
                    // The parameters are copied into a new collection, so adding to the form's
                    // list does not change ProcedureAddition.Parameters until Save assigns it.
                    ObservableCollection<ProcedureCalculationParameter> parameters = new();
                    foreach (ProcedureCalculationParameter calc in ProcedureAddition.Parameters)
                    {
                        parameters.Add(calc);
                    }
                    CalculationParameters = parameters;
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
        }

        #endregion
        #region PageEvents


        public void Pages_Loaded(object sender, System.EventArgs e)
        {
            // OnLoadedAsync runs on the thread pool without being awaited. Its errors are caught
            // and logged inside it.
            Task.Run(OnLoadedAsync);
        }

        private async Task OnLoadedAsync()
        {
            try
            {
                // A refresh runs only when data was flagged as changed. The flag is then cleared
                // and the refresh time recorded, so the next load skips it.
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    AppData.LastRefresh = DateTime.Now;
                    AppData.DataChanged = false;
                }
                await base.OnLoadedAsync();
            }
            catch (System.Exception ex)
            {
                EventManager.Instance.LogError(ex, showAlert: true);
            }
        }

        /// <summary>
        /// The page shows busy on every appearance. Settings and load logic rerun only after the
        /// first appearance, because IsStartUp is cleared on the dispatcher at the end.
        /// </summary>
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);

                if (IsStartUp is not true)
                {
                    LoadSettings();
                    Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Runs even after an exception, so busy is cleared. OnLoadedAsync may still be running
            // at that point, since it was started without awaiting.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion
    }
}
