/*
 * Builds the page for creating a new storage entry and binds its view to the view model passed in.
 */
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class NewStorageModalPage : ContentPage
{
	public NewStorageModalPage(NewStorageModalPageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}
}
