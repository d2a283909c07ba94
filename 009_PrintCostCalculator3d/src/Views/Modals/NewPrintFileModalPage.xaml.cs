/*
 * Modal page that uses its constructor-supplied view model as binding context and forwards Loaded,
 * appearing and disappearing events to it.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NewPrintFileModalPage : ContentPage
{
    public NewPrintFileModalPage(NewPrintFileModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        Loaded += viewModel.Pages_Loaded;

    }
    ~NewPrintFileModalPage() => Loaded -= ((NewPrintFileModalPageViewModel)BindingContext).Pages_Loaded;

	protected override void OnAppearing()
	{
		base.OnAppearing();
		// Exceptions from the view model are discarded after base handling has already run.
		try
		{
			((NewPrintFileModalPageViewModel)BindingContext)?.OnAppearing();
		}
		catch (Exception) { }
	}
	protected override void OnDisappearing()
	{
		base.OnDisappearing();
		try
		{
			((NewPrintFileModalPageViewModel)BindingContext)?.OnDisappearing();
		}
		catch (Exception) { }
	}

	protected override bool OnBackButtonPressed()
	{
		// False lets the default back navigation proceed.
		return false;
	}
}
