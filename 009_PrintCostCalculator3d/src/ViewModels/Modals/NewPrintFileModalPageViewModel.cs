/*
 * View model for a modal page that creates or edits a 3D print file record: a name, a print time,
 * and either a volume, a weight with unit, or a filament length and diameter. Assigning File,
 * directly or through the "file" navigation query, turns on edit mode and copies the record into
 * the fields. Changes to length or diameter recompute Volume from the filament cylinder. Save
 * builds or updates the File3d, stores it, sets AppData.DataChanged and navigates back with the
 * file. The calculator commands open other modal pages, whose results come back through
 * ApplyQueryAttributes.
 */
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class NewPrintFileModalPageViewModel : AppViewModel, IQueryAttributable
{
    #region Properties

    [ObservableProperty]
    bool hasChanges;

    [ObservableProperty]
    bool isEdit;

    [ObservableProperty]
    bool askOnLeaving = true;


    [ObservableProperty]
    bool useVolumeForCalculation = true;
    /// <summary>
    /// Writes the choice to the app settings only when IsLoading is false. LoadSettings sets
    /// IsLoading so that restoring the saved value does not save it straight back.
    /// </summary>
    partial void OnUseVolumeForCalculationChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.General_UseVolumeInsteadOfWeight = value;
            SettingsApp.SaveSetting(setting => SettingsApp.General_UseVolumeInsteadOfWeight, null, null);
        }
    }

    [ObservableProperty]
    Guid id = Guid.NewGuid();

    [ObservableProperty]
    TelmeNia.Print3d.SQLite.File3d file;
    /// <summary>
    /// A null value turns edit mode off but leaves the fields as they are. A non-null value copies
    /// the record in, including its Id, so a later Save updates that record.
    /// </summary>
    partial void OnFileChanged(TelmeNia.Print3d.SQLite.File3d value)
    {
        IsEdit = value is not null;
        if (IsEdit)
        {
            LoadItemForEdit();
        }
    }

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    double volume;

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    string name = string.Empty;

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    int selectedIndex;
    /// <summary>
    /// Index 1 means filament length. Switching to it recomputes Volume from the current Length and
    /// Diameter. Switching back to 0 keeps that computed Volume.
    /// </summary>
    partial void OnSelectedIndexChanged(int value)
    {
        if (value is 1 && TryParseDiameter(Diameter, out float diameter))
        {
            Volume = CalculateVolumeFromLength((float)Length, diameter);
        }
    }

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    double weight;

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    TelmeNia.Print3d.Core.Enums.Unit unit;

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    double length;
    /// <summary>
    /// Only recomputes when Diameter parses; otherwise Volume keeps its previous value.
    /// </summary>
    partial void OnLengthChanged(double value)
    {
        if (TryParseDiameter(Diameter, out float diameter))
        {
            Volume = CalculateVolumeFromLength((float)value, diameter);
        }
    }

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    string diameter = "1.75";
    /// <summary>
    /// Diameter is held as text, so input that does not parse leaves Volume untouched instead of
    /// throwing.
    /// </summary>
    partial void OnDiameterChanged(string value)
    {
        if (TryParseDiameter(value, out float diameter))
        {
            Volume = CalculateVolumeFromLength((float)Length, diameter);
        }
    }

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    double duration;

    [ObservableProperty]
    ObservableCollection<string> diameters = ["1.75", "2.85"];

    [ObservableProperty]
    System.Collections.IList selectedAttributeList = new System.Collections.ArrayList();


    #endregion

    #region Constructors
    /// <summary>
    /// LoadSettings runs here, so a new, non-edit page starts with Gram as its unit while IsStartUp
    /// holds.
    /// </summary>
    public NewPrintFileModalPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;

        LoadSettings();
    }
    #endregion


    #region Methods

    /// <summary>
    /// IsLoading brackets the property assignments so that their change handlers skip saving
    /// settings.
    /// </summary>
    void LoadSettings()
    {
        base.LoadSettings();

        IsLoading = true;

        UseVolumeForCalculation = SettingsApp.General_UseVolumeInsteadOfWeight;
        // Grams only on the first load of a new file; when the page shows again (after a
        // calculator dialog) the file's or the chosen unit is kept.
        if (!IsEdit && IsStartUp)
            Unit = TelmeNia.Print3d.Core.Enums.Unit.Gram;

        IsLoading = false;
    }

    /// <summary>
    /// Reloads Files, then reselects File by Id in the reloaded list, falling back to the first
    /// file. Reassigning File runs OnFileChanged and refills the fields. Busy and IsRefreshing are
    /// cleared even when loading fails, because that dispatch sits outside the try.
    /// </summary>
    [RelayCommand]
    async Task Refresh()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);

            await LoadFilesFromDatabase();

            await DispatchManager.Instance.DispatchAsync(() =>
            {
                if (File is not null)
                {
                    File = Files?.FirstOrDefault(m => m?.Id == File?.Id) ?? Files?.FirstOrDefault();
                }
            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        });
    }

    /// <summary>
    /// Example: Name "Cube", index 0, volume mode, Volume 2.4 and Duration 0 gives false, because a
    /// positive Duration is always required. At index 1 only Length is checked, so Volume and
    /// Weight do not matter there.
    /// </summary>
    bool SaveCommand_CanExcecute()
    {
        // Check basic fields first
        if (Name?.Length > 0)
        {
            // Check kind of validation based on selected index (0 = weight, 1 = filament)
            bool measurementValid = SelectedIndex == 0
                ? (UseVolumeForCalculation ? Volume > 0 : Weight > 0)
                : Length > 0;

            return measurementValid && Duration > 0;
        }

        return false;
    }

    [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
    async Task Save()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);

            double? volume = null;
            TelmeNia.Print3d.SQLite.File3dWeight? weight = null;
            // At index 0 exactly one of volume or weight is set. At index 1 with a parseable
            // diameter, the volume is computed. If neither case matches, both stay null, so Volume
            // is saved as 0 with no weight.
            switch (SelectedIndex)
            {
                case 0:
                    if (UseVolumeForCalculation)
                    {
                        volume = Volume;
                    }
                    else
                    {
                        weight = new TelmeNia.Print3d.SQLite.File3dWeight(Weight, Unit);
                    }
                    break;
                case 1 when TryParseDiameter(Diameter, out float diameter):
                    volume = CalculateVolumeFromLength((float)Length, diameter);
                    break;
            }

            // The File assignments run on the UI thread because they raise change notifications.
            // Assigning a new File also runs OnFileChanged, which sets IsEdit to true and reloads
            // the fields from it.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                if (IsEdit && File is not null)
                {
                    File.Name = Name;
                    File.FileName = Name;
                    File.FilePath = Name;
                    File.PrintTime = Duration;
                    File.Volume = volume ?? 0;
                    File.Weight = weight;
                }
                else
                {
                    File = new()
                    {
                        Id = Id,
                        Name = Name,
                        FileName = Name,
                        FilePath = Name,

                        PrintTime = Duration,

                        Volume = volume ?? 0,

                        Weight = weight
                    };
                }
            });
            // Stores the file together with its child weight record.
            await TelmeNia.Print3d.SQLite.DatabaseHandler.Instance.SetFileWithChildrenAsync(File);

            // DataChanged makes the next OnLoadedAsync do a full Refresh. The saved file is
            // returned to the previous page under the "file" key.
            AppData.DataChanged = true;
            await ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>
            {
                { "file", File }
            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        // Busy is cleared after both success and a logged failure.
        await SetBusyAsync(false, Dispatcher);
    }

    /// <summary>
    /// The calculator page returns its result through ApplyQueryAttributes under the "volume" key,
    /// as it does for the other two commands.
    /// </summary>
    [RelayCommand]
    Task<bool> CalculateVolume() => ShellNavigator.Instance.GoToAsync("CalculateVolumeModalPage");


    [RelayCommand]
    Task<bool> CalculateWeight() => ShellNavigator.Instance.GoToAsync("CalculateWeightModalPage");

    [RelayCommand]
    Task<bool> CalculatePrintTime() => ShellNavigator.Instance.GoToAsync("CalculatePrintingTimeModalPage");

    /// <summary>
    /// Weight and Unit are copied only when the record has a weight; otherwise the values already
    /// on the page remain.
    /// </summary>
    void LoadItemForEdit()
    {
        try
        {
            if (File is not null)
            {
                Id = File.Id;
                Name = File.Name;
                Duration = File.PrintTime;
                Volume = File.Volume;

                if (File.Weight is not null)
                {
                    Weight = File.Weight.Weight;
                    Unit = File.Weight.Unit;
                }
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
    }
    /// <summary>
    /// Multiplies length by 100 and takes the diameter divided by 10 as the circle's width.
    /// Example: length 1, diameter 1.75 gives radius 0.0875, area π·0.00765625 ≈ 0.024053, times
    /// 100 ≈ 2.4053, rounded to 2.41.
    /// </summary>
    float CalculateVolumeFromLength(float length, float diameter)
        => MathF.Round((length * 100) * (MathF.Pow((diameter / 10f) / 2f, 2) * MathF.PI), 2);

    /// <summary>
    /// Tries the invariant culture first, so "1.75" parses everywhere. The current-culture fallback
    /// lets "1,75" parse where the comma is the decimal separator; without thousands-separator
    /// styles, the invariant attempt rejects it.
    /// </summary>
    private static bool TryParseDiameter(string text, out float diameter)
        => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out diameter)
        || float.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out diameter);

    #endregion

    #region Overrides
    /// <summary>
    /// Fire-and-forget on a pool thread; OnLoadedAsync logs its own exceptions.
    /// </summary>
    public void Pages_Loaded(object sender, EventArgs e)
    {
        _ = Task.Run(OnLoadedAsync);
    }
    /// <summary>
    /// After a Save (DataChanged set), this does a full Refresh, records the refresh time and
    /// clears the flag. Otherwise it runs the base load and reselects File by Id, which also
    /// refreshes the edit fields.
    /// </summary>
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
            else
            {
                await base.OnLoadedAsync();

                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    if (File is not null)
                    {
                        File = Files?.FirstOrDefault(m => m?.Id == File?.Id) ?? Files?.FirstOrDefault();
                    }
                });
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, true);
        }
    }

    /// <summary>
    /// Busy is set on entry. Only on appearances after the first does it reload settings and start
    /// an unawaited load. IsStartUp is cleared and busy reset on the UI thread afterwards, even if
    /// an exception was logged.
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

    /// <summary>
    /// Each key is applied only when it is present with the expected type; other values are
    /// ignored. The volume, weight and unit values do not change SelectedIndex or the volume/weight
    /// mode.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("file", out var dataFile))
        {
            if (dataFile is TelmeNia.Print3d.SQLite.File3d file)
            {
                this.File = file;
                OnPropertyChanged(nameof(File));
            }
        }

        if (query.TryGetValue("volume", out var volume) && volume is double dVolume)
        {
            this.Volume = dVolume;
            OnPropertyChanged(nameof(Volume));
        }

        if (query.TryGetValue("printingtime", out var printingtime) && printingtime is double dDuration)
        {
            this.Duration = dDuration;
            OnPropertyChanged(nameof(Duration));
        }

        if (query.TryGetValue("weight", out var weight) && weight is double dWeight)
        {
            this.Weight = dWeight;
            OnPropertyChanged(nameof(Weight));
        }

        if (query.TryGetValue("unit", out var unit) && unit is TelmeNia.Print3d.Core.Enums.Unit u)
        {
            this.Unit = u;
            OnPropertyChanged(nameof(Unit));
        }
    }
    #endregion
}
