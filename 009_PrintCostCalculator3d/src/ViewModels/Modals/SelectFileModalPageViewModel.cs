/*
 * Backs a modal page where the user picks one or more File3d entries and sends the choice back to
 * the calling page through ShellNavigator. Navigation query values set the filter, the selection
 * mode and the candidate files. Assigning these properties fires the generated change hooks at the
 * end of the class, which switch the list's SelectionMode, copy the files into FilesList, or start
 * a database Refresh on a worker task. Lifecycle handlers reload data when AppData.DataChanged is
 * set, and fill FilesList from the base Files only while it is still empty.
 */
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.ViewModels.Pages;
using Syncfusion.Maui.DataSource;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using System.Collections;
using System.Collections.ObjectModel;
using SelectionMode = Syncfusion.Maui.ListView.SelectionMode;

namespace PrintCostCalculator3d.ViewModels.Modals
{
	public partial class SelectFileModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Properties
        /// <summary>
        /// Gates RefreshCommand. Refresh sets this back to false on the dispatcher when it ends,
        /// which re-evaluates and re-enables the command.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        public partial bool IsRefreshing { get; set; } = false;

        /// <summary>
        /// Drives SelectionMode through OnMultiSelectionChanged. UseSelectedItem also uses it to
        /// decide whether one file or a collection is returned.
        /// </summary>
        [ObservableProperty]
        public partial bool MultiSelection { get; set; }

        /// <summary>
        /// Starts with the Files identifier. Every assignment runs OnFilterChanged, which queues a
        /// Refresh, so a filter from the query or from ClearFilter reloads data.
        /// </summary>
        [ObservableProperty]
        public partial FilterFile3d Filter { get; set; } = new()
        {
            Identifier = FilterIdentifier.Files,
        };

        /// <summary>
        /// Candidate files passed by the caller under the "files" key. Assigning this rebuilds
        /// FilesList as a new collection holding the same items.
        /// </summary>
        [ObservableProperty]
        public partial ObservableCollection<File3d> SelectableFiles { get; set; } = [];

        [ObservableProperty]
        public partial SelectionMode SelectionMode { get; set; } = SelectionMode.Single;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
        public partial File3d? SelectedFile { get; set; }

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
        public partial IList? SelectedList { get; set; } = new ArrayList();

        /// <summary>
        /// Filled by the list in multiple mode. UseSelectedItem casts each entry to File3d, so a
        /// non-File3d entry makes Cast throw InvalidCastException when the result is enumerated.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
        public partial ObservableCollection<object>? SelectedFilesList { get; set; } = [];

        [ObservableProperty]
        public partial FilterIdentifier FilterIdentifier { get; set; } = FilterIdentifier.Files;

        /// <summary>
        /// The initial order is descending by FileName. ExecuteSort replaces this with a descriptor
        /// on Name.
        /// </summary>
        [ObservableProperty]
        public partial SortDescriptor? DefaultSortDescriptor { get; set; } = new SortDescriptor()
        {
            Direction = ListSortDirection.Descending,
            PropertyName = nameof(File3d.FileName),
        };

        /// <summary>
        /// The collection the list shows. OnLoadedAsync fills it from Files only when it is empty,
        /// so files supplied by the caller are kept.
        /// </summary>
        [ObservableProperty]
        public partial ObservableCollection<File3d>? FilesList { get; set; } = [];
        #endregion

