/*
 * Drives a three-step setup wizard for manufacturers, then materials, then printers. Each step's
 * complete command is enabled only while its list is non-empty, and finishing the printers step
 * moves to step 3 and navigates back. Loading runs off the UI thread: it refreshes from the
 * database when AppData flags a change, then copies the base class collections into this class's
 * observable lists. Reassigning one of those lists outside loading writes it back to the base
 * class.
 */
using PrintCostCalculator3d.Models.Singleton;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.ProgressBar;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class InitialSetupModalPageViewModel : AppViewModel
{

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    public partial bool IsRefreshing { get; set; } = false;

    [ObservableProperty]
    public partial ObservableCollection<StepProgressBarItem> Steps { get; set; } = new()
    {
        new StepProgressBarItem{ PrimaryText = Resources.Localization.Strings.Manufacturers},
        new StepProgressBarItem{ PrimaryText = Resources.Localization.Strings.Materials},
        new StepProgressBarItem { PrimaryText = Resources.Localization.Strings.Printers },
    };

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(GoBackCommand))]
    public partial int CurrentStep { get; set; } = 0;

    [ObservableProperty]
    public partial int StepProgress { get; set; } = 50;

    [ObservableProperty]
    public partial int MaxSteps { get; set; } = 3;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(CompleteManufacturersCommand))]
    public partial ObservableCollection<Manufacturer> Manufacturers { get; set; } = [];

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(CompleteMaterialsCommand))]
    public partial ObservableCollection<Material3d> Materials { get; set; } = [];

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(CompletePrintersCommand))]
    public partial ObservableCollection<Printer3d> Printers { get; set; } = [];

    public InitialSetupModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
    }

    #region Commands
    /// <summary>
    /// CurrentStep starts at 0 and only reaches MaxSteps (3) after CompletePrinters, so going back
    /// stays disabled until every step is done; CurrentStep notifies this command when it changes.
    /// </summary>
    private bool GoBackCommand_CanExcecute() => CurrentStep == MaxSteps;
    [RelayCommand(CanExecute = nameof(GoBackCommand_CanExcecute))]
    private Task GoBack() => Back();
    private bool RefreshCommand_CanExcecute() => !IsRefreshing;

    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    private async Task Refresh()
    {
        try
        {
            // Loads manufacturers, then printers, then materials; any exception stops the
            // remaining loads and is logged.
            await SetBusyAsync(true, Dispatcher);
            await LoadManufacturersFromDatabase();
            await LoadPrintersFromDatabase();
            await LoadMaterialsFromDatabase();
        }
        catch (Exception exc)
        {
            EventLogger.EventManager.Instance.LogError(exc, false);
        }
        // Runs after the catch so the busy state and IsRefreshing are reset even when a load
        // fails, which re-enables RefreshCommand.
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        }, false);
    }

    /// <summary>
    /// A null list makes the lifted comparison false, so the step stays disabled as it does for an
    /// empty list.
    /// </summary>
    private bool CompleteManufacturersCommand_CanExcecute() => Manufacturers?.Count > 0;
    [RelayCommand(CanExecute = nameof(CompleteManufacturersCommand_CanExcecute))]
    private void CompleteManufacturers()
    {
        CurrentStep = 1;
    }

    private bool CompleteMaterialsCommand_CanExcecute() => Materials?.Count > 0;
    [RelayCommand(CanExecute = nameof(CompleteMaterialsCommand_CanExcecute))]
    private void CompleteMaterials()
    {
        CurrentStep = 2;
    }

    private bool CompletePrintersCommand_CanExcecute() => Printers?.Count > 0;
    [RelayCommand(CanExecute = nameof(CompletePrintersCommand_CanExcecute))]
    private async Task CompletePrinters()
    {
        // The step is set on the dispatcher before navigating back.
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            CurrentStep = 3;
        }, false);
        await Back();
    }


    #endregion
    public void Pages_Loaded(object sender, EventArgs e)
    {
        // Fire-and-forget; OnLoadedAsync catches and logs its own exceptions.
        _ = Task.Run(OnLoadedAsync);
    }

    private async Task OnLoadedAsync()
    {
        try
        {

            // Reloads only when data is flagged as changed, then records the time and clears the
            // flag so later loads reuse the base class data.
            if (AppData.DataChanged)
            {
                await Task.Run(Refresh);
                AppData.LastRefresh = DateTime.Now;
                AppData.DataChanged = false;
            }

            await base.OnLoadedAsync();
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                // While IsLoading is true the change handlers below skip writing back, so copying
                // the base collections in does not assign them straight back to the base class.
                IsLoading = true;
                Manufacturers = base.Manufacturers;
                Materials = base.Materials;
                Printers = base.Printers;
                IsLoading = false;
            }, false);
        }
        catch (Exception exc)
        {
            EventLogger.EventManager.Instance.LogError(exc, true);
        }
    }

    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true, Dispatcher);

            // On the first appearance IsStartUp is still true, so settings and data are not loaded
            // here; the dispatched block then clears it so later appearances do load.
            if (!IsStartUp)
            {
                LoadSettings();

                _ = Task.Run(OnLoadedAsync);
            }
        }
        catch (Exception exc)
        {
            EventLogger.EventManager.Instance.LogError(exc, false);
        }
        DispatchManager.Instance.Dispatch(() =>
        {
            IsStartUp = false;
            SetBusy(false);
        }, false);
    }

    partial void OnManufacturersChanged(ObservableCollection<Manufacturer> value)
    {
        // Only a collection assigned outside loading replaces the base class's collection.
        if (!IsLoading)
            base.Manufacturers = value;
    }
    partial void OnMaterialsChanged(ObservableCollection<Material3d> value)
    {
        if (!IsLoading)
            base.Materials = value;
    }
    partial void OnPrintersChanged(ObservableCollection<Printer3d> value)
    {
        if (!IsLoading)
            base.Printers = value;
    }
}
