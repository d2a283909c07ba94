/*
 * Modal page that takes its view model as binding context and forwards the page's load, appear and
 * disappear events to it, casting BindingContext back each time.
 */
using CommunityToolkit.Maui.Alerts;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class NewHourlyMachineRateModalPage : ContentPage
{
	public NewHourlyMachineRateModalPage(NewHourlyMachineModalPageViewModel viewModel)
	{
		InitializeComponent();

		// BindingContext is set before the Loaded subscription because the handler is read back
		// from it by cast.
		BindingContext = viewModel;
        Loaded += ((NewHourlyMachineModalPageViewModel)BindingContext).Pages_Loaded;
    }
	~NewHourlyMachineRateModalPage()
    {
        Loaded -= ((NewHourlyMachineModalPageViewModel)BindingContext).Pages_Loaded;
    }

                protected override void OnAppearing()
            {
                base.OnAppearing();
                // Exceptions from the view model's handler are caught and discarded, so the page
                // still appears.
                try
                {
                    ((NewHourlyMachineModalPageViewModel)BindingContext).OnAppearing();
                }
                catch (Exception) { }
            }

            protected override void OnDisappearing()
            {
                base.OnDisappearing();
                try
                {
                    ((NewHourlyMachineModalPageViewModel)BindingContext).OnDisappearing();
                }
                catch (Exception) { }
            }

    /// <summary>
    /// Returning false leaves the back press to the platform's default handling.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        // API: Tapping the physical or gesture back button will exit the app. Returning true will prevent this from occurring.
		return false;	
    }
}
