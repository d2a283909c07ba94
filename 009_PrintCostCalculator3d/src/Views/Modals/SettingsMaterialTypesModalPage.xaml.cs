/*
 * Modal page that takes its view model through the constructor, sets it as the binding context,
 * and forwards the page's Loaded, appearing and disappearing events to that view model.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class SettingsMaterialTypesModalPage : ContentPage
{
    public SettingsMaterialTypesModalPage(SettingsMaterialTypesModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        // The Loaded handler lives on the view model; the finalizer detaches it again.
        Loaded += ((SettingsMaterialTypesModalPageViewModel)BindingContext).Pages_Loaded;
    }
    ~SettingsMaterialTypesModalPage()
    {
        Loaded -= ((SettingsMaterialTypesModalPageViewModel)BindingContext).Pages_Loaded;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model is caught and discarded, so appearing continues.
        try
        {
            ((SettingsMaterialTypesModalPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception) { }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((SettingsMaterialTypesModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception) { }
    }
    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves back-button handling to the platform's default.
        return false;
    }
}
