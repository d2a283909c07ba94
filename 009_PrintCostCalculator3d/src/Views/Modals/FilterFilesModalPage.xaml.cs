/*
 * Modal page that binds to the supplied view model and forwards its load, appear and disappear
 * events to it.
 */
namespace PrintCostCalculator3d.Views.Modals;

public partial class FilterFilesModalPage : ContentPage
{
    public FilterFilesModalPage(ViewModels.Modals.FilterFilesModalPageViewModel viewModel)
	{
        InitializeComponent();
        BindingContext = viewModel;
        // The view model's handler runs when the page finishes loading.
        Loaded += viewModel.Pages_Loaded;
    }
    ~FilterFilesModalPage()
    {
        Loaded -= (BindingContext as ViewModels.Modals.FilterFilesModalPageViewModel).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model hook is swallowed, including a BindingContext of
        // another type.
        try
        {
            (this.BindingContext as ViewModels.Modals.FilterFilesModalPageViewModel).OnAppearing();

        }
        catch (Exception) { }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            (this.BindingContext as ViewModels.Modals.FilterFilesModalPageViewModel).OnDisappearing();
        }
        catch (Exception) { }
    }
    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back press unhandled here, so default back navigation runs.
        return false;
    }
}
