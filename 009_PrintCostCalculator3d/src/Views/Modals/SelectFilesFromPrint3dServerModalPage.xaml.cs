/*
 * Hosts a modal page whose injected view model becomes the binding context and receives the page's
 * Loaded, appearing and disappearing events.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class SelectFilesFromPrint3dServerModalPage : ContentPage
{
	public SelectFilesFromPrint3dServerModalPage(SelectFilesFromPrint3dServerModalPageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
		Loaded += viewModel.Pages_Loaded;

	}

	~SelectFilesFromPrint3dServerModalPage()
	{
		// Detaches the Loaded handler added in the constructor, relying on BindingContext still
		// holding that view model.
		Loaded -= ((SelectFilesFromPrint3dServerModalPageViewModel)BindingContext).Pages_Loaded;
	}

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model is caught here, so none escapes this async void
        // override.
        try
        {
            await ((SelectFilesFromPrint3dServerModalPageViewModel)BindingContext).OnAppearing();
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
            ((SelectFilesFromPrint3dServerModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false keeps the platform's default back navigation.
        return false;
    }
}
