/*
 * Hosts the file-selection modal: the injected view model becomes the binding context and receives
 * the page's Loaded, appearing and disappearing events, so the view model drives the page's
 * behaviour.
 */
using TelmeNia.Print3d.SQLite;

using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Services;
using PrintCostCalculator3d.ViewModels.Modals;
using System;

namespace PrintCostCalculator3d.Views.Modals;

public partial class SelectFileModalPage : ContentPage
{
    public SelectFileModalPage(SelectFileModalPageViewModel viewModel)
    {
        InitializeComponent();
        // The lifecycle overrides below cast BindingContext back to this view model type, so
        // binding another type would make those calls fail.
        BindingContext = viewModel;
        this.Loaded += viewModel.Pages_Loaded;
    }

    ~SelectFileModalPage()
    {
        this.Loaded -= ((SelectFileModalPageViewModel)BindingContext).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            ((SelectFileModalPageViewModel)BindingContext).OnAppearing();
        }
        catch(Exception ex)
        { }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((SelectFileModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception ex)
        { }
    }
    protected override bool OnBackButtonPressed()
    {
        // Returning false lets the default back navigation proceed rather than cancelling it.
        return false;
    }
}
