/*
 * Modal page that binds to an injected view model and forwards its load, appear and disappear
 * events to it.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class ExportCalculationsModalPage : ContentPage
{
    public ExportCalculationsModalPage(ExportCalculationsModalPageViewModel viewModel)
	{
        InitializeComponent();
        BindingContext = viewModel;
        Loaded += viewModel.Pages_Loaded;
    }

    ~ExportCalculationsModalPage()
    {
        // The cast assumes BindingContext still holds the view model assigned in the constructor.
        Loaded -= ((ExportCalculationsModalPageViewModel)BindingContext).Pages_Loaded;
    }


    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model is swallowed, so it never escapes the lifecycle
        // callback.
        try
        {
            ((ExportCalculationsModalPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception) { }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((ExportCalculationsModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception) { }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back press unhandled, so default navigation still runs.
        return false;
    }
}
