using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Interfaces;
using Microsoft.Maui.Graphics.Text;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
#if WINDOWS
using Microsoft.UI.Xaml;
#endif

namespace PrintCostCalculator3d.ViewModels.Modals;


public partial class SelectWorkstepModalPageViewModel : AppViewModel, IQueryAttributable
{
    #region Properties
    #region Wpf
    #endregion

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    bool isRefreshing = false;

    [ObservableProperty]
    Models.Filtering.Custom.FilterWorkstep filter = new()
    {
        Identifier = FilterIdentifier.Workstep,
    };

    partial void OnFilterChanged(Models.Filtering.Custom.FilterWorkstep value)
    {
        FilterListView();
    }
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
    Workstep? selectedWorkstep;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
    IList? selectedList = new System.Collections.ArrayList();

    [ObservableProperty]
    FilterIdentifier filterIdentifier = FilterIdentifier.Workstep;

    [ObservableProperty]
    Syncfusion.Maui.DataSource.SortDescriptor? defaultSortDescriptor = new()
    {
        PropertyName = nameof(Workstep.Name),
        Direction = Syncfusion.Maui.DataSource.ListSortDirection.Descending,
    };
    #endregion

    #region Constructors

    public SelectWorkstepModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
    }
    #endregion

    #region Commands
    bool UseSelectedItemCommand_CanExcecute()
    {
        bool enabled = SelectedWorkstep != null || (SelectedList?.Count > 1);
        return enabled;
    }

    [RelayCommand(CanExecute = nameof(UseSelectedItemCommand_CanExcecute))]
    Task UseSelectedItem()
    {
        if (SelectedWorkstep is null || SelectedList != null && SelectedList.Count > 1)
        {
            return NavigationManager.ShellNavigator.Instance.GoBackAsync(
                new Dictionary<string, object>
                {
                    { "worksteps", SelectedList.Cast<Workstep>().ToList() ?? new() },
                });
        }
        return NavigationManager.ShellNavigator.Instance.GoBackAsync(
                new Dictionary<string, object>
                {
                    { "workstep", SelectedWorkstep },
                });
    }

    bool RefreshCommand_CanExcecute()
    {
        bool enabled = !IsRefreshing;
        return enabled;
    }

    [RelayCommand(CanExecute = (nameof(RefreshCommand_CanExcecute)))]
    async Task Refresh()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            await LoadWorkstepsFromDatabase();

        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        }, false);
    }

    [RelayCommand]
    void ClearFilter()
    {
        try
        {
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(true);
                Filter = new()
                {
                    Identifier = FilterIdentifier.Workstep,
                    IsActive = false,

                };
            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        SetBusy(false, Dispatcher);
    }

    [RelayCommand]
    void ExecuteSort()
    {
        try
        {
            SetBusy(true, Dispatcher);
            bool IsAcending = false;
            if (DefaultSortDescriptor is not null)
            {
                IsAcending = DefaultSortDescriptor.Direction == Syncfusion.Maui.DataSource.ListSortDirection.Ascending;
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                DefaultSortDescriptor = new()
                {
                    PropertyName = nameof(Workstep.Name),
                    Direction = IsAcending ? Syncfusion.Maui.DataSource.ListSortDirection.Descending : Syncfusion.Maui.DataSource.ListSortDirection.Ascending,
                };
            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        SetBusy(false, Dispatcher);
    }
    #endregion

    #region Methods
    void FilterListView()
    {
        Filter ??= new()
        {
            Identifier = FilterIdentifier.Workstep,
            IsActive = false,

        };
        _ = Task.Run(Refresh);
    }
    #endregion

    #region Private method
    #region Private void

    #endregion
    #region Private async Task

    #endregion
    #region Public void
    /// <summary>
    /// Event will be invoked by UI
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void Pages_Loaded(object sender, EventArgs e)
    {
        _ = Task.Run(OnLoadedAsync);
    }

    async Task OnLoadedAsync()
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
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, true);
        }
    }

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
        }, false);
    }
    #endregion
    #endregion
}
