/*
 * Backs a modal page where the user picks a 3D file and a quantity to create or edit a
 * File3dUsage. Shell navigation hands in an existing usage, a file or a volume through
 * ApplyQueryAttributes, and the generated change handlers keep File, FileUsage, IsEdit and the
 * editable fields in step. Save copies the fields into the usage, stores it through
 * DatabaseHandler, sets AppData.DataChanged and navigates back with the usage. Loading reruns
 * Refresh when AppData.DataChanged is set and otherwise falls back to the base load; both paths
 * then re-select File from Files by Id.
 */
using PrintCostCalculator3d.Views.Modals;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class NewPrintFileInfoModalPageViewModel : AppViewModel, IQueryAttributable
{

    #region Properties
    [ObservableProperty]
    bool hasChanges;

    [ObservableProperty]
    bool isEdit = false;

    [ObservableProperty]
    bool askOnLeaving = true;

    [ObservableProperty]
    bool useVolumeForCalculation = true;

    [ObservableProperty]
    File3dUsage? fileUsage;

    /// <summary>
    /// Changing File re-evaluates SaveCommand, which needs a non-null file.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    File3d? file;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    double volume;

    #region File3dUsage
    /// <summary>
    /// Save uses this Id only when it builds a new usage; LoadItemForEdit overwrites it with the
    /// edited usage's Id.
    /// </summary>
    [ObservableProperty]
    Guid id = Guid.NewGuid();

    /// <summary>
    /// Save stays disabled unless Quantity is above zero, so Quantity 0 disables it.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    int quantity = 1;

    [ObservableProperty]
    bool multiplyPrintTimeWithQuantity = true;
    #endregion

    [ObservableProperty]
    IList? selectedAttributeList = new ArrayList();
    #endregion

    #region Constructor
    public NewPrintFileInfoModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
        // Reads the stored preference into UseVolumeForCalculation as soon as the view model is
        // built.
        LoadSettings();
    }
    #endregion

    #region Methods
    private void LoadSettings()
    {
        base.LoadSettings();
        IsLoading = true; // We need to do this to avoid saving the setting when it is loaded (default active, when active)
        UseVolumeForCalculation = SettingsApp.General_UseVolumeInsteadOfWeight;
        IsLoading = false;
    }

    [RelayCommand]
    async Task Refresh()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            List<Task> topics = new()
            {
                LoadFilesFromDatabase(),
            };
            await Task.WhenAll(topics);
            // Files may now hold new instances, so File is re-pointed to the entry with the same
            // Id, falls back to the first entry when none matches, and becomes null when Files is
            // empty.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                // Restore binding
                File = Files?.FirstOrDefault(m => m?.Id == File?.Id) ?? Files?.FirstOrDefault();
            });
        }
        catch (Exception fx)
        {
            EventManager.Instance.LogError(fx);
        }
        // This runs after the catch, so the busy and refreshing indicators are cleared even when
        // loading failed.
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        });
    }

    bool SaveCommand_CanExcecute()
    {
        return File != null && Quantity > 0;
    }
    [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
    async Task Save()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);

            // When editing, the existing usage object is updated in place; otherwise a new usage
            // is built from Id and the edited fields.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                if (File != null)
                {
                    if (IsEdit && FileUsage != null)
                    {
                        FileUsage.File = File;
                        FileUsage.Quantity = Quantity;
                        FileUsage.MultiplyPrintTimeWithQuantity = MultiplyPrintTimeWithQuantity;
                    }
                    else
                    {
                        FileUsage = new()
                        {
                            Id = Id,
                            File = File,
                            Quantity = Quantity,
                            MultiplyPrintTimeWithQuantity = MultiplyPrintTimeWithQuantity,
                        };
                    }
                }

            });
            await DatabaseHandler.Instance.SetFileUsageWithChildrenAsync(FileUsage);

            // Check if we have to update the UI
            AppData.DataChanged = true;

            // The key matches the one ApplyQueryAttributes reads, so the receiving page gets the
            // saved usage.
            Dictionary<string, object> navParam = new()
            {
                { "file-usage", FileUsage! },
            };
            await ShellNavigator.Instance.GoBackAsync(navParam);
        }
        catch (Exception fx)
        {
            EventManager.Instance.LogError(fx);
        }
        // Placed after the catch, so busy is cleared even when the database write or navigation
        // throws.
        await SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    Task<bool> CalculateVolume()
    {
        return ShellNavigator.Instance.GoToAsync(nameof(CalculateVolumeModalPage));
    }

    [RelayCommand]
    Task<bool> CalculateWeight()
    {
        return ShellNavigator.Instance.GoToAsync(nameof(CalculateWeightModalPage));
    }

    [RelayCommand]
    Task<bool> CalculatePrintTime()
    {
        return ShellNavigator.Instance.GoToAsync(nameof(CalculatePrintingTimeModalPage));
    }

    void LoadItemForEdit()
    {
        try
        {
            if (FileUsage != null)
            {
                // File is set to the usage's own file, so OnFileChanged sees FileUsage.File ==
                // value and returns without creating another usage.
                Id = FileUsage.Id;
                File = FileUsage.File;
                Quantity = FileUsage.Quantity;
                MultiplyPrintTimeWithQuantity = FileUsage.MultiplyPrintTimeWithQuantity;
            }
        }
        catch (Exception fx)
        {
            EventManager.Instance.LogError(fx);
        }
    }

    /// <summary>
    /// Example: length 1 and diameter 1.75 give radius 0.0875, area about 0.024053, times 100 about
    /// 2.4053, rounded to 2.41.
    /// </summary>
    float CalculateVolumeFromLength(float length, float diameter)
    {
        // Full volume
        float wholeVolume = MathF.Round(length * 100f * (MathF.Pow(diameter / 10f / 2f, 2f) * MathF.PI), 2);
        return wholeVolume;
    }
    #endregion

    #region Events

    public void Pages_Loaded(object sender, EventArgs e)
    {
        // Fire-and-forget on the thread pool; OnLoadedAsync logs its own exceptions, so none reach
        // this event handler.
        Task.Run(OnLoadedAsync);
    }

    async Task OnLoadedAsync()
    {
        try
        {
            // A full reload happens only after some save set DataChanged; the flag is cleared
            // afterwards so later loads use the cheaper base path.
            if (AppData.DataChanged)
            {
                await Task.Run(Refresh);
                AppData.LastRefresh = DateTime.Now;
                AppData.DataChanged = false;
            }
            else
            {
                await base.OnLoadedAsync();
                // Restore binding
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    File = Files?.FirstOrDefault(m => m?.Id == File?.Id) ?? Files?.FirstOrDefault();
                });
            }
        }
        catch (Exception fx)
        {
            EventManager.Instance.LogError(fx, true);
        }

    }

    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true, Dispatcher);
            // On the first appearance no reload is started; IsStartUp is cleared afterwards on the
            // dispatcher, so every later appearance reloads settings and data.
            if (!IsStartUp)
            {
                LoadSettings();
                Task.Run(OnLoadedAsync);
            }
        }
        catch (Exception fx)
        {
            EventManager.Instance.LogError(fx);
        }
        DispatchManager.Instance.Dispatch(() =>
        {
            IsStartUp = false;
            SetBusy(false);
        });
    }

    partial void OnUseVolumeForCalculationChanged(bool value)
    {
        // IsLoading is true while LoadSettings copies the stored value, so only user changes are
        // written back and saved.
        if (!IsLoading)
        {
            SettingsApp.General_UseVolumeInsteadOfWeight = value;
            SettingsApp.SaveSetting(setting => SettingsApp.General_UseVolumeInsteadOfWeight);
        }
    }

    partial void OnFileUsageChanged(File3dUsage? value)
    {
        // Any non-null usage sets IsEdit, including the fresh usage OnFileChanged creates when a
        // file is chosen.
        IsEdit = value != null;
        if (IsEdit)
        {
            LoadItemForEdit();
        }
    }

    partial void OnFileChanged(File3d? value)
    {
        // Returning here stops the edit path, which sets File to the usage's own file, from
        // replacing the usage.
        if (FileUsage != null && FileUsage.File == value)
            return;
        if (value != null)
        {
            // Choosing a file other than the current usage's file replaces FileUsage with a fresh
            // usage, which triggers OnFileUsageChanged and LoadItemForEdit, so Quantity resets to 1
            // and Id takes the new usage's Id on such a file change.
            FileUsage = new()
            {
                File = value,
                FileId = value.Id,
                Quantity = 1,
            };
        }
        else
            FileUsage = null;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // "file-usage" is applied before "file", so a "file" entry in the same query then
        // overrides the usage's file and swaps in a fresh usage.
        if (query.TryGetValue("file-usage", out object? value))
        {
            if (value is File3dUsage usage)
            {
                FileUsage = usage;
                // Raising again notifies bindings even when the same usage was passed and the
                // generated setter stayed silent.
                OnPropertyChanged(nameof(FileUsage));
            }
        }
        if (query.TryGetValue("file", out object? value2))
        {
            if (value2 is File3d file)
            {
                File = file;
                OnPropertyChanged(nameof(File));
            }
        }
        if (query.TryGetValue("volume", out object? value3))
        {
            // Only a boxed double is accepted; an int or float under "volume" is ignored.
            if (value3 is double volume)
            {
                Volume = volume;
                OnPropertyChanged(nameof(Volume));
            }
        }
    }
    #endregion
}
