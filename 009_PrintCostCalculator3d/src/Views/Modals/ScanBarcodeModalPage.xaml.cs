/*
 * Shows a modal page backed by the view model passed to the constructor, which becomes the binding
 * context and receives the page's load, appearing and disappearing events; any exception it throws
 * on appearing or disappearing is discarded.
 */
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

using System.Runtime.CompilerServices;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ScanBarcodeModalPage : ContentPage
{
    #region Constructors
    public ScanBarcodeModalPage(ScanBarcodeModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // Reads back the view model just set as context, so its Pages_Loaded handler runs on the
        // Loaded event.
        Loaded += ((ScanBarcodeModalPageViewModel)BindingContext).Pages_Loaded;
    }

    ~ScanBarcodeModalPage()
    {
        // Unsubscribes only if the context is still this view model type.
        if (BindingContext is ScanBarcodeModalPageViewModel viewModel)
            Loaded -= viewModel.Pages_Loaded;
    }
    #endregion

    #region Overrides

    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            (this.BindingContext as ScanBarcodeModalPageViewModel)?.OnAppearing();
        }
        catch (Exception)
        {
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            (this.BindingContext as ScanBarcodeModalPageViewModel)?.OnDisappearing();
        }
        catch (Exception)
        {
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false keeps the platform's default back-button handling.
        return false;
    }
    #endregion
}
