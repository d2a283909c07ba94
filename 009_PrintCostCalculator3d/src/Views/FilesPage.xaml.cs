/*
 * Binds the page to the view model it receives, subscribes that view model's load handler, and
 * passes appearing and disappearing events on after the base calls run.
 */
using PrintCostCalculator3d.ViewModels;
namespace PrintCostCalculator3d.Views;

public partial class FilesPage : ContentPage
{
	public FilesPage(FilesPageViewModel viewModel)
	{
        InitializeComponent();
        BindingContext = viewModel;
        // The cast works because BindingContext was just set to the view model.
        Loaded += ((FilesPageViewModel)BindingContext).Pages_Loaded;
    }


    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            ((FilesPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception)
        { }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((FilesPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        { }
    }
}
