using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class FirebaseEncryptionModalPage : ContentPage
{
    public FirebaseEncryptionModalPage(FirebaseEncryptionModalPageViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;

        viewModel.SfBarcodeGenerator = barcodeGenerator;
    }

    #region Destructors

    ~FirebaseEncryptionModalPage() =>
#if !DEBUG
        /* Empty */;
#else
        System.Diagnostics.Debug.WriteLine(format: $"Destructor of settings view called.");
#endif

    #endregion

    #region Methods

    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            ((FirebaseEncryptionModalPageViewModel)BindingContext).OnAppearing();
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
            ((FirebaseEncryptionModalPageViewModel)BindingContext).OnDisappearing();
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
