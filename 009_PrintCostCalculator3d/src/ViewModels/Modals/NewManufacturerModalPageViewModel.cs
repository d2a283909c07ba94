/*
 * View model for a modal page that either creates a new manufacturer or edits one passed in by
 * navigation. A "manufacturer" query value sets Manufacturer, and its change handler switches
 * IsEdit on and copies the record's values into the editable fields. Save either writes those
 * fields back into that record or builds a new record from them. It then persists the record,
 * flags the shared app data as changed and navigates back with the record as a parameter. Loading
 * the page refreshes the manufacturer list only while that shared flag is set, and clears it
 * afterwards.
 */
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Singleton;

using TelmeNia.Shared.Core.Dispatch;


using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class NewManufacturerModalPageViewModel : AppViewModel, IQueryAttributable
{
    #region Properties

    [ObservableProperty]
    public partial bool HasChanges { get; set; }

    [ObservableProperty]
    public partial bool IsEdit { get; set; }

    [ObservableProperty]
    public partial TelmeNia.Print3d.SQLite.Manufacturer? Manufacturer { get; set; } = default;

    /// <summary>
    /// A fresh Guid is the key for a newly created record; in edit mode LoadItemForEdit overwrites
    /// it with the existing record's Id.
    /// </summary>
    [ObservableProperty]
    public partial Guid Id { get; set; } = Guid.NewGuid();

    /// <summary>
    /// Changing Name re-evaluates SaveCommand, so the Save button enables or disables as the user
    /// types.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    public partial string Name { get; set; } = string.Empty;

    [ObservableProperty]
    public partial string DebitorNumber { get; set; } = string.Empty;

    [ObservableProperty]
    public partial string WebSite { get; set; } = string.Empty;

    [ObservableProperty]
    public partial bool IsActive { get; set; } = true;

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    public partial bool AlreadyExists { get; set; } = default;

    [ObservableProperty]
    public partial IList SelectedAttributeList { get; set; } = new ArrayList();

    [ObservableProperty]
    public partial TelmeNia.Print3d.SQLite.Manufacturer? SelectedManufacturer { get; set; }

    #endregion

    #region Constructor

    public NewManufacturerModalPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
    }

    #endregion

    #region Methods

    private void Manufacturers_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Turns any add, remove or reset in the collection into a change notification for
        // Manufacturers, so bindings re-read the whole list.
        OnPropertyChanged(nameof(Manufacturers));
    }

    [RelayCommand]
    private async Task Refresh()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            await LoadManufacturersFromDatabase();
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        // Runs on the dispatcher after both success and a logged failure, because the catch does
        // not rethrow, so the busy and refreshing indicators are always cleared.
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        });
    }

    bool SaveCommand_CanExcecute()
    {
        // A null Name makes Name?.Length null, and null > 0 is false, so a null or empty name both
        // disable saving.
        return Name?.Length > 0 && !AlreadyExists;
    }

    [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
    private async Task Save()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                if (IsEdit && Manufacturer is not null)
                {
                    Manufacturer.Name = Name;
                    Manufacturer.DebitorNumber = DebitorNumber;
                    Manufacturer.IsActive = IsActive;
                    Manufacturer.Website = WebSite;
                }
                else
                {
                    // Assigning a new record raises OnManufacturerChanged, which sets IsEdit and
                    // copies these same values back into the fields.
                    Manufacturer = new()
                    {
                        Id = Id,
                        Name = Name,
                        DebitorNumber = DebitorNumber,
                        IsActive = IsActive,
                        Website = WebSite,
                    };
                }
            });
            // Manufacturer is non-null here: the edit branch needs an existing record, and
            // otherwise a new record has just been assigned.
            await TelmeNia.Print3d.SQLite.DatabaseHandler.Instance.SetManufacturerWithChildrenAsync(Manufacturer);

            // Setting this flag makes the next OnLoadedAsync reload manufacturers from the
            // database.
            AppData.DataChanged = true;

            await TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>
            {
                { "manufacturer", Manufacturer },
            });
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        // Busy is cleared whether the save succeeded or failed.
        await SetBusyAsync(false, Dispatcher);
    }

    void LoadItemForEdit()
    {
        try
        {
            if (Manufacturer is not null)
            {

                Id = Manufacturer.Id;
                Name = Manufacturer.Name;
                DebitorNumber = Manufacturer.DebitorNumber;
                IsActive = Manufacturer.IsActive;
                WebSite = Manufacturer.Website;
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
    }

    #endregion

    #region Pages

    public void Pages_Loaded(object? sender, EventArgs e)
    {
        // Starts loading in the background without awaiting it; OnLoadedAsync catches and logs its
        // own exceptions.
        _ = Task.Run(OnLoadedAsync);
    }
    private async Task OnLoadedAsync()
    {
        try
        {
            if (AppData.DataChanged)
            {
                await Task.Run(Refresh);
                AppData.LastRefresh = DateTime.Now;
                AppData.DataChanged = false;
            }
            await base.OnLoadedAsync();
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex, showAlert: true);
        }
    }
    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true, Dispatcher);
            // On the first appearance, settings and data loading are skipped; the dispatched block
            // below clears IsStartUp so that later appearances run them.
            if (!IsStartUp)
            {
                LoadSettings();
                _ = Task.Run(OnLoadedAsync);
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        DispatchManager.Instance.Dispatch(() =>
        {
            IsStartUp = false;
            SetBusy(false);
        });
    }

    partial void OnManufacturerChanged(TelmeNia.Print3d.SQLite.Manufacturer? value)
    {
        // A null value clears IsEdit, so Save then builds a new record instead of updating one.
        IsEdit = value is not null;
        if (IsEdit)
        {
            LoadItemForEdit();
        }
    }


    partial void OnSelectedManufacturerChanged(TelmeNia.Print3d.SQLite.Manufacturer? value)
    {
        // Any selected manufacturer sets AlreadyExists, which disables Save through
        // SaveCommand_CanExcecute.
        AlreadyExists = value is not null;
    }
    #endregion
    #region Query

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // The value is used only when it is a Manufacturer; a missing key or any other type leaves
        // the page in create mode.
        if (query.TryGetValue("manufacturer", out object? manufacturer) && manufacturer is TelmeNia.Print3d.SQLite.Manufacturer item)
        {
            Manufacturer = item;
            OnPropertyChanged(nameof(Manufacturer));
        }
    }

    #endregion
}
