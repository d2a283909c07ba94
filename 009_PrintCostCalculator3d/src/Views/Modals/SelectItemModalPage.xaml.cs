/*
 * Modal page that hosts a SelectItemModalPageViewModel as its binding context and forwards the
 * page's Loaded event and its appearing and disappearing lifecycle calls to that view model.
 */
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals
{

    public partial class SelectItemModalPage : ContentPage
    {
        public SelectItemModalPage(SelectItemModalPageViewModel viewModel)
        {
            InitializeComponent();
            // Set before the Loaded subscription, because the next line reads the view model back
            // through BindingContext.
            BindingContext = viewModel;
            Loaded += ((SelectItemModalPageViewModel)BindingContext).Pages_Loaded;
        }

        ~SelectItemModalPage()
        {
            Loaded -= ((SelectItemModalPageViewModel)BindingContext).Pages_Loaded;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                ((SelectItemModalPageViewModel)BindingContext).OnAppearing();
            }
            catch (System.Exception)
            {
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            try
            {
                ((SelectItemModalPageViewModel)BindingContext).OnDisappearing();
            }
            catch (System.Exception)
            {
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning false leaves the back press unhandled, so default back navigation
            // proceeds.
            return false;
        }
    }
}
