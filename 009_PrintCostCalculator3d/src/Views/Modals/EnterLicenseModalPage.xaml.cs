/*
 * Shows the license-entry modal with its view model as binding context and forwards the page's
 * loaded, appearing and disappearing events to that view model, discarding any exceptions those
 * calls throw.
 */
using TelmeNia.Shared.Syncfusion.FontIcons;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class EnterLicenseModalPage : ContentPage
{
    public EnterLicenseModalPage(EnterLicenseModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        Loaded += viewModel.Pages_Loaded;
    }
    ~EnterLicenseModalPage()
    {
        // The cast assumes BindingContext still holds the view model set in the constructor;
        // another object there would throw.
        Loaded -= ((EnterLicenseModalPageViewModel)BindingContext).Pages_Loaded;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            // Because this override is async void, the catch stops view-model exceptions from
            // escaping.
            await ((EnterLicenseModalPageViewModel)BindingContext).OnAppearing();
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
            ((EnterLicenseModalPageViewModel)BindingContext).OnDisappearing();        
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Returning false leaves the platform's default back handling in place.
    /// </summary>
    protected override bool OnBackButtonPressed() => false;
}
