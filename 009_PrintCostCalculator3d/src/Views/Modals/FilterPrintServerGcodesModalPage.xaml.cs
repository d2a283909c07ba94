using PrintCostCalculator3d.ViewModels.Modals;
using System;

namespace PrintCostCalculator3d.Views.Modals
{
    public partial class FilterPrintServerGcodesModalPage : ContentPage
    {
		public FilterPrintServerGcodesModalPage(FilterPrintServerGcodesModalPageViewModel viewModel)
		{
			InitializeComponent();

			BindingContext = viewModel;
			Loaded += (BindingContext as FilterPrintServerGcodesModalPageViewModel)!.Pages_Loaded;
		}

		~FilterPrintServerGcodesModalPage()
		{
			Loaded -= (BindingContext as FilterPrintServerGcodesModalPageViewModel)!.Pages_Loaded;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			try
			{
				(this.BindingContext as FilterPrintServerGcodesModalPageViewModel)!.OnAppearing();
			}
			catch (Exception) { }
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			try
			{
				(this.BindingContext as FilterPrintServerGcodesModalPageViewModel)!.OnDisappearing();
			}
			catch (Exception) { }
		}
#if !MacCatalyst && !IOS
		/// <summary>
		/// Handles back button presses.
		/// </summary>
		/// <returns>Returns "true" if the event was handled, else "false".</returns>
		protected override bool OnBackButtonPressed()
		{
			return false;
		}
#endif

	}
}
