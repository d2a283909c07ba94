/*
 * Modal page that takes its view model through the constructor, binds to it, and passes appearing
 * and disappearing events on to it, discarding any exception those calls throw.
 */
using Microsoft.Maui.ApplicationModel;

using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;
public partial class SettingsQuickModalPage : ContentPage
{
    #region Constructors
    public SettingsQuickModalPage(SettingsQuickModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
    #endregion

    #region Methods

    #region Overrides
    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            (BindingContext as SettingsQuickModalPageViewModel)?.OnAppearing();
        }
        catch(Exception)
        {
        }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            (BindingContext as SettingsQuickModalPageViewModel)?.OnDisappearing();
        }
        catch (Exception)
        {
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the default back-button handling in place.
        return false;
    }




    #endregion
    #endregion
}
