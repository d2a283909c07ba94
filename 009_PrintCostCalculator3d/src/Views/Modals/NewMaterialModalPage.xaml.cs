/*
 * Hosts the injected view model as binding context and forwards the page's load, appear and
 * disappear events to it.
 */
namespace PrintCostCalculator3d.Views.Modals;

public partial class NewMaterialModalPage : ContentPage
{

    public NewMaterialModalPage(ViewModels.Modals.NewMaterialModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // Paired with the removal in the finalizer, which casts BindingContext back to this view
        // model type.
        Loaded += viewModel.Pages_Loaded;
    }

    ~NewMaterialModalPage()
    {
        Loaded -= ((ViewModels.Modals.NewMaterialModalPageViewModel)BindingContext).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model's appearing logic is swallowed, so page appearance
        // proceeds.
        try
        {
            ((ViewModels.Modals.NewMaterialModalPageViewModel)BindingContext).OnAppearing();
        }
        catch
        {
        }

    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((ViewModels.Modals.NewMaterialModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch
        {
        }

    }

    protected override bool OnBackButtonPressed()
    {
        // False leaves the back press unhandled by this page.
        return false;
    }

}
