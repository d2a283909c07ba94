/*
 * Shows a calculation result as a modal page bound to the supplied view model, forwarding the
 * page's Loaded, appearing and disappearing events to it.
 */
using PrintCostCalculator3d.ViewModels.Modals;
using Microsoft.Maui.Controls;
using System;

namespace PrintCostCalculator3d.Views.Modals
{
    public partial class CalculationResultModalPage : ContentPage
    {
        public CalculationResultModalPage(CalculationResultModalPageViewModel viewModel)
        {
            InitializeComponent();

            // Must be set before the next line, which reads the view model back from
            // BindingContext.
            BindingContext = viewModel;

            this.Loaded += ((CalculationResultModalPageViewModel)BindingContext).Pages_Loaded;
        }
        ~CalculationResultModalPage()
        {
            this.Loaded -= ((CalculationResultModalPageViewModel)BindingContext).Pages_Loaded;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Exceptions from the view model are caught and dropped, so appearing still completes.
            try
            {
                ((CalculationResultModalPageViewModel)this.BindingContext).OnAppearing();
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
                ((CalculationResultModalPageViewModel)this.BindingContext).OnDisappearing();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Returning false keeps the default back handling, so the back button can still close this
        /// modal.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
