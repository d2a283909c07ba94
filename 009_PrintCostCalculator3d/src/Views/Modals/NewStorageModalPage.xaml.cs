using Microsoft.Maui.Controls;
using PrintCostCalculator3d.ViewModels.Modals;
using System;

namespace PrintCostCalculator3d.Views.Modals
{
    /// <summary>
    /// Represents the modal page for creating a new storage location.
    /// </summary>
    /// <remarks>The page forwards its lifecycle events to its view model and ignores the back button.</remarks>
    
    public partial class NewStorageModalPage : ContentPage
    {
        public NewStorageModalPage(NewStorageModalPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            // This line reads BindingContext back, so it must come after the assignment above, or
            // the cast would fail.
            this.Loaded += ((NewStorageModalPageViewModel)(this.BindingContext)).Pages_Loaded;
        }

        ~NewStorageModalPage()
        {
            // This assumes BindingContext is still the same view model, or the cast throws.
            this.Loaded -= ((NewStorageModalPageViewModel)(this.BindingContext)).Pages_Loaded;
        }

        /// <summary>
        /// Called when the modal page appears.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Any exception, including a null binding context, is swallowed so a view model
            // failure cannot break page appearance.
            try
            {
                (BindingContext as NewStorageModalPageViewModel)!.OnAppearing();
                
            }
            catch (Exception)
            {
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Exceptions from the view model are swallowed here as in OnAppearing.
            try
            {
                (BindingContext as NewStorageModalPageViewModel)!.OnDisappearing();
                
            }
            catch (Exception)
            {
            }
        }

        protected override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
