/*
 * Backs a modal page that creates a new 3D print job or edits an existing one. Navigation query
 * values arrive through ApplyQueryAttributes and land in observable properties whose change
 * handlers cascade: a print job switches the page to edit mode and copies its fields in, a file
 * becomes a file usage that sets HasFile and fills an empty Name, and material or item usages are
 * appended to their lists. The material shares are summed into TotalPercentage whenever the list
 * or its contents change, and Save refuses to store a job unless that sum rounds to exactly 1. A
 * successful save writes the job to the database, flags the app data as changed and navigates back
 * with the job.
 */
using TelmeNia.Maui;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.EventLogger;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using System.Collections.ObjectModel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Threading.Tasks;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using System.Linq;
using System;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class NewPrintJobInfoModalPageViewModel : AppViewModel, IQueryAttributable
{
    #region Ctor & Dtor
    public NewPrintJobInfoModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider)
        : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
        // The handler is attached here for the initial collection; OnJobMaterialsChanged attaches
        // it to any replacement collection.
        JobMaterials.CollectionChanged += JobMaterials_CollectionChanged;
    }
    ~NewPrintJobInfoModalPageViewModel()
    {
        // Detaches from whichever collection JobMaterials holds when the object is finalized.
        JobMaterials.CollectionChanged -= JobMaterials_CollectionChanged;
    }
    #endregion

    #region Event
    /// <summary>
    /// Recomputes the share total after any add, remove or replace in JobMaterials, for example
    /// shares 0.5 and 0.3 give 0.8. The recomputation is queued through the dispatch manager rather
    /// than run inline in the event.
    /// </summary>
    private void JobMaterials_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        DispatchManager.Instance.Dispatch(() =>
        {
            TotalPercentage = JobMaterials.Sum(usage => usage.PercentageValue);
        });
    }
    #endregion

    #region Querries
    /// <summary>
    /// Each key is checked on its own, so a query may carry any subset. The explicit
    /// OnPropertyChanged calls raise a notification even when the value equals the current one,
    /// because the generated setters skip both the notification and the change handler in that
    /// case. Order matters: printjob is applied first, so its LoadItemForEdit copy can be
    /// overridden by a file, usage or quantity in the same query.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("printjob", out object? printInfoObj)
            && printInfoObj is Print3dInfo printInfo)
        {
            PrintInfo = printInfo;
            OnPropertyChanged(nameof(PrintInfo));
        }
        if (query.TryGetValue("file", out object? obj)
            && obj is File3d file)
        {
            JobFile = file;
            OnPropertyChanged(nameof(JobFile));
        }
        if (query.TryGetValue("files", out object? filesObj)
            && filesObj is ObservableCollection<File3d> files)
        {
            JobFiles = files;
            OnPropertyChanged(nameof(JobFiles));
        }
        if (query.TryGetValue("file-usage", out object? fileUsageObj)
            && fileUsageObj is File3dUsage fileUsage)
        {
            FileUsage = fileUsage;
            OnPropertyChanged(nameof(FileUsage));
        }
        if (query.TryGetValue("material-usage", out object? materilUsageObj)
            && materilUsageObj is Material3dUsage materialUsage)
        {
            MaterialUsage = materialUsage;
            OnPropertyChanged(nameof(MaterialUsage));
        }
        if (query.TryGetValue("item-usage", out object? itemUsageObj)
            && itemUsageObj is Item3dUsage itemUsage)
        {
            ItemUsage = itemUsage;
            OnPropertyChanged(nameof(ItemUsage));
        }
        if (query.TryGetValue("quantity", out object? quantity) && quantity is int quan)
        {
            Quantity = quan;
            OnPropertyChanged(nameof(Quantity));
        }
    }
    #endregion

    #region Overrides
    #endregion

    #region ObservableProperties
    [ObservableProperty]
    public partial bool HasChanges { get; set; }


    [ObservableProperty]
    public partial bool IsEdit { get; set; }

    [ObservableProperty]
    public partial bool AskOnLeaving { get; set; } = true;

    [ObservableProperty]
    public partial bool UseVolumeForCalculation { get; set; } = true;
    /// <summary>
    /// Writes the flag to the app settings only when the change does not happen while IsLoading is
    /// set, so values applied during loading are not saved back.
    /// </summary>
    partial void OnUseVolumeForCalculationChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.General_UseVolumeInsteadOfWeight = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.General_UseVolumeInsteadOfWeight);
        }
    }

    [ObservableProperty]
    public partial Print3dInfo? PrintInfo { get; set; }
    partial void OnPrintInfoChanged(Print3dInfo? value)
    {
        // Called after the value was actually changed.
        IsEdit = value is not null;
        // A non-null job both switches to edit mode and copies its fields into the editable
        // properties; a null job clears IsEdit and leaves the fields as they are.
        if (IsEdit)
        {
            LoadItemForEdit();
        }
    }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    public partial File3d? JobFile { get; set; }
    /// <summary>
    /// Wraps a newly chosen file in a file usage with the current Quantity; assigning FileUsage
    /// runs OnFileUsageChanged, which sets HasFile and fills an empty Name from the file. A null
    /// file leaves FileUsage as it was.
    /// </summary>
    partial void OnJobFileChanged(File3d? value)
    {
        if (value != null)
        {
            FileUsage = new File3dUsage()
            {
                File = value,
                Quantity = Quantity,
            };
        }
    }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    public partial ObservableCollection<File3d>? JobFiles { get; set; } = [];

    [ObservableProperty]
    public partial Material3dUsage? MaterialUsage { get; set; }
    /// <summary>
    /// A usage whose Id is already in JobMaterials is not added a second time.
    /// </summary>
    partial void OnMaterialUsageChanged(Material3dUsage? value)
    {
        if (value != null)
        {
            if (JobMaterials.FirstOrDefault(i => i?.Id == value?.Id) != null)
            {
                // Already exists, so we are just editing a material
                value = null;
            }
            else
                JobMaterials.Add(value!);
            // Resetting to null re-enters this handler, which then does nothing, and lets a later
            // assignment of the same usage count as a change and be handled again.
            MaterialUsage = null;
        }
    }

    [ObservableProperty]
    public partial Item3dUsage? ItemUsage { get; set; }
    /// <summary>
    /// Same handling as MaterialUsage, for JobItems: matching Ids are not added twice and the
    /// property is reset to null afterwards.
    /// </summary>
    partial void OnItemUsageChanged(Item3dUsage? value)
    {
        if (value != null)
        {
            if (JobItems.FirstOrDefault(i => i?.Id == value?.Id) != null)
            {
                // Already exists, so we are just editing an item
                value = null;
            }
            else
                JobItems.Add(value!);
            ItemUsage = null;
        }
    }

    [ObservableProperty]
    public partial File3dUsage? FileUsage { get; set; }
    partial void OnFileUsageChanged(File3dUsage? value)
    {
        // While loading, or for a null usage, the page is marked as having no file and nothing
        // else is touched.
        if (IsLoading || value == null)
        {
            HasFile = false;
            return;
        }
        // When the file differs from the current one, assigning JobFile re-enters this handler
        // through OnJobFileChanged with a fresh usage built from the old Quantity; the next line
        // then sets Quantity from the original usage, so a usage with quantity 3 ends with
        // Quantity 3.
        JobFile = value.File;
        Quantity = value.Quantity;
        // A name already entered is kept; only an empty Name takes the file's name.
        if (string.IsNullOrEmpty(Name))
        {
            Name = JobFile?.Name ?? string.Empty;
        }
        HasFile = true;
    }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    public partial int Quantity { get; set; } = 1;

    // Core
    [ObservableProperty]
    public partial Guid Id { get; set; } = Guid.NewGuid();

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    public partial string Name { get; set; } = string.Empty;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    public partial Printer3d? JobPrinter { get; set; }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    [NotifyPropertyChangedFor(nameof(PTotal))]
    public partial ObservableCollection<Material3dUsage> JobMaterials { get; set; } = [];
    partial void OnJobMaterialsChanged(ObservableCollection<Material3dUsage> value)
    {
        // The change handler follows the new collection, and the total is the sum of the shares
        // as fractions (PercentageValue), as the handler and Save take it.
        if (value is not null) value.CollectionChanged += JobMaterials_CollectionChanged;
        TotalPercentage = value?.Sum(usage => usage.PercentageValue) ?? 0.0;
    }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    public partial ObservableCollection<Item3dUsage> JobItems { get; set; } = [];

    /// <summary>
    /// The Save command's can-execute state is re-evaluated whenever this total changes, so adding
    /// or removing materials refreshes it through this property.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    public partial double TotalPercentage { get; set; }
    /// <summary>
    /// Flags a total above 1.0 only, for example shares 0.6 and 0.5 give 1.1 and set it; a total
    /// below 1 is not flagged here but is still refused by Save.
    /// </summary>
    partial void OnTotalPercentageChanged(double value)
    {
        PercentageOverflow = value > 1.0;
    }

    [ObservableProperty]
    public partial bool PercentageOverflow { get; set; }

    /// <summary>
    /// Nullable sum of the same shares; change notification for it is raised when JobMaterials
    /// itself is replaced.
    /// </summary>
    public double? PTotal => JobMaterials?.Sum(usage => usage.PercentageValue);

    [ObservableProperty]
    public partial bool HasFile { get; set; }

    [ObservableProperty]
    public partial IList SelectedAttributeList { get; set; } = new ArrayList();
    #endregion

    #region Methods
    /// <summary>
    /// Copies the job's fields into the page properties. Materials and items go into fresh
    /// collections, so adding to or removing from JobMaterials and JobItems does not change the
    /// lists inside PrintInfo until Save writes copies back. An exception is logged and the fields
    /// after the failing step keep their previous values.
    /// </summary>
    void LoadItemForEdit()
    {
        try
        {
            if (PrintInfo is not null)
            {
                Id = PrintInfo.Id;
                Name = PrintInfo.Name ?? string.Empty;
                // Setting FileUsage runs OnFileUsageChanged, which sets JobFile, Quantity and
                // HasFile unless IsLoading is set.
                FileUsage = PrintInfo.FileUsage;
                JobPrinter = PrintInfo.Printer;
                ObservableCollection<Material3dUsage> tmpMaterials = [];
                foreach (var mat in PrintInfo.Materials)
                {
                    tmpMaterials.Add(mat);
                }
                // Replacing the whole collection raises OnJobMaterialsChanged, which attaches the
                // CollectionChanged handler to the new one.
                JobMaterials = tmpMaterials;
                ObservableCollection<Item3dUsage> tmpItems = [];
                foreach (var item in PrintInfo.Items)
                {
                    tmpItems.Add(item);
                }
                JobItems = tmpItems;
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
    }

    /// <summary>
    /// Volume of a cylinder from its diameter and length, rounded to two decimals. Example:
    /// diameter 1.75 and length 1 give radius 0.0875, area π × 0.00765625 ≈ 0.02405, times 100 ≈
    /// 2.405, returned as 2.41.
    /// </summary>
    float CalculateVolumeFromLength(float length, float diameter)
    {
        float result = 0.0f;
        result = (float)Math.PI * (float)Math.Pow((float)(diameter / 10) / 2.0f, 2) * (length * 100.0f);
        return MathF.Round(result, 2);
    }

    #endregion

    #region Commands
    /// <summary>
    /// Reloads the printer list and then reselects the printer. Busy and IsRefreshing are cleared
    /// after the catch, so they are reset even when loading fails.
    /// </summary>
    [RelayCommand]
    private async Task Refresh()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            
            await LoadPrintersFromDatabase();
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                // Matching by Id makes JobPrinter point at an entry of the reloaded list; if none
                // matches, the first printer is taken, and with an empty list it stays null.
                JobPrinter = Printers?.FirstOrDefault(m => m?.Id == JobPrinter?.Id);
                JobPrinter ??= Printers?.FirstOrDefault();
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
    /// Save needs a non-empty name, a file, a printer, a positive quantity and at least one
    /// material; items are optional. Whether the shares add up to 1 is checked inside Save, not
    /// here.
    /// </summary>
    bool SaveCommand_CanExcecute()
    {
        return Name?.Length > 0 && JobFile is not null && JobPrinter is not null && Quantity > 0 && JobMaterials.Count > 0;
    }

    [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
    private async Task Save()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);

            TotalPercentage = JobMaterials.Sum(usage => usage.PercentageValue);
            // The sum is rounded before it is compared, so shares like 0.7, 0.2 and 0.1 that add
            // up to 99.99999999999999 percent count as 100. The alert shows the sum as a
            // percentage, for example 0.95 shows as 95.
            if (Math.Round(TotalPercentage, 9) != 1.0)
            {
                await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogPercentageValueOverflowHeadline, string.Format(Strings.DialogPercentageValueOverflowFormatContent, TotalPercentage * 100.0), Strings.OK);
                // The return skips the busy reset at the end of the method, so it is done here as
                // well.
                await SetBusyAsync(false, Dispatcher);
                return;
            }
            if (JobFile is not null && JobPrinter is not null)
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    FileUsage = new File3dUsage()
                    {
                        File = JobFile,
                        Quantity = Quantity,
                    };
                    // In edit mode the existing job object is updated in place; the spreads give
                    // it new lists, so later changes to JobMaterials or JobItems do not alter
                    // them.
                    if (IsEdit && PrintInfo is not null)
                    {
                        PrintInfo.Name = Name;
                        PrintInfo.FileUsage = FileUsage;
                        PrintInfo.Printer = JobPrinter;
                        PrintInfo.Materials = [.. JobMaterials];
                        PrintInfo.Items = [.. JobItems];
                    }
                    else
                    {
                        // Assigning a new job runs OnPrintInfoChanged, which sets IsEdit and
                        // reloads the fields from the job just built, so the view model is in edit
                        // mode after a first save. The new job keeps the Id generated for this
                        // view model.
                        PrintInfo = new()
                        {
                            Id = Id,
                            Name = Name,
                            FileUsage = FileUsage,
                            Printer = JobPrinter,
                            Materials = [.. JobMaterials],
                            Items = [.. JobItems],
                        };
                    }
                });
                await DatabaseHandler.Instance.SetPrintInfoWithChildrenAsync(PrintInfo);
                // The flag makes the next OnLoadedAsync run a full Refresh instead of the normal
                // load.
                AppData.DataChanged = true;
                // The saved job is handed back to the previous page under the printjobinfo key.
                await ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object?>()
                {
                    { "printjobinfo", PrintInfo }
                });
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false, Dispatcher);
    }


    /// <summary>
    /// Opens the volume calculator page; the returned task carries the navigation result.
    /// </summary>
    [RelayCommand]
    private Task<bool> CalculateVolume()
    {
        return ShellNavigator.Instance.GoToAsync("CalculateVolumeModalPage");
    }

    [RelayCommand]
    private Task<bool> CalculateWeight()
    {
        return ShellNavigator.Instance.GoToAsync("CalculateWeightModalPage");
    }

    [RelayCommand]
    private Task<bool> CalculatePrintTime()
    {
        return ShellNavigator.Instance.GoToAsync("CalculatePrintingTimeModalPage");
    }

    [RelayCommand]
    protected async Task NewMaterialUsage()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);

            // Navigation happens only when a printer is selected; the printer is passed under the
            // printer key and the page opens without animation.
            if (JobPrinter is not null)
            {
                await ShellNavigator.Instance.GoToAsync("NewMaterialUsageModalPage", new Dictionary<string, object>()
                {
                    { "printer", JobPrinter }
                }, animate: false);
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    void DeleteItemFromList(object? parameter)
    {
        try
        {
            SetBusy(true, Dispatcher);
            // The parameter's runtime type picks the list; logging happens only when Remove found
            // the entry, so an object in neither list is ignored. Removing a material also raises
            // CollectionChanged, which recomputes the total.
            if(parameter is Material3dUsage materialPar)
            {
                if (JobMaterials.Remove(materialPar))
                {
                    EventManager.Instance.LogInfo(
                        new AppInfoEvent
                        {
                            Message = $"{AppInfo.Current.Name}: Material usage removed from list: '{materialPar?.Material?.Name}' (ID:{materialPar?.Id}).",
                            SourceName = nameof(DeleteItemFromList)
                        });
                }
                    

            }
            if (parameter is Item3dUsage item)
            {
                if (JobItems?.Remove(item) is true)
                {
                    EventManager.Instance.LogInfo(
                        new AppInfoEvent
                        {
                            Message = $"{AppInfo.Current.Name}: Item usage removed from list: '{item?.Item?.Name}' (ID:{item?.Id}).",
                            SourceName = nameof(DeleteItemFromList)
                        });
                }
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        SetBusy(false, Dispatcher);
    }
    #endregion

    #region Functions

    public void Pages_Loaded(object sender, EventArgs e)
    {
        // Fire-and-forget: the load runs on the thread pool, and its exceptions are caught and
        // logged inside OnLoadedAsync.
        _ = Task.Run(OnLoadedAsync);
    }
    async Task OnLoadedAsync()
    {
        try
        {
            // When another save flagged changed data, a full Refresh replaces the normal load; the
            // flag is cleared and the refresh time stored, so the next load goes the normal way.
            if (AppData.DataChanged)
            {
                await Task.Run(Refresh);
                AppData.LastRefresh = DateTime.Now;
                AppData.DataChanged = false;
                return;
            }
            await base.OnLoadedAsync();
            // Same printer reselection as in Refresh, so the selection refers to an entry of the
            // current Printers list.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                JobPrinter = Printers?.FirstOrDefault(m => m?.Id == JobPrinter?.Id);
                JobPrinter ??= Printers?.FirstOrDefault();
            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, true);
        }
    }

    /// <summary>
    /// Hides the base OnAppearing with new, so this version runs only when called through this
    /// type; it still calls the base version first.
    /// </summary>
    public new void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true, Dispatcher);
            // The first appearance only clears IsStartUp; settings and data load from the second
            // appearance on, and the load is started without awaiting it.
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

        // Busy is cleared here right after the load is started, without waiting for OnLoadedAsync
        // to finish.
        DispatchManager.Instance.Dispatch(() =>
        {
            IsStartUp = false;
            SetBusy(false);
        });
    }
    #endregion
}
