#if WINDOWS
using WinRT;
#endif

namespace PrintCostCalculator3d.Views.Modals;

public partial class NewMaintenanceModalPage : ContentPage
{
	public NewMaintenanceModalPage(ViewModels.Modals.NewMaintenanceModalPageViewModel viewModel)
	{
		InitializeComponent();
		this.BindingContext = viewModel;

		this.Loaded += viewModel.Pages_Loaded;
    }

    /// <summary>
    /// Runs only when the page is finalized; until then the Loaded handler keeps a reference from
    /// the page to the view model. The cast throws if BindingContext was replaced by another type.
    /// </summary>
    ~NewMaintenanceModalPage()
    {
        this.Loaded -= ((ViewModels.Modals.NewMaintenanceModalPageViewModel)this.BindingContext).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model is swallowed so a failing hook never breaks showing
        // the page.
        try
        {
            ((ViewModels.Modals.NewMaintenanceModalPageViewModel)this.BindingContext).OnAppearing();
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
            ((ViewModels.Modals.NewMaintenanceModalPageViewModel)this.BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Returning false lets the system back button close the modal.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        // we will return true if we do not want to close the page
        return false;
    }
}
