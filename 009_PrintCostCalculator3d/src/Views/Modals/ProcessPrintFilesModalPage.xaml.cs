/*
 * Binds the print-file processing modal to its injected view model and forwards load, appearing
 * and disappearing events to it.
 */
namespace PrintCostCalculator3d.Views.Modals;
public partial class ProcessPrintFilesModalPage : ContentPage
{
	public ProcessPrintFilesModalPage(ViewModels.Modals.ProcessPrintFilesModalPageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
		// BindingContext must be set first, because this cast reads it to attach the view model's
		// Loaded handler.
		Loaded += ((ViewModels.Modals.ProcessPrintFilesModalPageViewModel)BindingContext).Pages_Loaded;
	}
	~ProcessPrintFilesModalPage()
	{
		Loaded -= ((ViewModels.Modals.ProcessPrintFilesModalPageViewModel)BindingContext).Pages_Loaded;
	}
	protected override void OnAppearing()
	{
		base.OnAppearing();
		// Any exception thrown by the view model's hook is swallowed here.
		try
		{
			((ViewModels.Modals.ProcessPrintFilesModalPageViewModel)BindingContext).OnAppearing();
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
			((ViewModels.Modals.ProcessPrintFilesModalPageViewModel)BindingContext).OnDisappearing();
		}
		catch (Exception)
		{
		}
	}
	protected override bool OnBackButtonPressed()
	{
		// Returning false leaves the press unhandled, so default back navigation runs.
		return false;
	}
}
