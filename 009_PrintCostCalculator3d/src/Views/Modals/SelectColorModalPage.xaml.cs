/*
 * Code-behind that makes the constructor-supplied view model the page's binding context,
 * subscribes its load handler, and forwards appearing and disappearing to it.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class SelectColorModalPage : ContentPage
{
    public SelectColorModalPage(SelectColorModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        Loaded += viewModel.Pages_Loaded;
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back button unhandled here, so default back navigation
        // proceeds.
        return false;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception, including a failed cast if BindingContext has changed, is swallowed.
        try { ((SelectColorModalPageViewModel)BindingContext).OnAppearing(); }
        catch (Exception) { }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try { ((SelectColorModalPageViewModel)BindingContext).OnDisappearing(); }
        catch (Exception) { }
    }

    ~SelectColorModalPage()
    {
        // Detaches the handler subscribed in the constructor; failures are ignored.
        try { Loaded -= ((SelectColorModalPageViewModel)BindingContext).Pages_Loaded; }
        catch (Exception) { }
    }
}
