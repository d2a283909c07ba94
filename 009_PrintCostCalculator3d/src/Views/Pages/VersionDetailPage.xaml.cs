/*
 * Shows a page bound to the injected view model and passes each appearance of the page on to that
 * view model's OnAppearing.
 */
using PrintCostCalculator3d.ViewModels.Pages;

namespace PrintCostCalculator3d.Views.Pages;

public partial class VersionDetailPage : ContentPage
{
    public VersionDetailPage(VersionDetailPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Exceptions from the view model are caught and dropped; a binding context of another type
        // skips the call.
        try
        {
            (BindingContext as VersionDetailPageViewModel)?.OnAppearing();
        }
        catch (Exception)
        {
        }
    }
}
