using TelmeNia.Print3d.SQLite;
using PrintCostCalculator3d.Models.Singleton;
using Syncfusion.Maui.DataSource;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    /// <summary>
    /// Creates a storage or edits the one passed as "storage": its name and its locations. The
    /// locations are edited in the inherited <see cref="AppViewModel.StorageLocations"/> list.
    /// </summary>
    public partial class NewStorageModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Properties
        [ObservableProperty]
        public partial bool IsEdit { get; set; } = false;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial string Name { get; set; } = string.Empty;

        /// <summary>
        /// The storage being edited; null while a new one is created.
        /// </summary>
        [ObservableProperty]
        public partial Storage3d? Storage { get; set; }

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(AddStorageLocationCommand))]
        public partial string NameStorageLocation { get; set; } = string.Empty;
        [ObservableProperty]
        public partial double CapacityStorageLocation { get; set; } = 0;

        [ObservableProperty]
        public partial SortDescriptor DefaultSortDescriptor { get; set; } = new()
        {
            Direction = ListSortDirection.Ascending,
            PropertyName = nameof(Storage3dLocation.Name),
        };
        #endregion

        #region Constructor
        public NewStorageModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            StorageLocations = [];
        }
        #endregion

        #region Commands
        bool AddStorageLocationCommand_CanExcecute() => NameStorageLocation?.Length > 0;

        [RelayCommand(CanExecute = nameof(AddStorageLocationCommand_CanExcecute))]
        void AddStorageLocation()
        {
            StorageLocations ??= [];
            StorageLocations.Add(new Storage3dLocation()
            {
                Id = Guid.NewGuid(),
                StorageId = Storage?.Id ?? Guid.Empty,
                Location = NameStorageLocation,
                Capacity = CapacityStorageLocation,
            });
            NameStorageLocation = string.Empty;
            CapacityStorageLocation = 0;
        }

        [RelayCommand]
        void RemoveStorageLocation(object parameter)
        {
            if (parameter is Storage3dLocation location)
                StorageLocations?.Remove(location);
        }

        [RelayCommand]
        void ExecuteSort()
        {
            // Flips the direction on each call, always by name (as the list pages do).
            bool isAscending = DefaultSortDescriptor?.Direction == ListSortDirection.Ascending;
            DefaultSortDescriptor = new()
            {
                PropertyName = nameof(Storage3dLocation.Name),
                Direction = isAscending ? ListSortDirection.Descending : ListSortDirection.Ascending,
            };
        }

        bool SaveCommand_CanExcecute() => Name?.Length > 0;

        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        async Task Save()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // Editing changes the passed-in storage, so the caller's instance shows the new values.
                Storage3d storage = IsEdit && Storage is not null ? Storage : new Storage3d() { Id = Guid.NewGuid() };
                storage.Name = Name;
                foreach (Storage3dLocation location in StorageLocations ?? [])
                    location.StorageId = storage.Id;
                storage.Locations = [.. StorageLocations ?? []];
                _ = await DatabaseHandler.Instance.SetStorageWithChildrenAsync(storage);
                // Marks shared data as stale so pages reload on their next load.
                AppData.DataChanged = true;
                await ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>()
                {
                    { "storage", storage }
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }
            await SetBusyAsync(false, Dispatcher);
        }
        #endregion

        #region Methods
        public void Pages_Loaded(object? sender, EventArgs e)
        {
            _ = Task.Run(OnLoadedAsync);
        }

        /// <summary>
        /// Only "storage" is read: the storage to edit. A value of another type is ignored.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("storage", out object? stObj) && stObj is Storage3d storage)
                Storage = storage;
        }
        #endregion

        #region EventHandlers
        partial void OnStorageChanged(Storage3d? value)
        {
            // Copies the storage into the fields; the locations go into a new list, so the storage
            // itself only changes on Save.
            IsEdit = value is not null;
            if (value is null) return;
            Name = value.Name;
            StorageLocations = [.. value.Locations];
        }
        #endregion
    }
}
