/*
 * Settings page that binds its injected view model and passes the page's disappearing event on to
 * that view model.
 */
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;
public partial class SettingsSynchronizationSevDeskPage : ContentPage
{
    public SettingsSynchronizationSevDeskPage(SettingsSynchronizationSevDeskPageViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;
    }

	protected override void OnDisappearing()
	{
		base.OnDisappearing();

		// Any exception from the cast or the view model's handler is discarded, so leaving the
		// page goes ahead anyway.
		try
		{
            ((SettingsSynchronizationSevDeskPageViewModel)BindingContext).OnDisappearing();
		}
		catch (Exception)
		{

		}
	}
}
