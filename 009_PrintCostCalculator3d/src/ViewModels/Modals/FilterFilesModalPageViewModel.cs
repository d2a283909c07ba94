/*
 * View model for a modal page that edits a file filter made of a search text and the subset of the
 * name, folder and path properties that the text applies to. An existing filter arrives through
 * navigation, and its saved text and properties are loaded into the page's selection. Save builds
 * a new filter or updates the one passed in, marks it active and navigates back with it. Whenever
 * the page loads or reappears, the data is refreshed from the database or from instance data, and
 * then the filter selection is reloaded.
 */
namespace PrintCostCalculator3d.ViewModels.Modals;

#region Using

using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Syncfusion.Maui.Data;

#endregion

public partial class FilterFilesModalPageViewModel : AppViewModel, IQueryAttributable
{
    #region Properties
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    bool isRefreshing;
    [ObservableProperty]
    bool hasChanges;
    [ObservableProperty]
    bool isEdit;
    [ObservableProperty]
    bool askOnLeaving = true;
    [ObservableProperty]
    FilterFile3d? filter;
    /// <summary>
    /// A null filter selects every property. While IsLoading is true the selection is not rebuilt
    /// here, so OnLoadedAsync reloads it later when HasFilter is set.
    /// </summary>
    partial void OnFilterChanged(FilterFile3d? value)
    {
        HasFilter = value != null;
        if (!HasFilter)
        {
            Properties.ForEach(SearchedProperties.Add);
            return;
        }
        if (!IsLoading)
        {
            LoadFilterItem();
        }
    }
    [ObservableProperty]
    bool hasFilter;
    [ObservableProperty]
    string searchText = string.Empty;
    [ObservableProperty]
    bool filterCurrentPath = true;
    /// <summary>
    /// These three entries are the fixed set of searchable properties, and SearchedProperties holds
    /// the subset currently selected.
    /// </summary>
    [ObservableProperty]
    ObservableCollection<ListViewFilterProperty> properties = [
            new ListViewFilterProperty() { LocalisedName = Strings.Name, Property = FilterProperty.Name},
            new ListViewFilterProperty() { LocalisedName = Strings.Folder, Property = FilterProperty.FolderName},
            new ListViewFilterProperty() { LocalisedName = Strings.Path, Property = FilterProperty.Path},
        ];
    [ObservableProperty]
    ObservableCollection<ListViewFilterProperty>? searchedProperties = [];
    #endregion

    #region Constructor
    public FilterFilesModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        LoadSettings();
    }
    #endregion

    #region Methods

    #region Public
    /// <summary>
    /// Only a FilterFile3d stored under the "filter" key is taken, and any other value is ignored.
    /// The explicit notification still fires when the same instance is assigned again, because the
    /// generated setter stays silent in that case.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("filter", out object? valueFilter))
        {
            if (valueFilter is FilterFile3d filter)
            {
                Filter = filter;
                OnPropertyChanged(nameof(Filter));
            }
        }
    }
    #endregion

    #region Commands

    /// <summary>
    /// Blocks a second refresh while one is already running.
    /// </summary>
    bool RefreshCommand_CanExcecute() => !IsRefreshing;

    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    async Task Refresh()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            await LoadFilesFromDatabase();
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false);
        }
        // Busy and IsRefreshing are cleared on the dispatcher even after a logged failure, which
        // stops the refresh indicator and enables the command again.
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            this.IsRefreshing = false;
        });
    }
    [RelayCommand]
    async Task Save()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            // With no incoming filter, a new inactive files filter is created.
            var filter = Filter ?? new FilterFile3d
            {
                Identifier = FilterIdentifier.Files,
                IsActive = false
            };
            filter.SearchText = SearchText;
            // With search text, the selected properties replace the stored list only when at least
            // one is selected; otherwise the filter keeps its earlier list. Clearing the text also
            // clears the list.
            if (!string.IsNullOrEmpty(SearchText))
            {
                if (this.SearchedProperties != null && this.SearchedProperties.Count > 0)
                {
                    filter.SearchedPropertiesList = [.. this.SearchedProperties];
                }
            }
            else
            {
                filter.SearchedPropertiesList = [];
            }

            // Every save activates the filter and returns it to the previous page under the
            // "filter-files" key.
            filter.IsActive = true;
            await ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>
            {
                { "filter-files", filter },
            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        // Busy is reset even when navigation throws.
        await SetBusyAsync(false, Dispatcher);
    }
    #endregion

    /// <summary>
    /// Rebuilds the selection from the filter. With saved search text, only the properties in its
    /// stored list are selected, so a list holding Name and Path selects those two. Without text,
    /// or without a filter, all three are selected.
    /// </summary>
    void LoadFilterItem()
    {
        try
        {
            SearchedProperties.Clear();
            if (Filter != null)
            {
                // Load the name/sub filter from list here
                SearchText = Filter.SearchText;
                if (!string.IsNullOrEmpty(SearchText))
                {
                    Properties.Where(x => Filter.SearchedPropertiesList.Contains(x)).ForEach(SearchedProperties.Add);
                }
                else
                {
                    Properties.ForEach(SearchedProperties.Add);
                }
            }
            else
            {
                Properties.ForEach(SearchedProperties.Add);
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
    }
    #endregion

    #region EventHandler 
    public void Pages_Loaded(object sender, EventArgs e)
    {
        // Fire-and-forget, so loading runs off the UI thread and its errors are logged inside
        // OnLoadedAsync.
        _ = Task.Run(OnLoadedAsync);
    }

    async Task OnLoadedAsync()
    {
        try
        {
            // The change flag is cleared only after the refresh has run, and the refresh time is
            // recorded.
            if (AppData.DataChanged)
            {
                await Task.Run(Refresh);
                AppData.DataChanged = false;
                AppData.LastRefresh = DateTime.Now;
            }
            else
            {
                await DispatchManager.Instance.DispatchAsync(UpdateFromInstanceData);
            }
            // The filter selection is reloaded after the data, on the dispatcher.
            if (HasFilter)
            {
                await DispatchManager.Instance.DispatchAsync(LoadFilterItem);
            }
        }
        catch (Exception ex)
        {
            // Ignore -> Not critical
            EventManager.Instance.LogError(ex, true);
        }
    }
    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true, Dispatcher);

            // The first appearance skips the reload. IsStartUp is cleared afterwards on the
            // dispatcher, so every later appearance reloads settings and data.
            if (!IsStartUp)
            {
                // reload everything
                LoadSettings();
                _ = Task.Run(OnLoadedAsync);
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }

        DispatchManager.Instance.Dispatch(() =>
        {
            IsStartUp = false;
            SetBusy(false);
        });
    }
    #endregion
}
