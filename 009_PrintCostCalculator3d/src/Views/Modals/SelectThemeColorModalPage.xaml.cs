/*
 * Shows the theme color selection modal, binding it to its view model and passing page load,
 * appear and disappear events on to that view model.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class SelectThemeColorModalPage : ContentPage
{
    public SelectThemeColorModalPage(SelectThemeColorModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // The view model's handler runs once the page is loaded; the finalizer detaches the same
        // handler.
        Loaded += viewModel.Pages_Loaded;
    }

    ~SelectThemeColorModalPage()
    {
        Loaded -= ((SelectThemeColorModalPageViewModel)BindingContext).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Exceptions from the view model are swallowed, so showing the page goes on.
        try
        {
            (BindingContext as SelectThemeColorModalPageViewModel)?.OnAppearing();
        }
        catch (Exception) { }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            (BindingContext as SelectThemeColorModalPageViewModel)?.OnDisappearing();
        }
        catch (Exception) { }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false keeps the platform's default back navigation rather than cancelling it.
        return false; ;
    }
}
