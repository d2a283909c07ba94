/*
 * Modal page that takes its view model as binding context and forwards appearing and disappearing
 * events to it, swallowing any exception those calls raise.
 */
namespace PrintCostCalculator3d.Views.Modals;

public partial class NewInThisVersionModalPage : ContentPage
{
    public NewInThisVersionModalPage(ViewModels.Modals.NewInThisVersionModalPageViewModel viewModel)
    {
        InitializeComponent();
        // The lifecycle overrides cast BindingContext back to this view model type, so replacing
        // it with another object makes the cast throw, and that exception is caught.
        BindingContext = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            ((ViewModels.Modals.NewInThisVersionModalPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception)
        {
            /* Suppress for now */
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((ViewModels.Modals.NewInThisVersionModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
            /* Suppress for now */
        }
    }

    /// <summary>
    /// Returning false leaves the back press unhandled, so default back navigation still proceeds.
    /// </summary>
    protected override bool OnBackButtonPressed() => false;
}
