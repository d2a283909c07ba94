namespace PrintCostCalculator3d.Views;

using PrintCostCalculator3d.ViewModels;

public partial class StoragePage : ContentPage
{
    /// <summary>
    /// Page for the stored-material stock; the view model is injected and handles loading,
    /// appearing and disappearing.
    /// </summary>
    public StoragePage(StoragePageViewModel viewModel)
    {
        this.InitializeComponent();

        this.BindingContext = viewModel;

        // Cast relies on BindingContext still holding the injected view model when the page loads.
        this.Loaded += ((StoragePageViewModel)this.BindingContext).Pages_Loaded;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Exceptions from the view model are swallowed so appearing never fails the page.
        try
        {
            ((StoragePageViewModel)this.BindingContext).OnAppearing();
        }
        catch (System.Exception ex)
        {
            // dont let exceptions bubble up on load (i.e. to windows)
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        try
        {
            ((StoragePageViewModel)this.BindingContext).OnDisappearing();
        }
        catch (System.Exception ex)
        {
            // dont let exceptions bubble up (i.e. to windows)
        }
    }

}
