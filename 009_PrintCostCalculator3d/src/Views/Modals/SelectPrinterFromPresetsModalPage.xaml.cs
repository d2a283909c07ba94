/*
 * Modal page that takes its view model by constructor injection, binds to it, and forwards the
 * page's load, appear and disappear events to it, while the back button keeps its default
 * behavior.
 */
namespace PrintCostCalculator3d.Views.Modals;
public partial class SelectPrinterFromPresetsModalPage : ContentPage
{
    public SelectPrinterFromPresetsModalPage(ViewModels.Modals.SelectPrinterFromPresetsModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        Loaded += viewModel.Pages_Loaded;
    }

    ~SelectPrinterFromPresetsModalPage()
    {
        // This cast assumes BindingContext still holds the view model set in the constructor.
        Loaded -= ((ViewModels.Modals.SelectPrinterFromPresetsModalPageViewModel)BindingContext).Pages_Loaded;
    }

    protected override void OnAppearing()
    {

        base.OnAppearing();
        // Any exception from the view model is caught and dropped, so the page still appears.
        try
        {
            (this.BindingContext as ViewModels.Modals.SelectPrinterFromPresetsModalPageViewModel)?.OnAppearing();
        }
        catch (Exception)
        {

        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            (this.BindingContext as ViewModels.Modals.SelectPrinterFromPresetsModalPageViewModel)?.OnDisappearing();
        }
        catch (Exception)
        {

        }
    }

    protected override bool OnBackButtonPressed()
    {
        // False leaves the back press to the default handling, so the back button can close the
        // modal.
        return false;
    }
}
