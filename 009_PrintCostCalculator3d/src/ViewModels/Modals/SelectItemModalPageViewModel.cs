/*
 * Backs a modal page where the user picks an item and sends it back to the calling page through
 * shell navigation. Navigation parameters supply a filter and a multi-selection flag, and each new
 * filter starts a background reload from the database. The refresh, clear-filter, sort and
 * appearing handlers set the busy state through the dispatcher and log exceptions instead of
 * rethrowing. Reloads on page load or reappearance happen only while the shared
 * AppData.DataChanged flag is set.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.DataSource.Extensions;
using System.Collections;
using System.IO.Compression;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class SelectItemModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Properties

        #region Commands

        [RelayCommand] 
        private Task GoBack()
            => this.Back();

        private bool UseSelectedItemCommand_CanExcecute()
            => this.SelectedItem != null;

        /// <summary>
        /// A selected item is returned under the "item" key for the calling page to read. With no
        /// selection it navigates back without parameters.
        /// </summary>
        [RelayCommand(CanExecute=nameof(UseSelectedItemCommand_CanExcecute))] 
        private Task UseSelectedItem()
            => this.SelectedItem is not null 
                ? ShellNavigator.Instance.GoBackAsync(new() {{ "item", this.SelectedItem }}) 
                : ShellNavigator.Instance.GoBackAsync();

        /// <summary>
        /// Blocks a second refresh while one is running; changing IsRefreshing re-evaluates this
        /// through the attribute on the field below.
        /// </summary>
        bool RefreshCommand_CanExcecute() => !this.IsRefreshing;
        [RelayCommand(CanExecute=nameof(RefreshCommand_CanExcecute))]
        async Task Refresh()
        {
            try
            {
                await this.SetBusyAsync(true, this.Dispatcher);
                await LoadItemsFromDatabase();
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex, false);
            }
            // Runs after the try block, so busy and IsRefreshing are cleared whether or not
            // loading threw; clearing IsRefreshing re-enables RefreshCommand.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                this.SetBusy(false);
                this.IsRefreshing = false;
            });
        }

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        bool isRefreshing;

        [RelayCommand]
        void ClearFilter()
        {
            try
            {
                DispatchManager.Instance.Dispatch(() =>
                {
                    this.SetBusy(true);
                    // Assigning a new filter triggers OnFilterChanged, which starts a background
                    // refresh, so clearing also reloads the list with an inactive filter.
                    this.Filter = new()
                    {
                        Identifier = FilterIdentifier.Item,
                        IsActive = false,
                    };
                });
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex, false);
            }
            // Sits outside the try, so busy is reset even when dispatching throws.
            this.SetBusy(false, this.Dispatcher);
        }

        [RelayCommand]
        void ExecuteSort()
        {
            try
            {
                base.SetBusy(true, this.Dispatcher);
                // Toggles the direction: Ascending becomes Descending, and anything else,
                // including a null descriptor, becomes Ascending. From the default Descending, the
                // first sort gives Ascending and the second gives Descending again.
                bool IsAcending = false;
                if (DefaultSortDescriptor is not null)
                {
                    IsAcending = DefaultSortDescriptor.Direction == ListSortDirection.Ascending;
                }
                DispatchManager.Instance.Dispatch(() => {
                    this.DefaultSortDescriptor = new()
                    {
                        PropertyName = "Name",
                        Direction = IsAcending ? ListSortDirection.Descending : ListSortDirection.Ascending
                    };
                });
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex, false);
            }
            this.SetBusy(false, this.Dispatcher);
        }
        #endregion

        /// <summary>
        /// Query keys read by ApplyQueryAttributes. A value whose type does not match, FilterItem3d
        /// for "filter-items" or bool for "multiple", is ignored.
        /// </summary>
        public const string KeyItems = "filter-items";
        public const string Multiple = "multiple";

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue(KeyItems, out object itemsObject))
            {
                if (itemsObject is FilterItem3d filter)
                {
                    // The generated setter already runs OnFilterChanged and starts a refresh; the
                    // explicit call raises one more change notification.
                    this.Filter = filter;
                    this.OnPropertyChanged(nameof(Filter));
                }
            }
            if (query.TryGetValue(Multiple, out object multiObject))
            {
                if (multiObject is bool multi)
                {
                    this.MultiSelection = multi;
                    this.OnPropertyChanged(nameof(MultiSelection));
                }
            }
        }

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
        IList selectedList = new ArrayList();

        [ObservableProperty]
        bool multiSelection = false;

        /// <summary>
        /// Runs for every new Filter value, including those from ApplyQueryAttributes and
        /// ClearFilter.
        /// </summary>
        partial void OnFilterChanged(FilterItem3d value)
        {
            this.FilterListView();
        }
        /// <summary>
        /// A field initializer bypasses the generated setter, so constructing the view model starts
        /// no refresh.
        /// </summary>
        [ObservableProperty]
        FilterItem3d filter = new()
        {
            Identifier = FilterIdentifier.Item,
        };

        [ObservableProperty]
        FilterIdentifier filterIdentifier = FilterIdentifier.Material;

        #endregion
        #region Core

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
        Material3d selectedMaterial;

        /// <summary>
        /// Starts descending by Name, which makes the first ExecuteSort switch to ascending.
        /// </summary>
        [ObservableProperty]
        SortDescriptor defaultSortDescriptor = new()
        {
            PropertyName = "Name",
            Direction = ListSortDirection.Descending,
        };

        public SelectItemModalPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            base.Dispatcher = dispatcher;
            base.Provider = provider;
        }


        #endregion
        #region Methods

        void FilterListView()
        {
            // A null filter is replaced by an inactive one; that assignment re-enters this method
            // through OnFilterChanged.
            if (this.Filter == null)
            {
                FilterItem3d filter = new()
                {
                    Identifier = FilterIdentifier.Item,
                    IsActive = false,
                };
                this.Filter = filter;
            }
            // Calls Refresh directly on the thread pool without awaiting it, so RefreshCommand's
            // CanExecute is not consulted here.
            _ = Task.Run(Refresh);
        }

        public void Pages_Loaded(object sender, EventArgs e)
            => _ = Task.Run(OnLoadedAsync);

        private async Task OnLoadedAsync()
        {
            try
            {
                // After a reload, the refresh time is recorded and the flag is cleared, so later
                // loads skip the database until the flag is set again.
                if (AppData.DataChanged == true)
                {
                    await Task.Run(Refresh);
                    AppData.LastRefresh = DateTime.Now;
                    AppData.DataChanged = false;
                }
                await base.OnLoadedAsync();
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex, true);
            }
        }

        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                base.SetBusy(true, this.Dispatcher);
                // While IsStartUp is set, settings and loading are skipped. The dispatched block
                // below clears IsStartUp, so later appearances load settings and run
                // OnLoadedAsync.
                if(!this.IsStartUp)
                {
                    base.LoadSettings();
                    _ = Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex, false);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                this.IsStartUp = false;
                this.SetBusy(false);
            });
        }
        #endregion
    }
}
