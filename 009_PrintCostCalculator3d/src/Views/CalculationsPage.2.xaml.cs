/*
 * Connects the page to its view model: the constructor sets the binding context and subscribes the
 * view model's load handler, the finalizer unsubscribes it, and appear and disappear events are
 * passed on to the view model.
 */
using System;

using PrintCostCalculator3d.ViewModels;

namespace PrintCostCalculator3d.Views;

public partial class CalculationsPage : ContentPage
{
    public CalculationsPage(CalculationsPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        this.Loaded += ((CalculationsPageViewModel)BindingContext).Pages_Loaded;
    }

    ~CalculationsPage()
    {
        if (BindingContext is CalculationsPageViewModel viewModel)
            this.Loaded -= viewModel.Pages_Loaded;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Any exception from the view model, including a failed cast if the binding context was
        // replaced, is discarded so appearing continues.
        try
        {
            ((CalculationsPageViewModel)BindingContext).OnAppearing();
        }
        catch (Exception)
        {
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Exceptions are swallowed here too, so leaving the page is never interrupted by the view
        // model.
        try
        {
            ((CalculationsPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }
}
