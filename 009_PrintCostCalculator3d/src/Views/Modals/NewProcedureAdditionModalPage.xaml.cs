/*
 * Page that takes its view model as binding context, runs the view model's Loaded handler when the
 * page loads, and passes appearing and disappearing events to it, discarding any exception they
 * throw.
 */
using PrintCostCalculator3d.ViewModels.Modals;
using System;

namespace PrintCostCalculator3d.Views.Modals;

public partial class NewProcedureAdditionModalPage : ContentPage
{
    #region Constructors
    public NewProcedureAdditionModalPage(NewProcedureAdditionModalPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        Loaded += viewModel.Pages_Loaded;
    }

    ~NewProcedureAdditionModalPage()
    {
        // The cast assumes BindingContext still holds the view model passed to the constructor.
        Loaded -= ((NewProcedureAdditionModalPageViewModel)BindingContext).Pages_Loaded;
    }
    #endregion

    #region Event handlers
    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            ((NewProcedureAdditionModalPageViewModel)BindingContext).OnAppearing();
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
            ((NewProcedureAdditionModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (Exception)
        {
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves back navigation to the default behaviour.
        return false;
    }
    #endregion
}
