/*
 * View model for a modal page where the user picks a customer and returns it to the page that
 * opened the modal. A filter passed in by navigation, or reset by the clear command, replaces
 * Filter. The change hook then runs Refresh in the background, which reloads customers from the
 * database while the page shows as busy. Page-loaded and appearing events reload data only when
 * the shared AppData flag says data changed. The sort command flips the descriptor on Name, and
 * picking a customer navigates back with it under the "customer" key.
 */
using TelmeNia.Shared.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class SelectCustomerModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Constructor
        /// <summary>
        /// The dispatcher and provider are passed to the base class and also stored in Dispatcher
        /// and Provider, which the busy and dispatch calls below use.
        /// </summary>
        public SelectCustomerModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
        }
        #endregion

        #region Methods

        #region Query attributes
        /// <summary>
        /// Only a "filter-customers" entry holding a FilterCustomer is applied; a missing key or a
        /// value of another type leaves Filter unchanged.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("filter-customers", out object value))
            {
                if (value is Models.Filtering.Custom.FilterCustomer filter)
                {
                    Filter = filter;
                    // The generated setter raises no change when the same instance is assigned
                    // again, so this explicit notification makes bindings re-read Filter in that
                    // case.
                    OnPropertyChanged(nameof(Filter));
                }
            }
        }
        #endregion

        #region Buttons
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        bool isRefreshing;

        /// <summary>
        /// Changing this property re-evaluates SaveCommand, but only when the list reference is
        /// replaced; adding items to the same list raises nothing here.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        IList selectedList = new ArrayList();


        /// <summary>
        /// Starts as a customer filter, so SelectedCustomer-related lists are filtered by customer
        /// until a query or ClearFilter replaces it.
        /// </summary>
        [ObservableProperty]
        Models.Filtering.Custom.FilterCustomer filter = new() { Identifier = FilterIdentifier.Customer };
        

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
        TelmeNia.Print3d.SQLite.Customer3d selectedCustomer;

        [ObservableProperty]
        FilterIdentifier filterIdentifier = FilterIdentifier.Customer;

        /// <summary>
        /// Starts descending by Name, so the first ExecuteSort switches the list to ascending.
        /// </summary>
        [ObservableProperty]
        Syncfusion.Maui.DataSource.SortDescriptor defaultSortDescriptor = new()
        {
            Direction = Syncfusion.Maui.DataSource.ListSortDirection.Descending,
            PropertyName = nameof(TelmeNia.Print3d.SQLite.Customer3d.Name),
        };
        #endregion
        #endregion

        #region Commands

        #region Use Selected Item
        bool UseSelectedItemCommand_CanExcecute() => SelectedCustomer is not null;

        /// <summary>
        /// The page that opened the modal can read the chosen customer from the "customer"
        /// navigation parameter.
        /// </summary>
        [RelayCommand(CanExecute = nameof(UseSelectedItemCommand_CanExcecute))]
        Task<bool> UseSelectedItem()
        {
            // Only go back
            if (SelectedCustomer is null)
                return NavigationManager.ShellNavigator.Instance.GoBackAsync();

            // Send customer back to previous page that may be waiting for it
            return NavigationManager.ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>()
                {
                    { "customer", SelectedCustomer }
                }); 
        }
        #endregion

        #region Refresh
        bool RefreshCommand_CanExcecute() => !IsRefreshing;

        /// <summary>
        /// Disabled while IsRefreshing is true; the final dispatch below sets it false, which
        /// re-enables the command.
        /// </summary>
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        private async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await LoadCustomersFromDatabase();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Runs whether loading succeeded or threw, so a failed load still clears the busy
            // state and the refresh indicator.
            await Dispatch.DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }
        #endregion

        #region Save
        /// <summary>
        /// Enabled only when at least one item is in SelectedList; a null list disables it.
        /// </summary>
        bool SaveCommand_CanExcecute() => SelectedList is not null && SelectedList.Count > 0;

        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        Task Save()
        {
            return Back();
        }
        #endregion

        #region Clear filter
        [RelayCommand]
        private void ClearFilter()
        {
            try
            {
                Dispatch.DispatchManager.Instance.Dispatch(() =>
                {
                    SetBusy(true);
                    // Assigning a new instance triggers OnFilterChanged, which starts a reload
                    // with an inactive filter.
                    Filter = new() { Identifier = FilterIdentifier.Customer, IsActive = false };                    
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            SetBusy(false, Dispatcher);
        }
        #endregion
        #region Execute Sort
        [RelayCommand]
        private void ExecuteSort()
        {
            try
            {
                SetBusy(true, Dispatcher);
                // The current direction is read before the swap: Ascending becomes Descending, and
                // anything else (Descending, or no descriptor) becomes Ascending.
                bool IsAcending = false;
                if (DefaultSortDescriptor is not null)
                {
                    IsAcending = DefaultSortDescriptor.Direction == Syncfusion.Maui.DataSource.ListSortDirection.Ascending;
                }
                Dispatch.DispatchManager.Instance.Dispatch(() =>
                {
                    // A new descriptor object is assigned rather than editing the old one so the
                    // property change notification fires and the view re-sorts.
                    DefaultSortDescriptor = new Syncfusion.Maui.DataSource.SortDescriptor()
                    {
                        PropertyName = nameof(TelmeNia.Print3d.SQLite.Customer3d.Name),
                        Direction = IsAcending ? Syncfusion.Maui.DataSource.ListSortDirection.Descending : Syncfusion.Maui.DataSource.ListSortDirection.Ascending
                    };
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            SetBusy(false, Dispatcher);
        }
        #endregion

        void FilterListView()
        {
            // A null Filter is replaced with an inactive customer filter before reloading; that
            // assignment re-enters this method through OnFilterChanged.
            Filter ??= new() { Identifier = FilterIdentifier.Customer, IsActive = false };
            Task.Run(Refresh);
        }

        #endregion

        #region Page Methods
        /// <summary>
        /// Loading runs on a background task so the event handler returns at once.
        /// </summary>
        public void Pages_Loaded(object sender, EventArgs e)
        {
            Task.Run(OnLoadedAsync);
        }

        private async Task OnLoadedAsync()
        {
            try
            {
                // The reload happens only when shared data was marked changed; clearing the flag
                // afterwards keeps later loads from reloading again until data changes.
                if (Models.Singleton.AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    Models.Singleton.AppData.LastRefresh = DateTime.Now;
                    Models.Singleton.AppData.DataChanged = false;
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
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // On the first appearance IsStartUp is still true, so settings and data are not
                // loaded here; later appearances reload settings and run the load check.
                if (!IsStartUp)
                {
                    // Need to refect setting change
                    LoadSettings();
                    // Start load of page data
                    Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // IsStartUp is cleared on the dispatcher after the first appearance, so every later
            // OnAppearing takes the reload branch.
            Dispatch.DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });

        }
        #endregion

        #region ValueChanged
        /// <summary>
        /// Every Filter change, whether from navigation or ClearFilter, reloads the list through
        /// FilterListView.
        /// </summary>
        partial void OnFilterChanged(Models.Filtering.Custom.FilterCustomer value)
        {
            FilterListView();
        }
        #endregion
    }
}