        #region Constructor
        public SelectFileModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
        }
        #endregion

        #region QueryAttributes
        /// <summary>
        /// Each key is optional and is applied only when its value has the expected type, so a
        /// missing or mistyped entry leaves the default in place. Setting Filter here already
        /// starts a refresh via OnFilterChanged.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("filter-gcodes", out object? filterValue) && filterValue is FilterFile3d filter)
            {
                Filter = filter;
                OnPropertyChanged(nameof(Filter));
            }
            if (query.TryGetValue("multiple", out object? multipleValue) && multipleValue is bool multiple)
            {
                MultiSelection = multiple;
                OnPropertyChanged(nameof(MultiSelection));
            }
            if (query.TryGetValue("files", out object? filesValue) && filesValue is ObservableCollection<File3d> files)
            {
                SelectableFiles = files;
                OnPropertyChanged(nameof(SelectableFiles));
            }
        }
        #endregion

        #region Commands
        [RelayCommand]
        private Task GoBack() => Back();

        /// <summary>
        /// SelectedList and SelectedFilesList also raise re-evaluation of this check, but only
        /// SelectedFile decides the result.
        /// </summary>
        private bool UseSelectedItemCommand_CanExcecute() => SelectedFile is not null;

        [RelayCommand(CanExecute = nameof(UseSelectedItemCommand_CanExcecute))]
        private Task<bool> UseSelectedItem()
        {
            if (!MultiSelection)
            {
                return SelectedFile is null
                    ? ShellNavigator.Instance.GoBackAsync(null)
                    : ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>() { { "file", SelectedFile } });
            }

            // multi selection
            return ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>()
            {
                { "files", new ObservableCollection<File3d>(
                    SelectedFilesList!.Cast<File3d>()) 
                },
            });
        }

        private bool RefreshCommand_CanExcecute() => !IsRefreshing;

        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        private async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await LoadFilesFromDatabase();
            }
            catch (Exception e)
            {
                EventManager.Instance.LogError(e);
            }
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        [RelayCommand]
        private void ClearFilter()
        {
            try
            {
                DispatchManager.Instance.Dispatch(() =>
                {
                    SetBusy(true);
                    Filter = new()
                    {
                        Identifier = FilterIdentifier.Customer,
                        IsActive = false,
                    };
                }, preferImmediate: false);
            }
            catch (Exception e)
            {
                EventManager.Instance.LogError(e);
            }
            SetBusy(false, Dispatcher);
        }

        [RelayCommand]
        private void ExecuteSort()
        {
            try
            {
                SetBusy(true, Dispatcher);
                bool IsAcending = false;
                if (DefaultSortDescriptor is not null)
                {
                    IsAcending = DefaultSortDescriptor.Direction == ListSortDirection.Ascending;
                }

                DispatchManager.Instance.Dispatch(() =>
                {
                    DefaultSortDescriptor = new()
                    {
                        PropertyName = nameof(File3d.Name),
                        Direction = IsAcending ? ListSortDirection.Descending : ListSortDirection.Ascending,
                    };
                }, preferImmediate: false);
            }
            catch (Exception e)
            {
                EventManager.Instance.LogError(e);
            }
            SetBusy(false, Dispatcher);
        }
        #endregion

        /// <summary>
        /// Makes sure Filter is non-null before refreshing. Refresh runs through Task.Run, so the
        /// caller, usually a property-change hook, does not wait for database work.
        /// </summary>
        private void FilterListView()
        {
            if (Filter is null)
                Filter = new()
                {
                    Identifier = FilterIdentifier.Files,
                    IsActive = false,
                };

            Task.Run(Refresh);
        }

        #region Events
        /// <summary>
        /// Starts OnLoadedAsync without awaiting it. Exceptions inside it are caught and logged
        /// there.
        /// </summary>
        public void Pages_Loaded(object? sender, EventArgs e)
        {
            Task.Run(OnLoadedAsync);
        }

        private async Task OnLoadedAsync()
        {
            try
            {
                // Reloads only when AppData.DataChanged is set. The flag is then cleared and
                // LastRefresh is stamped, so later loads skip the reload until data changes again.
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    AppData.LastRefresh = DateTime.Now;
                    AppData.DataChanged = false;
                }

                await base.OnLoadedAsync();
                // Only set the files for the list if empty
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    if (FilesList.Count == 0)
                    {
                        // Copies the base Files into a fresh collection, so FilesList is replaced
                        // in one assignment rather than filled item by item.
                        ObservableCollection<File3d> files = [];
                        foreach (File3d file in Files)
                        {
                            files.Add(file);
                        }
                        FilesList = files;
                    }
                });
            }
            catch (Exception e)
            {
                EventManager.Instance.LogError(e, true);
            }
        }

        /// <summary>
        /// While IsStartUp is true, settings and the data load are skipped. The dispatched action
        /// below then clears IsStartUp, so later appearances reload settings and run OnLoadedAsync
        /// in the background.
        /// </summary>
        public void OnAppearing() 
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                if (!IsStartUp)
                {
                    LoadSettings();
                    Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception e)
            {
                EventManager.Instance.LogError(e);
            }
            // Runs whether or not the try block threw. It does not wait for the background
            // OnLoadedAsync started above.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion

        #region OnChanged
        partial void OnMultiSelectionChanged(bool value)
        {
            // Keeps the list's selection mode in step with MultiSelection.
            SelectionMode = value ? SelectionMode.Multiple : SelectionMode.Single;
        }

        partial void OnFilterChanged(FilterFile3d value)
        {
            FilterListView();
        }

        partial void OnSelectableFilesChanged(ObservableCollection<File3d> value)
        {
            // Builds a separate collection, so adding or removing items in FilesList does not
            // change the collection object the caller passed in.
            ObservableCollection<File3d> files = [];
            foreach (File3d file in value)
            {
                files.Add(file);
            }
            FilesList = files;
        }
        #endregion
    }
}
