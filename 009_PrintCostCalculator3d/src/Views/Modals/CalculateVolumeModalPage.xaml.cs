/*
 * Shows the volume calculation modal with an injected view model as its binding context, wiring
 * the page's Loaded event to the view model and forwarding appear and disappear calls to it,
 * discarding any exception they throw.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class CalculateVolumeModalPage : ContentPage
{
    #region Constructors
    public CalculateVolumeModalPage(CalculateVolumeModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        Loaded += ((CalculateVolumeModalPageViewModel)BindingContext).Pages_Loaded;
    }
    /// <summary>
    /// Runs only when the garbage collector finalizes the page, not when the page leaves
    /// navigation.
    /// </summary>
    ~CalculateVolumeModalPage()
    {
        Loaded -= ((CalculateVolumeModalPageViewModel)BindingContext).Pages_Loaded;
    }
    #endregion

    #region Methods

    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            ((CalculateVolumeModalPageViewModel)BindingContext).OnAppearing();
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
            ((CalculateVolumeModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {

        }
    }

    protected override bool OnBackButtonPressed()
    {
        return false;
    }
    #endregion
}
