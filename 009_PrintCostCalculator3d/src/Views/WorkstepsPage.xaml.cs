/*
 * Page that passes its lifecycle events to the workstep view model it binds: Loaded is wired in
 * the constructor, and appearing and disappearing are forwarded.
 */
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class WorkstepsPage : ContentPage
{
    public WorkstepsPage(WorkstepPageViewModel viewModel)
	{
		this.InitializeComponent();
        this.BindingContext = viewModel;
        // The cast reads the BindingContext set on the line above, so that assignment must come
        // first.
        this.Loaded += ((WorkstepPageViewModel)this.BindingContext).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model, or from the cast if BindingContext was replaced, is
        // caught, so the page still appears.
        try
        {
            ((WorkstepPageViewModel)this.BindingContext).OnAppearing();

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
            ((WorkstepPageViewModel)this.BindingContext).OnDisappearing();
        }
        catch (Exception)
        {

        }
    }
}
