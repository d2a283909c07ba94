/*
 * View model for a page that lists 3D print files and lets the user refresh, filter, sort and
 * delete them. Refresh awaits LoadFilesFromDatabase between busy flags, and it runs when the
 * constructor-wired OnDataChanged hook fires, when a non-null Filter is assigned, or when the page
 * loads while the shared AppData.DataChanged flag is set. Navigation query values can preset
 * Filter and SelectedFile. Deletion flags the chosen entries as deleted, saves them, and rebuilds
 * Files without them.
 */
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Resources.Localization;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

namespace PrintCostCalculator3d.ViewModels;
// Inside the namespace: at file level the alias would clash with sqlite-net's global SQLite namespace.
using SQLite = TelmeNia.Print3d.SQLite;

public partial class FilesPageViewModel : AppViewModel, IQueryAttributable
{
    #region ViewModels
    #endregion
    #region Ctor
    /// <summary>
    /// Assigning Refresh to OnDataChanged lets a data-change notification rerun the same load path
    /// as the refresh command.
    /// </summary>
    public FilesPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
        OnDataChanged = Refresh;
    }

    /// <summary>
    /// Re-raises PropertyChanged for Printers so bindings re-read it after the collection this
    /// handler is attached to changes.
    /// </summary>
    private void Printers_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged(nameof(Printers));
    }
    #endregion

    #region Methods

    /// <summary>
    /// Reads the "filter-files" and "file" keys, and values of any other type are ignored. The
    /// generated Filter setter calls OnFilterChanged when the value differs, which starts a
    /// background refresh.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("filter-files", out object? filterObj))
        {
            if (filterObj is FilterFile3d filter)
            {
                Filter = filter;
                OnPropertyChanged(nameof(Filter));
            }
        }

        if (query.TryGetValue("file", out object? fileObj))
        {
            if (fileObj is SQLite.File3d file)
            {
                SelectedFile = file;
                OnPropertyChanged(nameof(SelectedFile));
            }
        }
    }

    #region Commands

    /// <summary>
    /// Refresh can run only while IsRefreshing is false, and the attribute on IsRefreshing makes
    /// the command re-check this.
    /// </summary>
    private bool RefreshCommand_CanExcecute() => !IsRefreshing;
    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    private async Task Refresh()
    {
        try
        {
            // Errors are logged without an alert. Busy and IsRefreshing are reset on the UI
            // dispatcher after the try/catch, so a failed load still ends the refresh state.
            await SetBusyAsync(true, Dispatcher);
            await LoadFilesFromDatabase();
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false, null);
        }
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        }, false);

    }

    [RelayCommand]
    private async Task DeleteSelection()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            // With a null or empty selection, only the busy flag is toggled.
            if (SelectedFileList != null && SelectedFileList.Count > 0)
            {
                if (await ShellNavigator.Instance.DisplayAlertAsync(
Strings.DialogDeleteItemsHeadline,
                    string.Format(Strings.DialogDeleteItemsFormatedContent,
                    SelectedFileList.Count.ToString()),
                    Strings.Delete,
                    Strings.Close))
                {
                    // Each removed entry is flagged deleted and saved, as DeleteItem does, so a
                    // reload no longer lists it; the in-memory list is rebuilt without it.
                    List<SQLite.File3d> files = [.. Files];
                    // The selection is copied first, so the loop walks a fixed snapshot while each
                    // save is awaited.
                    System.Collections.IList items = new System.Collections.ArrayList(SelectedFileList);
                    for (int i = 0; i < items.Count; i++)
                    {
                        // Selected items that are not File3d are skipped.
                        if (items[i] is SQLite.File3d file)
                        {
                            files.Remove(file);
                            file.IsDeleted = true;
                            await SQLite.DatabaseHandler.Instance.SetFileAsync(file);
                        }
                    }
                    // Files is replaced by a new collection instead of being edited in place. For
                    // example, 5 files with 2 selected leave a 3-item list.
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        SelectedFileList.Clear();
                        OnPropertyChanged(nameof(SelectedFileList));
                        ObservableCollection<SQLite.File3d> list = [];
                        foreach (SQLite.File3d f in files)
                        {
                            list.Add(f);
                        }
                        Files = list;
                    }, false);
                }
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false, null);
        }
        // Busy is cleared whether the user confirmed, cancelled or an exception was logged.
        await SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    private async Task ShowActionSheet(object? parameter)
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            // Only a Printer3d parameter opens the sheet, and any other argument does nothing.
            if (parameter is SQLite.Printer3d printer)
            {
                string? result = await ShellNavigator.Instance.DisplayActionSheetAsync(Strings.Actions,
                        Strings.Cancel, null,
                        Strings.ShowPrinterStates);
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false, null);
        }
        await SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    private void ClearFilter()
    {
        try
        {
            // The replacement filter is inactive and keeps the Files identifier. Because assigning
            // it passes through OnFilterChanged, clearing the filter also triggers a refresh.
            _ = DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(true);
                Filter = new FilterFile3d
                {
                    Identifier = FilterIdentifier.Files,
                    IsActive = false,
                };
            }, false);
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false, null);
        }
        SetBusy(false, Dispatcher);
    }

    [RelayCommand]
    private void ExecuteSort()
    {
        try
        {
            SetBusy(true, Dispatcher);

            // Toggles the sort on Name. If the current sort is ascending, it becomes descending,
            // and a descending or null descriptor becomes ascending. Starting from the descending
            // default, the first call sorts A to Z.
            bool IsAcending = false;
            if (DefaultSortDescriptor is not null)
                IsAcending = DefaultSortDescriptor.Direction == Syncfusion.Maui.DataSource.ListSortDirection.Ascending;
            _ = DispatchManager.Instance.Dispatch(() =>
            {
                DefaultSortDescriptor = new Syncfusion.Maui.DataSource.SortDescriptor
                {

                    PropertyName = nameof(SQLite.File3d.Name),
                    Direction = IsAcending ? Syncfusion.Maui.DataSource.ListSortDirection.Descending : Syncfusion.Maui.DataSource.ListSortDirection.Ascending
                };
            }, false);
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false, null);
        }
        SetBusy(false,
Dispatcher);
    }

    #endregion

    #region Functions
    /// <summary>
    /// Refresh is started on the thread pool and not awaited, so the caller returns before the
    /// reload finishes.
    /// </summary>
    private void FilterListView()
    {
        if (Filter is not null)
        {
            _ = Task.Run(Refresh);
        }         
    }
    #endregion
    #endregion

    #region Events
    /// <summary>
    /// Fire-and-forget, so exceptions are handled inside OnLoadedAsync.
    /// </summary>
    public void Pages_Loaded(object? sender, EventArgs e)
    {
        _ = Task.Run(OnLoadedAsync);
    }
    private async Task OnLoadedAsync()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            // The reload happens only when the shared DataChanged flag is set. The flag is cleared
            // and LastRefresh stamped only after Refresh completes, and base.OnLoadedAsync runs in
            // either case.
            if (Singleton.AppData.DataChanged)
            {
                await Task.Run(Refresh);
                Singleton.AppData.DataChanged = false;
                Singleton.AppData.LastRefresh = DateTime.Now;
            }
            await base.OnLoadedAsync();
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false, null);
        }
        await SetBusyAsync(false, Dispatcher);
    }

    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true, Dispatcher);
            // On the start-up appearance, settings and loading are skipped. The dispatched block
            // then clears both start-up flags, so later appearances call LoadSettings and
            // OnLoadedAsync.
            if (!IsStartUp)
            {
                LoadSettings();
                _ = Task.Run(OnLoadedAsync);
            }
        }
        catch (Exception exc)
        {
            // Unlike the other handlers, errors here are shown to the user.
            EventManager.Instance.LogError(exc, showAlert: true, dispatcher: null);
        }
        _ = DispatchManager.Instance.Dispatch(() =>
        {
            IsStartingUp = false;
            IsStartUp = false;
            SetBusy(false);
        }, false);
    }

    /// <summary>
    /// Toolkit partial hook that links any filter change to a refresh.
    /// </summary>
    partial void OnFilterChanged(FilterFile3d value) => FilterListView();
    #endregion

    #region Properties

    /// <summary>
    /// The initial filter uses the Files identifier and leaves IsActive at its default.
    /// </summary>
    [ObservableProperty]
    public partial FilterFile3d Filter { get; set; } = new FilterFile3d { Identifier = FilterIdentifier.Files };
    [ObservableProperty]
    public partial FilterIdentifier FilterIdentifier { get; set; } = FilterIdentifier.Printer;
    /// <summary>
    /// The default sorts Name descending, which is why the first ExecuteSort switches to ascending.
    /// </summary>
    [ObservableProperty]
    public partial Syncfusion.Maui.DataSource.SortDescriptor DefaultSortDescriptor { get; set; } = new Syncfusion.Maui.DataSource.SortDescriptor
    {
        Direction = Syncfusion.Maui.DataSource.ListSortDirection.Descending,
        PropertyName = nameof(SQLite.File3d.Name)
    };

    /// <summary>
    /// Changing IsRefreshing re-queries RefreshCommand's CanExecute, which disables the command
    /// during a pull-to-refresh.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    public partial bool IsRefreshing { get; set; }
    #endregion
}
