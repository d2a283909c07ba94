namespace PrintCostCalculator3d.Views.Modals;

public partial class AdjustCloudSyncModalPage : ContentPage
{
    public AdjustCloudSyncModalPage(ViewModels.Modals.AdjustCloudSyncModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        Loaded += viewModel.Pages_Loaded;
    }
}
