/*
 * A modal page that hands its lifecycle events to its view model: the view model is set as binding
 * context, its Pages_Loaded handler is attached to Loaded, and appearing and disappearing calls
 * are forwarded with any exception caught.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelectPrinterModalPage : ContentPage
{
    public SelectPrinterModalPage(SelectPrinterModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // The cast depends on BindingContext having been set on the line above.
        Loaded += ((SelectPrinterModalPageViewModel)BindingContext).Pages_Loaded;
    }
    ~SelectPrinterModalPage()
    {
        Loaded -= ((SelectPrinterModalPageViewModel)BindingContext).Pages_Loaded;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            ((SelectPrinterModalPageViewModel)BindingContext).OnAppearing();
        }
        catch (System.Exception)
        {
        }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((SelectPrinterModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (System.Exception)
        {
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false marks the back press as not handled, so the default back behaviour runs.
        return false;
    }
}
