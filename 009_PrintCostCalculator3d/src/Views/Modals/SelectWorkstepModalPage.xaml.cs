/*
 * Hosts the workstep selection modal, using the view model it receives as its binding context and
 * forwarding the page's load, appear and disappear events to it.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class SelectWorkstepModalPage : ContentPage
{
    public SelectWorkstepModalPage(SelectWorkstepModalPageViewModel viewModel)
    {
        InitializeComponent();
        
        BindingContext = viewModel;

        // The view model's handler runs when the page is loaded; the finalizer detaches it through
        // the binding context.
        Loaded += (viewModel as SelectWorkstepModalPageViewModel).Pages_Loaded;
    }
    ~SelectWorkstepModalPage()
    {
        Loaded -= (BindingContext as SelectWorkstepModalPageViewModel).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model is discarded, so the page still appears.
        try
        {
            (BindingContext as SelectWorkstepModalPageViewModel).OnAppearing();
        }
        catch (Exception)
        {
        }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // As in OnAppearing, exceptions are discarded so the page still disappears.
        try
        {
            (BindingContext as SelectWorkstepModalPageViewModel).OnDisappearing();
        }
        catch(Exception)
        {

        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back button to the platform's default handling, so it can
        // close the modal.
        return false;
    }
}
