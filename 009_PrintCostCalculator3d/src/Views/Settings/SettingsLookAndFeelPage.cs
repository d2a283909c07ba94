/*
 * Settings page that takes its view model by constructor, binds to it, and passes the disappearing
 * event on to it.
 */
namespace PrintCostCalculator3d.Views.Settings;
public partial class SettingsLookAndFeelPage : ContentPage
{
	public SettingsLookAndFeelPage(ViewModels.Settings.SettingsLookAndFeelPageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}

	protected override void OnDisappearing()
	{
		base.OnDisappearing();
		// Any exception from the view model is swallowed, and the call is skipped when the binding
		// context is another type.
		try
        {
            (BindingContext as ViewModels.Settings.SettingsLookAndFeelPageViewModel)?.OnDisappearing();
        } 
		catch { }
       
	}
}
