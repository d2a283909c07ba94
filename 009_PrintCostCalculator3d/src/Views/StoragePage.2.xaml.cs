/*
 * Wires the storage page to its view model: each constructor builds the XAML, then, if the binding
 * context is a StoragePageViewModel, subscribes to its Close event so closing goes back one Shell
 * level. The second constructor also hands a storage UUID to the view model, and the attribute
 * maps the StorageUuid query parameter.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.Maui.Layouts;
using PrintCostCalculator3d.Attributes;
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.Views.Base;
using PrintCostCalculator3d.Views.Base.Currency;
using PrintCostCalculator3d.Views.Base.Pecentage;
using PrintCostCalculator3d.Views.Subpages;
using Syncfusion.Maui.Barcode;
using Syncfusion.Maui.Popup;

namespace PrintCostCalculator3d.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
[QueryProperty(name: "StorageUuid", queryId: "StorageUuid")]
public partial class StoragePage : ContentPage
{
    #region Constructor
    public StoragePage()
    {
        InitializeComponent();
        // Checked after InitializeComponent so a context set in XAML is seen; any other context
        // gets no Close handler.
        if (BindingContext is StoragePageViewModel vm)
            vm.Close += Vm_Close;
    }

    public StoragePage(string storageuuid)
    {
        InitializeComponent();
        if (BindingContext is StoragePageViewModel vm)
        {
            vm.SelectedStorageUUID = storageuuid;
            vm.Close += Vm_Close;
        }
    }
    #endregion

    #region Methods

    private async void Vm_Close(object? sender, EventArgs e)
    {
        // ".." pops one level off the Shell navigation stack.
        await Shell.Current.GoToAsync("..");
    }
    #endregion

}
