using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using TelmeNia.Shared.Core.Dispatch;

namespace PrintCostCalculator3d.ViewModels.Modals;

/// <summary>
/// Defines the <see cref="SelectPrinterModalPageViewModel" />.
/// </summary>
public partial class SelectPrinterModalPageViewModel : AppViewModel, IQueryAttributable
{
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="SelectPrinterModalPageViewModel"/> class.
    /// </summary>
    /// <param name="dispatcher">The dispatcher<see cref="IDispatcher"/>.</param>
    /// <param name="provider">The provider<see cref="IServiceProvider"/>.</param>
    public SelectPrinterModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
    }
    #endregion

    #region Methods

    /// <summary>
    /// The ApplyQueryAttributes.
    /// </summary>
    /// <param name="query">The query<see cref="IDictionary{string, object}"/>.</param>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Only a FilterPrinter3d passed under "filter-printers" replaces the filter; a missing key
        // or another type keeps the current one.
        if (query.TryGetValue("filter-printers", out object data) && data is FilterPrinter3d linkIn)
        {
            Filter = linkIn;
            // Raises the notification again after the assignment so bindings see the incoming
            // filter even when it is the same instance.
            OnPropertyChanged(nameof(Filter));
        }
    }

    /// <summary>
    /// The Pages_Loaded.
    /// </summary>
    /// <param name="sender">The sender<see cref="object"/>.</param>
    /// <param name="e">The e<see cref="EventArgs"/>.</param>
    public void Pages_Loaded(object sender, EventArgs e)
    {
        // Runs off the UI thread so the load event returns at once; the task is discarded, so its
        // errors reach only the catch inside OnLoadedAsync.
        _ = Task.Run(OnLoadedAsync);
    }

    /// <summary>
    /// The OnLoadedAsync.
    /// </summary>
    /// <returns>The <see cref="Task"/>.</returns>
    private async Task OnLoadedAsync()
    {
        try
        {
            // Reloads only when shared data was flagged as changed; the flag is cleared after the
            // refresh so the next page load skips the reload.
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
            // This runs on a pool thread, so no dispatcher is passed to the logger.
            EventManager.Instance.LogError(exc, true, dispatcher: null);
        }
    }

    /// <summary>
    /// The OnAppearing.
    /// </summary>
    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true);
            // On the first appearance only the busy state is set and cleared; later appearances
            // reload settings and data.
            if (!IsStartUp)
            {
                LoadSettings();
                _ = Task.Run(OnLoadedAsync);
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, dispatcher: null);
        }
        // Runs even after an exception, so the busy state is always cleared and the startup flag
        // is dropped on the UI thread.
        DispatchManager.Instance.Dispatch(() =>
        {
            IsStartUp = false;
            SetBusy(false);
        });
    }

    /// <summary>
    /// The OnFilterChanged.
    /// </summary>
    /// <param name="value">The value<see cref="FilterPrinter3d"/>.</param>
    partial void OnFilterChanged(FilterPrinter3d? value)
    {
        // Any filter change, including a reset to null, triggers a full reload from the database.
        FilterListView();
    }
    #endregion
}
