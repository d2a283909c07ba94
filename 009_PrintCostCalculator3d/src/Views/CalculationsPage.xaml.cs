/*
 * Code-behind that creates its own CalculationsViewModel, loads the calculations on construction
 * and reloads them when add or delete events fire. A one-second dispatcher timer polls the view
 * model's CalculationToUpdate. When it is set, the timer updates each variable view model tied to
 * that calculation, recomputes the total and clears the field, so several changes between ticks
 * lead to a single refresh. Selecting a calculation navigates to the detail page with that
 * calculation.
 */
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;
using PrintCostCalculator3d.Interfaces;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

public partial class CalculationsPage : ContentPage
{
    #region Properties
    CalculationsViewModel _viewModel;

    readonly IDispatcher Dispatcher;
    /// <summary>
    /// The timer is created from the application dispatcher, so its ticks run on the UI thread and
    /// can touch bound view models.
    /// </summary>
    readonly IDispatcherTimer dispatcherTimer;
    #endregion

    #region Constructor
    public CalculationsPage()
    {
        InitializeComponent();
        _viewModel = new CalculationsViewModel();
        BindingContext = _viewModel;
        _viewModel.LoadCalculations();

        #region Update Timer
        Dispatcher = Application.Current?.Dispatcher;
        dispatcherTimer = Dispatcher.CreateTimer();
        dispatcherTimer.Tick += dispatcherTimer_Tick;
        // TimeSpan.TicksPerSecond is 10,000,000 ticks, which gives a one-second interval.
        dispatcherTimer.Interval = new TimeSpan(TimeSpan.TicksPerSecond);//1000ms
        dispatcherTimer.Start();//start the timer
        #endregion
    }
    #endregion

    #region Methods
    void OnCalculationAdded(object sender, EventArgs e)
    {
        _viewModel?.LoadCalculations();
    }

    void OnCalculationDeleted(object sender, EventArgs e)
    {
        _viewModel?.LoadCalculations();
    }

    void OnCalculationSelected(object sender, EventArgs e)
    {
        // The selected calculation is passed as the Calculation query parameter for the detail
        // page.
        var calculation = e is SelectionChangedEventArgs args
            ? args.CurrentSelection?.FirstOrDefault()
            : (sender as BindableObject)?.BindingContext;
        // An empty selection, for example after the selection is cleared, leads to no navigation.
        if (calculation is null)
            return;
        Shell.Current.GoToAsync(nameof(Views.CalculationDetailPage), true, new Dictionary<string, object>
        {
            {nameof(CalculationDetailViewModel.Calculation), calculation}
        });
    }

    /// <summary>
    /// Executed on timer sequence. It will check for changed items and update the UI. 
    /// It reduces the requests
    /// </summary>
    private void dispatcherTimer_Tick(object sender, EventArgs e)
    {
        var calculationToUpdate = _viewModel.CalculationToUpdate;
        if(calculationToUpdate is not null)
        {
            // Update the items in the list
            foreach (var variableViewModel in _viewModel?.Variables?.ToList().Where(vm => vm.Calculation == calculationToUpdate))
            {
                variableViewModel.Update();
            }
            _viewModel?.UpdateTotalSum();
            // Reset the item
            _viewModel.CalculationToUpdate = null;
        }
    }
    #endregion

    #region Toolbar
    async void OnExportToExcel(object? sender, EventArgs e)
    {
        _ = await _viewModel.ExportToExcelAsync();
    }

    void OnExportToPdf(object? sender, EventArgs e)
    {
        _viewModel.ExportToPdf();
    }
    #endregion
}
