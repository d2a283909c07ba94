/*
 * Code-behind that creates its own MachineHourlyRatesViewModel as the binding context, loads the
 * rates on construction and reloads them after add or delete events. Selecting an entry opens the
 * detail page with that entry as a parameter.
 */
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

public partial class HourlyMachineRatesPage : ContentPage
{
    #region Properties
    MachineHourlyRatesViewModel _viewModel;
    #endregion
    #region Constructor
    public HourlyMachineRatesPage()
    {
        InitializeComponent();
        _viewModel = new MachineHourlyRatesViewModel();
        BindingContext = _viewModel;
        _viewModel.LoadMachineHourlyRates();
    }
    #endregion

    #region Methods

    void OnMachineHourlyRatesAdded(object sender, EventArgs e)
    {
        _viewModel?.LoadMachineHourlyRates();
    }

    void OnMachineHourlyRatesDeleted(object sender, EventArgs e)
    {
        _viewModel?.LoadMachineHourlyRates();
    }

    void OnMachineHourlyRatesSelected(object sender, EventArgs e)
    {
        // The selected item is handed over as the MachineHourlyRates query parameter of the
        // detail page.
        object selected = e switch
        {
            SelectionChangedEventArgs s => s.CurrentSelection?.Count > 0 ? s.CurrentSelection[0] : null,
            ItemTappedEventArgs t => t.Item,
            _ => (sender as BindableObject)?.BindingContext,
        };
        Shell.Current.GoToAsync(nameof(Views.HourlyMachineRatesDetailPage), true, new Dictionary<string, object>
        {
            {nameof(MachineHourlyRatesDetailViewModel.MachineHourlyRates), selected}
        });
    }
    #endregion
}
