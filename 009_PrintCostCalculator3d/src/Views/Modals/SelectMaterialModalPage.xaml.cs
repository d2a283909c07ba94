/*
 * Hosts the material-selection modal, using the view model passed to the constructor as binding
 * context and forwarding the page's load, appear and disappear events to it.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;
public partial class SelectMaterialModalPage : ContentPage
{
    public SelectMaterialModalPage(
        SelectMaterialModalPageViewModel viewModel
        )
    {
        InitializeComponent();
        BindingContext = viewModel;
        // The cast works because BindingContext was just set to this view model; the finalizer
        // detaches the same handler.
        Loaded += ((SelectMaterialModalPageViewModel)BindingContext).Pages_Loaded;
    }
    ~SelectMaterialModalPage()
    {
        Loaded -= ((SelectMaterialModalPageViewModel)BindingContext).Pages_Loaded;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            ((SelectMaterialModalPageViewModel)BindingContext).OnAppearing();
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
            ((SelectMaterialModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Returning false leaves the back button unhandled here, so the platform's default back
    /// navigation still runs.
    /// </summary>
    protected override bool OnBackButtonPressed() => false;
}
