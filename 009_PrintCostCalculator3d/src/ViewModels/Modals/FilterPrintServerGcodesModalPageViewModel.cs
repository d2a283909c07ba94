/*
 * Backs a modal page that edits a filter for G-code files on a print server. An existing filter
 * can arrive through the navigation query, and its settings are copied into the selection
 * collections. Save builds a filter from the current selections and returns it to the previous
 * page. Loading reads the stored servers, last server and last printer from app settings. Refresh
 * asks the client for model groups, and LoadFilterItem matches those groups against the filter's
 * group names. Change handlers skip writing settings while IsLoading is true, so values just read
 * are not saved back.
 */
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.Maui;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.SourceGeneration;
using Syncfusion.Maui.Data;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class FilterPrintServerGcodesModalPageViewModel : AppViewModel, IQueryAttributable
	{
        #region Properties

        bool askOnLeaving = true;
        public bool AskOnLeaving
        {
            get => askOnLeaving;
            set => SetProperty(ref askOnLeaving, value);
        }

        /// <summary>
        /// Stored in the filter inverted, as IgnorePath, so the default of true saves IgnorePath as
        /// false.
        /// </summary>
        bool filterCurrentPath = true;
        public bool FilterCurrentPath
        {
            get => filterCurrentPath;
            set => SetProperty(ref filterCurrentPath, value);
        }

        string searchText = string.Empty;
        public string SearchText
        {
            get => searchText;
            set => SetProperty(ref searchText, value);
        }

        /// <summary>
        /// Candidate search properties; the chosen subset lives in SearchedProperties. Only Name is
        /// offered here.
        /// </summary>
        ObservableCollection<ListViewFilterProperty> properties = [
            new ListViewFilterProperty()
            {
                LocalisedName = Strings.Name,
                Property = FilterProperty.Name,
            }
        ];
        public ObservableCollection<ListViewFilterProperty> Properties
        {
            get => properties;
            set => SetProperty(ref properties, value);
        }

        /// <summary>
        /// Candidate file locations; the chosen ones live in SearchedFileLocations and are copied
        /// into the filter on save.
        /// </summary>
        ObservableCollection<ListViewFilterProperty> fileLocations = [
            new ListViewFilterProperty()
            {
                LocalisedName = Strings.SdCard,
                Property = FilterProperty.SdCard,
            },
            new ListViewFilterProperty()
            {
                LocalisedName = Strings.Local,
                Property = FilterProperty.Local,
            }
        ];
        public ObservableCollection<ListViewFilterProperty> FileLocations
        {
            get => fileLocations;
            set => SetProperty(ref fileLocations, value);
        }

        /// <summary>
        /// Filled by Refresh from the client; SelectedModelGroups holds the entries whose names
        /// match the filter's groups.
        /// </summary>
        ObservableCollection<IGcodeGroup> modelGroups = [];
        public ObservableCollection<IGcodeGroup> ModelGroups
        {
            get => modelGroups;
            set => SetProperty(ref modelGroups, value);
        }

        ObservableCollection<ListViewFilterProperty> searchedProperties = [];
        public ObservableCollection<ListViewFilterProperty> SearchedProperties
        {
            get => searchedProperties;
            set => SetProperty(ref searchedProperties, value);
        }

        ObservableCollection<IGcodeGroup> selectedModelGroups = [];
        public ObservableCollection<IGcodeGroup> SelectedModelGroups
        {
            get => selectedModelGroups;
            set => SetProperty(ref selectedModelGroups, value);
        }

        ObservableCollection<ListViewFilterProperty> searchedFileLocations = [];
        public ObservableCollection<ListViewFilterProperty> SearchedFileLocations
        {
            get => searchedFileLocations;
            set => SetProperty(ref searchedFileLocations, value);
        }

        /// <summary>
        /// Only a FilterGcodeModel under the "filter" key is taken; any other value type is
        /// ignored. Assigning Filter runs OnFilterChanged, which loads the selections.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("filter", out var item))
            {
                if (item is FilterGcodeModel filter)
                {
                    Filter = filter;
                    OnPropertyChanged(nameof(Filter));
                }
            }
        }
        [ObservableProperty]
        FilterGcodeModel filter;

        /// <summary>
        /// A null filter preselects every candidate property. A real filter hands off to
        /// LoadFilterItem, which clears the current selections and rebuilds them from the filter.
        /// </summary>
        partial void OnFilterChanged(FilterGcodeModel value)
        {
            HasFilter = value != null;
            if (!HasFilter)
            {
                Properties.ForEach(SearchedProperties.Add);
                return;
            }
            LoadFilterItem();
        }

        [ObservableProperty]
        IPrint3dServerClient client;

        [ObservableProperty]
        bool hasFilter;

        [ObservableProperty]
        Guid lastServerId = Guid.Empty;

        /// <summary>
        /// Occurs when the value was changed
        /// </summary>
        /// <param name="value"></param>
        partial void OnLastServerIdChanged(Guid value)
        {
            // Skipped during LoadSettings, so the id just read from settings is not written
            // straight back.
            if (IsLoading)
                return;
            // Guid.Empty's string is passed as the fallback, and a null result is stored as an
            // empty string.
            SettingsApp.PrintServer_LastUsedServer = value.ToSettingsString(Guid.Empty.ToString()) ?? string.Empty;
            MauiSettingsGeneric<SettingsApp>.SaveSetting<string>(setting => SettingsApp.PrintServer_LastUsedServer);
        }
        [ObservableProperty]
        string lastPrinterSlug = string.Empty;

        [ObservableProperty]
        ObservableCollection<IPrint3dServerClient> servers = [];

        partial void OnServersChanged(ObservableCollection<IPrint3dServerClient> value)
        {
            // Runs only when the whole collection is replaced, not when items are added or
            // removed.
            if (IsLoading)
                return;
            SettingsApp.Print3dClients = value.ToSettingsString() ?? string.Empty;
            MauiSettingsGeneric<SettingsApp>.SaveSetting<string>(setting => SettingsApp.Print3dClients);
        }

        #endregion

        #region Constructor
        public FilterPrintServerGcodesModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            
            // Settings load here, so the last server, printer and server list are set before the
            // page first appears.
            LoadSettings();
        }
        #endregion

        #region Methods
        private void LoadSettings()
        {
            base.LoadSettings();
            // Set after base.LoadSettings, so the assignments below do not trigger the saving
            // handlers.
            IsLoading = true;

            LastPrinterSlug = SettingsApp.RepetierServerPro_LastUsedPrinter;
            LastServerId = SettingsApp.PrintServer_LastUsedServer.ToObject(System.Guid.Empty);
            // Deserialized with the source-generated JSON context; a missing or failed value falls
            // back to an empty collection.
            Servers = SettingsApp.Print3dClients.ToObject<ObservableCollection<IPrint3dServerClient>>(
                new ObservableCollection<IPrint3dServerClient>(), 
                jsonContext: AppSourceGenerationContext.Default
                ) ?? [];

            IsLoading = false;
        }

        private void Servers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SettingsApp.Print3dClients = Servers.ToSettingsString() ?? string.Empty;
        }
        #endregion

        #region Commands
        [RelayCommand]
        private async Task Save()
        {
            try
            {
                await SetBusyAsync();
                // With no incoming filter, a new one is created for print server files and
                // activated below.
                var filter = Filter ?? new()
                {
                    Identifier = FilterIdentifier.PrintServerFiles,
                    IsActive = false
                };
                filter.SearchText = SearchText;
                // With search text but no chosen properties, the filter's previous property list
                // is left unchanged. Empty search text always clears the list.
                if (!string.IsNullOrEmpty(SearchText))
                {
                    if (SearchedProperties != null && SearchedProperties.Count > 0)
                    {
                        filter.SearchedPropertiesList = [.. SearchedProperties];
                    }
                }
                else
                {
                    filter.SearchedPropertiesList = [];
                }
                if (SearchedFileLocations != null && SearchedFileLocations.Count > 0)
                {
                    filter.FileLocationPropertiesList = [.. SearchedFileLocations];
                }
                else
                {
                    filter.FileLocationPropertiesList = [];
                }
                if (SelectedModelGroups != null && SelectedModelGroups.Count > 0)
                {
                    // Groups are stored by name, and LoadFilterItem later matches them against
                    // ModelGroups by name.
                    filter.Groups = [.. SelectedModelGroups.Select(gg => gg.Name)];
                }
                else
                {
                    filter.Groups = [];
                }
                filter.IgnorePath = !FilterCurrentPath;
                // The timestamp and IsActive are set on every save, even when nothing was
                // selected.
                filter.TimeStamp = DateTime.Now;
                filter.IsActive = true;

                // The result goes back under "filter-gcodes", a different key from the "filter"
                // key read in ApplyQueryAttributes.
                await ShellNavigator.Instance.GoBackAsync(new()
                {
                    { "filter-gcodes", filter }
                });
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Placed after the catch, so the busy state also clears when saving throws.
            await SetBusyAsync(false);
        }
        [RelayCommand]
        private async Task Refresh()
        {
            try
            {
                await SetBusyAsync();

                var groups = new List<IGcodeGroup>();
                // Without a client, groups stays empty and ModelGroups is replaced with an empty
                // collection.
                if (Client != null)
                {
                    // When no printer is active, the last used printer slug is activated before
                    // the model groups are requested.
                    if (Client.ActivePrinter == null)
                        await Client.SetPrinterActiveAsync(LastPrinterSlug);
                    groups = await Client.GetModelGroupsAsync();
                }
                // ModelGroups is bound to the UI, so it is replaced on the UI thread.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    ModelGroups = [.. groups];
                });
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Busy and refresh indicators are reset on the UI thread, whether or not the refresh
            // succeeded.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }
        #endregion
        /// <summary>
        /// The three selection collections are cleared first, so repeated calls replace the
        /// selections instead of adding to them.
        /// </summary>
        private void LoadFilterItem()
        {
            try
            {
                SearchedProperties.Clear();
                SelectedModelGroups.Clear();
                SearchedFileLocations.Clear();
                if (Filter != null)
                {
                    SearchText = Filter.SearchText;
                    if (!string.IsNullOrEmpty(SearchText))
                    {
                        Properties.Where(Filter.SearchedPropertiesList.Contains).ForEach(SearchedProperties.Add);
                    }
                    else
                    {
                        Properties.ForEach(SearchedProperties.Add);
                    }
                    // A group name counts only if ModelGroups already holds a matching group. For
                    // example, if the filter names "A" and "B" but only "A" is loaded, only "A" is
                    // selected.
                    ModelGroups.Where(group => Filter.Groups.Contains(group.Name)).ForEach(SelectedModelGroups.Add);
                    // With an empty location list, no locations are selected.
                    FileLocations.Where(Filter.FileLocationPropertiesList.Contains).ForEach(SearchedFileLocations.Add);
                    FilterCurrentPath = !Filter.IgnorePath;
                }
                else
                {
                    // Without a filter, every property and every loaded group is selected.
                    Properties.ForEach(SearchedProperties.Add);
                    ModelGroups.ForEach(SelectedModelGroups.Add);
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
        }
        /// <summary>
        /// Loading runs fire-and-forget on the thread pool, so the loaded event returns at once.
        /// </summary>
        public void Pages_Loaded(object sender, EventArgs e)
        {
            Task.Run(OnLoadedAsync);
        }

        private async Task OnLoadedAsync()
        {
            try
            {
                // Refresh finishes first so ModelGroups holds the server's groups before the
                // filter's group names are matched in LoadFilterItem.
                await Task.Run(Refresh);
                if (HasFilter)
                {
                    // Runs on the UI thread because LoadFilterItem changes bound collections.
                    await DispatchManager.Instance.DispatchAsync(LoadFilterItem);
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, load errors here are also shown to the user as an
                // alert.
                EventManager.Instance.LogError(ex, showAlert: true);
            }
        }

        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true);
                // On the first appearance, the settings loaded in the constructor are used as they
                // are. Later appearances reload settings and start another background load.
                if (!IsStartUp)
                {
                    LoadSettings();
                    Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // IsStartUp is cleared through the dispatcher, even after an exception, so only the
            // first appearance skips the reload.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
    }
}
