/*
 * Shows a page that passes its Loaded, appearing and disappearing events to the workstep view
 * model set as its binding context.
 */
namespace PrintCostCalculator3d.Views.Modals;

using PrintCostCalculator3d.ViewModels.Modals;

using System;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NewWorkstepModalPage : ContentPage
{
    #region Constructors
    public NewWorkstepModalPage(NewWorkstepModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // The handler is taken from the binding context just assigned, so it belongs to the
        // constructor's view model.
        Loaded += (BindingContext as NewWorkstepModalPageViewModel).Pages_Loaded;
    }

    ~NewWorkstepModalPage()
    {
        Loaded -= (BindingContext as NewWorkstepModalPageViewModel).Pages_Loaded;
	}
    #endregion
    #region Methods
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model's handler is caught and dropped.
        try
        {
            (BindingContext as NewWorkstepModalPageViewModel).OnAppearing();
        }
        catch (Exception) { }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            (BindingContext as NewWorkstepModalPageViewModel).OnDisappearing();
        }
        catch (Exception) { }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back button's default handling in place.
        return false;
    }
    #endregion
}
