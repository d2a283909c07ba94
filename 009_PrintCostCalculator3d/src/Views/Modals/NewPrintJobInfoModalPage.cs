using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class NewPrintJobInfoModalPage : ContentPage
{
    /// <summary>
    /// Takes its view model from the caller and never creates one itself, so the page and its view
    /// model share the lifetime the caller gives them.
    /// </summary>
    public NewPrintJobInfoModalPage(NewPrintJobInfoModalPageViewModel viewModel)
    {
        // The item list's delete-swipe template (body in NewPrintJobInfoModalPage.DeleteItemTemplate.cs); no dictionary defines this key.
        Resources["DataTemplate.Custom.SfListView.Item3dUsage.Delete"] = CreateDeleteItemTemplate();
        InitializeComponent();

        BindingContext = viewModel;

        // Subscribes the view model's handler to Loaded, so the view model starts once the page is
        // loaded rather than in the constructor.
        this.Loaded += viewModel.Pages_Loaded;
    }
    ~NewPrintJobInfoModalPage()
    {
        this.Loaded -= (BindingContext as NewPrintJobInfoModalPageViewModel).Pages_Loaded;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model's OnAppearing is swallowed here, so the page still
        // appears.
        try
        {
            (BindingContext as NewPrintJobInfoModalPageViewModel).OnAppearing();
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
            (BindingContext as NewPrintJobInfoModalPageViewModel).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Back closes the page as usual.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        // returning false allows default behavior to occur such as a popping a modal page
        // returning true prevents back behavior from occurring
        // See: https://learn.microsoft.com/dotnet/api/microsoft.maui.controls.page.onbackbuttonpressed?view=net-maui-7.0#Microsoft_Maui_Controls_Page_OnBackButtonPressed
        return false;
    }
}
