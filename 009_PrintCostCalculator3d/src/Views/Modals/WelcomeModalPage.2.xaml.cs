/*
 * Builds the welcome modal from XAML bound to the injected view model, clearing IsRefreshing once
 * setup succeeds and tracing any failure.
 */
using PrintCostCalculator3d.ViewModels.Modals;
using SharedMauiXamlStylesLibrary.Styles;
using System.Diagnostics;
using System;

namespace PrintCostCalculator3d.Views.Modals
{
    public partial class WelcomeModalPage : ContentPage
    {
        public WelcomeModalPage(WelcomeModalPageViewModel viewModel)
        {
            this.IsRefreshing = true;
            try
            {
                BindingContext = viewModel;
                InitializeComponent();

                IsRefreshing = false;
            }
            catch (Exception exp)
            {
                // On failure IsRefreshing stays true and only the message is traced.
                Trace.TraceError($"{nameof(WelcomeModalPage)}: {exp.Message}");
            }
        }
    }
}
