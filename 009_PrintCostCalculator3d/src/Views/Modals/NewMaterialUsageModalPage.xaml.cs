/*
 * Hosts the material usage modal, making the injected view model its binding context and passing
 * the page's load, appear and disappear events to it.
 */
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels.Modals;
using Syncfusion.Maui.DataSource.Extensions;

namespace PrintCostCalculator3d.Views.Modals;

/// <summary>
/// A modal page for creating or editing a material usage.
/// </summary>
public partial class NewMaterialUsageModalPage : ContentPage
{
    public NewMaterialUsageModalPage(NewMaterialUsageModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // The finalizer unhooks this handler by casting BindingContext, so BindingContext must
        // still hold this view model type then.
        Loaded += viewModel.Pages_Loaded;
    }
    ~NewMaterialUsageModalPage()
    {
        Loaded -= ((NewMaterialUsageModalPageViewModel)BindingContext).Pages_Loaded;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model's OnAppearing is swallowed, so the page still appears.
        try
        {
            ((NewMaterialUsageModalPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception)
        { }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((NewMaterialUsageModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        { }
    }
    protected override bool OnBackButtonPressed()
    {
        // Returning false marks the press as not handled, so the platform's default back behavior
        // still runs.
        return false;
    }
}
