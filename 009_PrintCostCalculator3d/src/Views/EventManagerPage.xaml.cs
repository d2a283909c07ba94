/*
 * A content page that takes its view model through the constructor, makes it the binding context,
 * and passes the page's Loaded event and appearing notification on to it.
 */
using System.Diagnostics;
using TelmeNia.Shared.Core.EventLogger;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views
{
    public partial class EventManagerPage : ContentPage
    {
        #region Constructor
        public EventManagerPage(EventManagerPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            // The view model's Pages_Loaded handler runs each time the page raises Loaded.
            Loaded += ((EventManagerPageViewModel)BindingContext).Pages_Loaded;
        }
        ~EventManagerPage()
        {
            // A finalizer runs only when the garbage collector finalizes the page.
            Loaded -= ((EventManagerPageViewModel)BindingContext).Pages_Loaded;
        }

        #endregion


        #region Overrides
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Any exception from the view model's OnAppearing is only written to debug output, so
            // it does not propagate out of the page's appearing.
            try
            {
                ((EventManagerPageViewModel)BindingContext).OnAppearing();
            }
            catch (Exception exc)
            {
                Debug.WriteLine($"[{nameof(EventManagerPage)}] OnAppearing Exception: {exc.Message}");
            }
        }
        #endregion
    }
}
