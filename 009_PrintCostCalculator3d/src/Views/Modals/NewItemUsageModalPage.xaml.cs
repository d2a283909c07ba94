/*
 * Hosts a modal page that hands its lifecycle events (load, appear, disappear) to the view model
 * it is given, which also serves as its binding context.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class NewItemUsageModalPage : ContentPage
{
    #region Constructor
    public NewItemUsageModalPage(NewItemUsageModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // The view model handles the page's Loaded event directly.
        Loaded += viewModel.Pages_Loaded;
    }
    ~NewItemUsageModalPage()
    {
        // Detaches the Loaded handler, assuming BindingContext is still the view model passed to
        // the constructor.
        Loaded -= ((NewItemUsageModalPageViewModel)BindingContext).Pages_Loaded;
    }
    #endregion

    #region Overrides
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model's hook is discarded, so the page still appears.
        try
        {
            ((NewItemUsageModalPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception) { }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((NewItemUsageModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception) { }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back press unhandled, so the default back navigation goes
        // ahead.
        return false;
    }
    #endregion
}
