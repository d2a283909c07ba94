/*
 * Modal page that takes its view model through the constructor, makes it the binding context and
 * hands the page's load, appearing and disappearing events to it.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class SelectMaterialFromPresetsModalPage : ContentPage
{
    public SelectMaterialFromPresetsModalPage(SelectMaterialFromPresetsModalPageViewModel viewModel)
    {
        InitializeComponent();

        // The finalizer and both lifecycle overrides cast BindingContext back to this view model
        // type.
        BindingContext = viewModel;
        // The finalizer removes this same handler.
        Loaded += viewModel.Pages_Loaded;
    }

    ~SelectMaterialFromPresetsModalPage()
    {
        Loaded -= ((SelectMaterialFromPresetsModalPageViewModel)BindingContext).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            ((SelectMaterialFromPresetsModalPageViewModel)BindingContext).OnAppearing();

        }
        catch (Exception) { }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        try
        {
            ((SelectMaterialFromPresetsModalPageViewModel)BindingContext).OnDisappearing();

        }
        catch (Exception) { }
    }
    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the hardware back press unhandled here, so the default back
        // navigation proceeds.
        return false;
    }
}
