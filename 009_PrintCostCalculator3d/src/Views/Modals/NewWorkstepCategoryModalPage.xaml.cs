/*
 * Hosts the modal page for a new workstep category, taking its view model as binding context and
 * passing the page's load, appear and disappear events on to it.
 */
namespace PrintCostCalculator3d.Views.Modals;

public partial class NewWorkstepCategoryModalPage : ContentPage
{
    public NewWorkstepCategoryModalPage(ViewModels.Modals.NewWorkstepCategoryModalPageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
		// BindingContext must be set first, or this cast yields null and the subscription throws.
		Loaded += (BindingContext as ViewModels.Modals.NewWorkstepCategoryModalPageViewModel).Pages_Loaded;
	}
	~NewWorkstepCategoryModalPage()
	{
		Loaded -= (BindingContext as ViewModels.Modals.NewWorkstepCategoryModalPageViewModel).Pages_Loaded;
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();
		// Any exception from the view model's handler is caught and ignored, so appearing goes on
		// regardless.
		try
		{
			(BindingContext as ViewModels.Modals.NewWorkstepCategoryModalPageViewModel)?.OnAppearing();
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
			(BindingContext as ViewModels.Modals.NewWorkstepCategoryModalPageViewModel)?.OnDisappearing();
		}
		catch (Exception)
		{
		}

	}

	/// <summary>
	/// Returning false keeps the platform's default back handling, so the back button still closes
	/// the modal.
	/// </summary>
	protected override bool OnBackButtonPressed() => false;

}
