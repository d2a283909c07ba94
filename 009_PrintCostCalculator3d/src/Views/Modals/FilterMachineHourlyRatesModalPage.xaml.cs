/*
 * Wraps a filter view model in a modal page, wiring load, appearing and disappearing events to it
 * and leaving back navigation to the platform.
 */
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Mvvm.Messaging;
using PrintCostCalculator3d.Controls;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.ViewModels.Modals;
using Syncfusion.Maui.Themes;
using System;
using System.Diagnostics;
using static TelmeNia.Shared.Syncfusion.FontIcons.SyncfusionIcons;

namespace PrintCostCalculator3d.Views.Modals;

public partial class FilterMachineHourlyRatesModalPage : ContentPage
{
    public FilterMachineHourlyRatesModalPage(FilterMachineHourlyRatesModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // The view model's Pages_Loaded handler runs on each Loaded event, with the view model set
        // just above as BindingContext.
        Loaded += (BindingContext as FilterMachineHourlyRatesModalPageViewModel).Pages_Loaded;
    }
    ~FilterMachineHourlyRatesModalPage()
    {
        // Detaches the handler the constructor attached, and runs only when the garbage collector
        // finalizes the page.
        Loaded -= (BindingContext as FilterMachineHourlyRatesModalPageViewModel).Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Exceptions from the view model are written to debug output and swallowed, so the page
        // still appears.
        try
        {
            (BindingContext as FilterMachineHourlyRatesModalPageViewModel).OnAppearing();
        }
        catch (Exception ex)
        {
            Debug.WriteLine(ex.Message);
        }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            (BindingContext as FilterMachineHourlyRatesModalPageViewModel).OnDisappearing();
        }
        catch (Exception ex)
        {
            Debug.WriteLine(ex.Message);
        }
    }
    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back press unhandled, so the platform's default back
        // navigation still runs.
        return false;
    }
}
