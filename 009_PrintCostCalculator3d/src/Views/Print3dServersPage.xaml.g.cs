namespace PrintCostCalculator3d.Views;

public partial class Print3dServersPage : global::Microsoft.Maui.Controls.ContentPage
{
    public Print3dServersPage(global::PrintCostCalculator3d.ViewModels.Print3dServersPageViewModel viewModel)
    {
        this.InitializeComponent();
        this.BindingContext = viewModel;
        this.Loaded += ((global::PrintCostCalculator3d.ViewModels.Print3dServersPageViewModel)this.BindingContext).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            ((global::PrintCostCalculator3d.ViewModels.Print3dServersPageViewModel)this.BindingContext).OnAppearing();
        }
        catch (global::System.Exception) { }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((global::PrintCostCalculator3d.ViewModels.Print3dServersPageViewModel)this.BindingContext).OnDisappearing();
        }
        catch (global::System.Exception) { }
    }
}
