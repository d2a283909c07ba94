namespace PrintCostCalculator3d.Views.Modals;

public partial class AdjustCloudSyncModalPage : ContentPage
{
}
