/*
 * Page that takes its view model in the constructor, binds to it, and forwards appearing and
 * disappearing events to it after the base handlers run.
 */
using PrintCostCalculator3d.ViewModels.Pages;
using System;

namespace PrintCostCalculator3d.Views.Pages;

public partial class ProjectOverviewPage : ContentPage
{
    public ProjectOverviewPage(ProjectOverviewPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // A binding context of another type makes the call throw; the empty catch discards that
        // and any handler exception.
        try
        {
            (this.BindingContext as ProjectOverviewPageViewModel)!.OnAppearing();
        }
        catch (Exception) { }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            (this.BindingContext as ProjectOverviewPageViewModel)!.OnDisappearing();
        }
        catch (Exception) { }
    }
}
