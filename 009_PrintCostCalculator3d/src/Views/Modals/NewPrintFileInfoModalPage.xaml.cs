using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

/// <summary>
/// A modal page for entering a print file's info by hand (volume, quantity, print time); its view class was absent,
/// this is the plainest form, made like its neighbour NewPrintFileModalPage.
/// </summary>
public partial class NewPrintFileInfoModalPage : ContentPage
{
    public NewPrintFileInfoModalPage(NewPrintFileInfoModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        Loaded += viewModel.Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            ((NewPrintFileInfoModalPageViewModel)BindingContext)?.OnAppearing();
        }
        catch (Exception) { }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((NewPrintFileInfoModalPageViewModel)BindingContext)?.OnDisappearing();
        }
        catch (Exception) { }
    }
}
