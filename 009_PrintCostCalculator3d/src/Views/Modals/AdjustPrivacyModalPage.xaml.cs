/*
 * Hosts a modal page whose injected view model becomes its binding context and is notified
 * whenever the page appears or disappears, after the base handlers run.
 */
using TelmeNia.Shared.FontIcons;
using TelmeNia.Shared.Syncfusion.FontIcons;
using PrintCostCalculator3d.ViewModels.Modals;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.TabView;

namespace PrintCostCalculator3d.Views.Modals;

public partial class AdjustPrivacyModalPage : ContentPage
{
    public AdjustPrivacyModalPage(AdjustPrivacyModalPageViewModel viewModel)
    {
        InitializeComponent();
        // Set after InitializeComponent so the XAML bindings resolve against the injected view
        // model.
        BindingContext = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // The ?. skips the view model's hook when BindingContext is null.
        try
        {
            ((AdjustPrivacyModalPageViewModel)BindingContext)?.OnAppearing();
        }
        catch (Exception exc)
        {

        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((AdjustPrivacyModalPageViewModel)BindingContext)?.OnDisappearing();
        }
        catch (Exception exc)
        {

        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Do not close the modal when using the back button
        return false;
    }
}
