/*
 * A settings page binds to the view model passed to its constructor and passes its disappearing
 * event on to that view model.
 */
using System;
using PrintCostCalculator3d.ViewModels.Settings;

namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsSynchronizationLexOfficePage : global::Microsoft.Maui.Controls.ContentPage
{
	
	public SettingsSynchronizationLexOfficePage(SettingsSynchronizationLexOfficePageViewModel viewModel)
	{
		this.InitializeComponent();
		BindingContext = viewModel;
	}

	protected override void OnDisappearing()
	{
		base.OnDisappearing();

		// Any exception from the cast or the view model's handler is swallowed, so a null or other
		// BindingContext never breaks page teardown.
		try
		{
			((SettingsSynchronizationLexOfficePageViewModel)BindingContext).OnDisappearing();
		}
		catch (Exception)
		{
			// do nothing
		}
	}
}
