using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;
using System;

namespace PrintCostCalculator3d.Views;

public partial class ItemsPage : ContentPage
{
    public ItemsPage(ItemsPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        // Loaded is subscribed once per page instance and never removed, so the view model's
        // handler runs only when the page itself is loaded, unlike OnAppearing.
        Loaded += viewModel.Pages_Loaded;
    }

    /// <summary>
    /// Method that is called every time the page is shown
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model hook is swallowed so a failure there never stops the
        // page from showing.
        try
        {
            ((ItemsPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Method that is called every time the page is hidden
    /// </summary>
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((ItemsPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }
}
