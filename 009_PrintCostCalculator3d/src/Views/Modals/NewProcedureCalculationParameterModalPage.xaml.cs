/*
 * Shows a modal page. Its injected view model becomes the binding context, receives the Loaded
 * event, and has the page's appearing and disappearing calls forwarded to it.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

/// <summary>
/// Interaction logic for NewProcedureCalculationParameterModalPage.xaml
/// </summary>
public partial class NewProcedureCalculationParameterModalPage : ContentPage
{
    public NewProcedureCalculationParameterModalPage(NewProcedureCalculationParameterModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        this.Loaded += viewModel.Pages_Loaded;
    }
    ~NewProcedureCalculationParameterModalPage()
    {
        // Assumes the binding context is still the view model set in the constructor.
        this.Loaded -= ((NewProcedureCalculationParameterModalPageViewModel)BindingContext).Pages_Loaded;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model is swallowed, so it never stops the page from
        // appearing.
        try
        {
            ((NewProcedureCalculationParameterModalPageViewModel)BindingContext).OnAppearing();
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
            ((NewProcedureCalculationParameterModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {

        }
    }
    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back press to the default handling instead of consuming it.
        return false;
    }
}
