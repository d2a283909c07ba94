/*
 * Backs a modal page where the user picks a material from a preset list, filters and sorts it, and
 * sends the choice back through shell back-navigation. Changes to the filter or the selected
 * manufacturer go through FilterListView, which starts Refresh in the background to reload the
 * list. Pages_Loaded and OnAppearing both lead to OnLoadedAsync, which reloads only while the
 * shared Singleton.AppData.DataChanged flag is set. OnAppearing skips that reload on the first
 * appearance, when IsStartUp is still true. IsRefreshing and SelectedMaterial decide whether the
 * refresh and use commands can run.
 */
#nullable enable
namespace PrintCostCalculator3d.ViewModels.Modals
{
    using Microsoft.Maui.Controls;
    using PrintCostCalculator3d.Enums;
    using PrintCostCalculator3d.Models;
    using PrintCostCalculator3d.Models.Filtering.Custom;
    using Syncfusion.Maui.DataSource;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    // SQLite
    using TelmeNia.Print3d.SQLite;
    using CommunityToolkit.Mvvm.ComponentModel;
    using CommunityToolkit.Mvvm.Input;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using TelmeNia.Shared.Core.Dispatch;
    using System.Diagnostics.CodeAnalysis;
    using TelmeNia.Shared.Core.NavigationManager;

    public partial class SelectMaterialFromPresetsModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Constructor
        public SelectMaterialFromPresetsModalPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
        }
        #endregion

        #region Overrides
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Setting Filter also runs OnFilterChanged, so a filter passed in the query starts a
            // reload. The explicit notification still raises PropertyChanged when the same
            // instance is passed again, because the generated setter skips equal values.
            if (query.TryGetValue("filter-materials", out object filter) && filter is FilterMaterial3d filterObject)
            {
                Filter = filterObject;
                OnPropertyChanged(nameof(Filter));
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// UseSelectedItemCommand is disabled until a material is selected, so the null branch
        /// below runs only when Execute is called directly.
        /// </summary>
        bool UseSelectedItemCommand_CanExcecute() => SelectedMaterial is not null;
        [RelayCommand(CanExecute = nameof(UseSelectedItemCommand_CanExcecute))]
        Task UseSelectedItem() => SelectedMaterial is null
            ? ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>() { { "preset", true } })
            : ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>() { { "preset", true }, { "material", SelectedMaterial } });

        bool RefreshCommand_CanExcecute() => !IsRefreshing;
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await OnLoadDataFromFirebaseAsync();
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
            // Busy and IsRefreshing are cleared on the dispatcher whether or not the load threw.
            // Clearing IsRefreshing enables RefreshCommand again.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        [RelayCommand]
        void ClearFilter()
        {
            try
            {
                SetBusy(true, Dispatcher);
                // Assigning a new filter runs OnFilterChanged, and that reload is what clears the
                // list's filtering.
                Filter = new FilterMaterial3d() { Identifier = FilterIdentifier.Material };
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
            SetBusy(false, Dispatcher);
        }

        [RelayCommand]
        void ExecuteSort()
        {
            try
            {
                SetBusy(true, Dispatcher);
                bool descending = false;
                if (DefaultSortDescriptor is not null)
                {
                    // The flag is true when the current sort is ascending, so each call flips the
                    // direction. With the initial Descending value, the first call gives Ascending
                    // and the next gives Descending.
                    descending = DefaultSortDescriptor.Direction == ListSortDirection.Ascending;
                }
                // A new descriptor instance replaces the old one so that its property-changed
                // notification reaches the list.
                DefaultSortDescriptor = new()
                {
                    PropertyName = nameof(Material3d.Name),
                    Direction = descending ? ListSortDirection.Descending : ListSortDirection.Ascending
                };
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
            SetBusy(false, Dispatcher);
        }
        #endregion

        #region Filter
        void FilterListView()
        {
            // A null filter is replaced with an inactive one, seeded with the selected
            // manufacturer when there is one.
            if (Filter is null)
            {
                Filter = new FilterMaterial3d()
                {
                    Identifier = FilterIdentifier.Material,
                    IsActive = false,
                };
                if (SelectedManufacturer is not null)
                {
                    Filter.Manufacturers = [ SelectedManufacturer ];
                }
            }
            // The reload is fire-and-forget, so this returns before the data is loaded, and any
            // error is logged inside Refresh.
            _ = Task.Run(Refresh);
        }

        #endregion

        #region Events

        /// <summary>
        /// A change re-evaluates RefreshCommand so that a refresh cannot start while one is
        /// running.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        bool isRefreshing = false;
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
        Material3d? selectedMaterial;

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
        IList selectedList = new ArrayList();
        partial void OnSelectedListChanged(IList value)
        {
        }

        [ObservableProperty]
        ObservableCollection<Manufacturer> selectedManufacturers = [];
        [ObservableProperty]
        Manufacturer? selectedManufacturer;
        /// <summary>
        /// Picking a manufacturer routes through FilterListView, which starts a background reload.
        /// </summary>
        partial void OnSelectedManufacturerChanged(Manufacturer? value) => FilterListView();

        [ObservableProperty]
        FilterIdentifier filterIdentifier = FilterIdentifier.Material;

        [ObservableProperty]
        FilterMaterial3d? filter = new() { Identifier = FilterIdentifier.Material };
        partial void OnFilterChanged(FilterMaterial3d? value) => FilterListView();

        /// <summary>
        /// Starts as Descending by Name, and ExecuteSort toggles it from there.
        /// </summary>
        [ObservableProperty]
        SortDescriptor defaultSortDescriptor = new()
        {
            PropertyName = nameof(Material3d.Name),
            Direction = ListSortDirection.Descending,
        };
        #endregion

        #region Functions

        public void Pages_Loaded(object? sender, EventArgs e)
        {
            // The load runs on a worker thread so the Loaded handler returns at once.
            _ = Task.Run(OnLoadedAsync);
        }

        async Task OnLoadedAsync()
        {
            try
            {
                // The DataChanged flag is cleared only after Refresh completes. If Refresh throws,
                // the exception is caught below and the flag stays set, so the next load tries
                // again.
                if (Singleton.AppData.DataChanged)
                {
                    // Reload only when data changed:
                    await Task.Run(Refresh);
                    Singleton.AppData.LastRefresh = DateTime.Now;
                    Singleton.AppData.DataChanged = false;
                }
                await base.OnLoadedAsync();
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc, showAlert: true);
            }
        }

        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // On the first appearance IsStartUp is still true, so settings and data are not
                // reloaded here.
                if (!IsStartUp)
                {
                    LoadSettings();
                    // Reload Data changed on appearing (if needed)
                    _ = Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception exc)
            {
                EventLogger.EventManager.Instance.LogError(exc);
            }
            // Busy is cleared as soon as the background load is queued, without waiting for it to
            // finish. IsStartUp is set to false on the dispatcher, so later appearances take the
            // reload path.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion
    }
}
