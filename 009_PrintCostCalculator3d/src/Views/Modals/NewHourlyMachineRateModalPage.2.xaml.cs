/*
 * Creates a view model, blank or seeded with a given printer, makes it the binding context, then
 * loads the XAML layout; both constructors follow this order.
 */
using Microsoft.Maui.Graphics;

using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class NewHourlyMachineRateModalPage : ContentPage
{
    #region Properties
    /// <summary>
    /// Kept in a property so code-behind can reach the same instance the XAML binds to.
    /// </summary>
    public NewHourlyMachineModalPageViewModel ViewModel { get; }
    #endregion

    #region Constructor
    public NewHourlyMachineRateModalPage()
    {
        this.ViewModel = new NewHourlyMachineModalPageViewModel();
        // Set before InitializeComponent so bindings resolve against the view model as the layout
        // is built.
        this.BindingContext = ViewModel;
        InitializeComponent();
    }
    public NewHourlyMachineRateModalPage(TelmeNia.Print3d.SQLite.Printer3d printer3d)
    {
        this.ViewModel = new NewHourlyMachineModalPageViewModel(printer3d);
        this.BindingContext = ViewModel;
        InitializeComponent();
    }
    #endregion
}
