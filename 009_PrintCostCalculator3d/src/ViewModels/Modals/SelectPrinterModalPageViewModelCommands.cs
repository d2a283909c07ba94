/*
 * Lets the user pick one printer from a filtered, sorted list and hand it back to the page that
 * opened this modal. Any change to Filter, including the one made by ClearFilter, reaches
 * FilterListView through OnFilterChanged, which runs Refresh on a background thread to reload
 * printers from the database. Refresh and the sort and filter commands toggle the busy state, and
 * changes to UI-bound properties are routed through DispatchManager. The generated commands
 * re-check their CanExecute when IsRefreshing, SelectedPrinter or SelectedList changes.
 */
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using Syncfusion.Maui.DataSource;
using System.Collections;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;

namespace PrintCostCalculator3d.ViewModels.Modals;

/// <summary>
/// Defines the <see cref="SelectPrinterModalPageViewModel" />.
/// </summary>
public partial class SelectPrinterModalPageViewModel : AppViewModel, IQueryAttributable
{
    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether IsRefreshing.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    private bool isRefreshing = false;

    /// <summary>
    /// Gets or sets the Filter.
    /// </summary>
    [ObservableProperty]
    private FilterPrinter3d? filter = new()
    {
        Identifier = FilterIdentifier.Printer,
    };

    /// <summary>
    /// Gets or sets the SelectedPrinter.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
    private Printer3d? selectedPrinter;

    /// <summary>
    /// Gets or sets the SelectedList.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
    private IList? selectedList = new ArrayList();
    /// <summary>
    /// Gets or sets the FilterIdentifier.
    /// </summary>
    [ObservableProperty]
    private FilterIdentifier filterIdentifier = FilterIdentifier.Printer;

    /// <summary>
    /// Gets or sets the DefaultSortDescriptor.
    /// </summary>
    [ObservableProperty]
    private SortDescriptor? defaultSortDescriptor = new()
    {
        Direction = Syncfusion.Maui.DataSource.ListSortDirection.Descending,
        PropertyName = "Name",
    };
    #endregion Properties

    #region Methods

    /// <summary>
    /// The UseSelectedItemCommand_CanExcecute.
    /// </summary>
    /// <returns>The <see cref="bool"/>.</returns>
    private bool UseSelectedItemCommand_CanExcecute()
    {
        // Keeps the use command disabled until a printer is chosen; changes to SelectedPrinter or
        // SelectedList re-evaluate this.
        return SelectedPrinter is not null;
    }

    /// <summary>
    /// The UseSelectedItem.
    /// </summary>
    /// <returns>The <see cref="Task{bool}"/>.</returns>
    [RelayCommand(CanExecute = nameof(UseSelectedItemCommand_CanExcecute))]
    private Task<bool> UseSelectedItem()
    {
        // Navigates back with the chosen printer under the "printer" key, or with no parameters
        // when nothing is selected.
        return ShellNavigator.Instance.GoBackAsync(SelectedPrinter is not null ?
            new Dictionary<string, object>
            {
                { "printer", SelectedPrinter }
            }
            : null);
    }

    /// <summary>
    /// The RefreshCommand_CanExcecute.
    /// </summary>
    /// <returns>The <see cref="bool"/>.</returns>
    private bool RefreshCommand_CanExcecute()
    {
        // Blocks a second refresh while IsRefreshing is true; Refresh sets it back to false when
        // it finishes.
        return !IsRefreshing;
    }

    /// <summary>
    /// The Refresh.
    /// </summary>
    /// <returns>The <see cref="Task"/>.</returns>
    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    private async Task Refresh()
    {
        try
        {
            // Awaited so the busy state is set through the dispatcher before the database load
            // begins.
            await SetBusyAsync(true, Dispatcher);
            await LoadPrintersFromDatabase();
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, dispatcher: null);
        }
        // Runs after both a successful and a failed load, so the busy indicator and refresh flag
        // are cleared on the UI thread either way.
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        });
    }

    /// <summary>
    /// The ClearFilter.
    /// </summary>
    [RelayCommand]
    private void ClearFilter()
    {
        try
        {
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(true);
                // Replacing Filter raises OnFilterChanged, which reloads the list through
                // FilterListView.
                Filter = new()
                {
                    Identifier = FilterIdentifier.Printer,
                    IsActive = false
                };
            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, dispatcher: null);
        }
        SetBusy(false);
    }

    /// <summary>
    /// The ExecuteSort.
    /// </summary>
    [RelayCommand]
    private void ExecuteSort()
    {
        bool IsAcending;
        try
        {
            SetBusy(true);
            // With no descriptor the current order counts as descending, so the new descriptor
            // becomes Ascending.
            IsAcending = false;
            if (DefaultSortDescriptor is not null)
            {
                IsAcending = DefaultSortDescriptor.Direction == Syncfusion.Maui.DataSource.ListSortDirection.Ascending;
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                // Flips the direction on each run: the initial Descending gives Ascending on the
                // first run, then Descending on the next.
                DefaultSortDescriptor = new()
                {
                    PropertyName = "Name",
                    Direction = IsAcending ?  Syncfusion.Maui.DataSource.ListSortDirection.Descending : Syncfusion.Maui.DataSource.ListSortDirection.Ascending
                };
            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, dispatcher: null);
        }
        SetBusy(false, Dispatcher);
    }

    /// <summary>
    /// The FilterListView.
    /// </summary>
    private void FilterListView()
    {
        if (Filter is null)
        {
            // Assigning Filter here re-enters this method through OnFilterChanged before the
            // refresh below is started.
            Filter = new()
            {
                Identifier = FilterIdentifier.Printer,
                IsActive = false
            };
        }
        // Not awaited, so the caller, such as the Filter change handler, returns without waiting
        // for the database reload.
        _ = Task.Run(Refresh);
    }

    #endregion Methods
}
