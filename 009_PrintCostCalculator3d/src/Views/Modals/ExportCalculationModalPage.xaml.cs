/*
 * Shows the export-calculation view model as a modal page. The constructor binds the view model
 * and hooks its load handler, and the finalizer unhooks it. Appearing and disappearing are passed
 * on to the view model.
 */
using System;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.ViewModels.Modals;

namespace PrintCostCalculator3d.Views.Modals;

public partial class ExportCalculationModalPage : ContentPage
{
    public ExportCalculationModalPage(ExportCalculationModalPageViewModel viewModel)
    {
        InitializeComponent();
        this.BindingContext = viewModel;
        this.Loaded += viewModel.Pages_Loaded;
    }

    ~ExportCalculationModalPage()
    {
        this.Loaded -= (this.BindingContext as ExportCalculationModalPageViewModel)!.Pages_Loaded;
    }
    
    protected override void OnAppearing()
    {
        base.OnAppearing();
		// Any exception from the view model is caught and dropped, so the page still appears.
		try
		{
			(this.BindingContext as ExportCalculationModalPageViewModel)!.OnAppearing();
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
			(this.BindingContext as ExportCalculationModalPageViewModel)!.OnDisappearing();
		}
		catch (Exception)
		{
		}
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves Android's back button to its default navigation.
        return false;
    }
}
